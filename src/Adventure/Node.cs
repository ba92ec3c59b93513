/*
 * Models an investigable node. It owns an InfoCard, collects fact sentences along with the unique
 * names those facts are about, and tracks whether it is known. Setting Known to true for the first
 * time pins and prints the card, and the flag cannot be turned back off. Relations are stored as
 * unique names, so Related compares by name rather than by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Engine;
using Drama;
using UnityEngine;

namespace Adventure 
{
    internal class Node : Drama.ICondition, Drama.IMeta, Drama.INode, ICaseFile
    {
        public InfoCard card;
        public bool dead;

        public HashSet<string> related = new HashSet<string>();

        // Not necessarily Characters, can be spots around - evidence gathering
        // If Known, print / show Node in CaseFile / Snail trail
        bool known;

        public System.Collections.Generic.IEnumerable<IFact> Facts
        {
            get
            {
                return Engine.ListExtensions.ToEnumerable<Sentence, IFact>(this.facts);
            }
        }

        public HashSet<Sentence> facts = new HashSet<Sentence>();

		public HashSet<string> samples = new HashSet<string>();
		
        public Node()
        {
            card = new InfoCard(this);
        }

        public virtual bool Known
        {
            get
            {
                return known;
            }
            set
            {
                // Only a change from false to true reveals the node; setting false, or true a
                // second time, does nothing.
                if (!known && value)
                {
                    known = true;
                    Revealed();
                }
            }
        }


        public virtual void Revealed()
        {
            card.pinned = true;
            card.Print();
        }

        public virtual void AddFact(IFact fact)
        {
            this.facts.Add(fact as Sentence);

            // Every subject of the fact becomes a relation, recorded by its unique name.
            foreach (var x in fact.About())
            {
                this.AddRelation(x.ToUniqueName());
            }
        }

        public virtual void AddMeta(object obj)
        {
        }

        public virtual void AddRelation(string r)
        {
            if (!related.Contains(r))
                related.Add(r);
        }

        public virtual bool Related(Node with)
        {
            return related.Contains(with.ToUniqueName());
        }

        public virtual string Title(bool shrt)
        {
            return String.Empty;
        }

        #region ICondition

        public virtual IMeta root
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region INode

        public virtual IActor agent
        {
            get
            {
                return null;
            }
        }

        public virtual IEnumerable<IFact> KnownFacts(INode on = null)
        {
            return null;
        }

        public virtual IEnumerable<IFact> SecretFacts(INode on = null)
        {
            return null;
        }

        #endregion

        public bool Match(object o)
        {
            // Matches only when o resolves to this very node instance.
            return o.AsNode() == this;
        }
    }

}
