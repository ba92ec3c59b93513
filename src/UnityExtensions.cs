/*
 * Destroys every child of a Transform; the children are collected first so that destroying them
 * doesn't disturb the enumeration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnityExtensions {
  public static void DestroyChildren(this Transform go) {
    var c = new List<GameObject>();
    foreach (Transform childTransform in go) 
      c.Add(childTransform.gameObject);
    c.ForEach((child) => {
      UnityEngine.Object.Destroy(child);
    });
  }
}
