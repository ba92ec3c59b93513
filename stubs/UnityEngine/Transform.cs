// Stand-in for the Unity engine's Transform: the parent and children of a GameObject.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Unity's parent is settable; here only SetParent.
        /// </summary>
        public Transform parent { get; private set; }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        // a copy, so that children can be destroyed while they are walked
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }
}
