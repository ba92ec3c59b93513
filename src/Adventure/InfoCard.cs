/*
 * Holds a card's text paragraphs keyed by the node they concern, plus layout state. That state
 * covers the minimum size and text offsets, the last grid position that CaseGrid.EvalPinned
 * measures from, and the pinned, expand and dummy flags.
 */
using System.Collections.Generic;

using Engine;
using Drama;
using UnityEngine;

namespace Adventure
{
    internal class InfoCard : Visual
	{
        public Dictionary<INode, Paragraph> info = new Dictionary<INode, Paragraph>();
		public string infotext = string.Empty;
		
        public Node topic;

        int iw = 100;   // Min width always
        int ih = 120;   // Min height always - too empty for low text
        int ix = 10;    // Text offset
        int iy = 50;    // Text offset

        public int sizeh;
        public int sizev;

        public int lastx;
        public int lasty;

        public bool pinned;
        public bool expand;

        // Non-interactive blanks
        public bool dummy;

        public InfoCard(Node act)
        {
        }

        public InfoCard AddData(INode cf, Paragraph p)
        {
            // A second paragraph for the same node replaces the first; returning the card allows
            // calls to be chained.
            if (this.info.ContainsKey(cf))
                this.info[cf] = p;
            else
                this.info.Add(cf, p);

            return this;
        }

        public void Print()
        {
		}
		
        public void SetSize(int s = 6)
        {
        }
		
    }
}
