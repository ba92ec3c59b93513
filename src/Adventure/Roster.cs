/*
 * Holds the set of nodes in play and distributes factsheet facts onto their cards. For each node
 * that is a case file, Print walks every source in the theatre's factsheet and sorts the facts
 * that node owns. A fact goes to the node's intro when the source is the node itself or the fact
 * is flagged intro or outro. Any other fact goes into a paragraph rendered with pronouns bound to
 * the source and added to the source node's card. The gathered intro is then rendered onto the
 * node's own card.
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
    internal class Roster : IRoster
    {
        HashSet<INode> roster = new HashSet<INode>();

        public Theatre theatre;
		
        #region IRoster implementation

        public IEnumerable<INode> Nodes
        {
            get
            {
               return roster;
            }
        }

        public INode AddNode(object meta)
        {
            // Reuses the existing node for meta or else makes one; the set ignores a duplicate
            // add.
            var nd = meta.AsNode() ?? meta.BeNode();

            roster.Add(nd);

            if (nd is Node)
                (nd as Node).AddMeta(meta);

            return nd;
        }

        public INode FindNode(string id)
        {
            // A linear scan that returns the first node with that unique name, or null if none
            // matches.
            foreach (var node in roster)
            {
                if (node.ToUniqueName() == id)
                    return node;
            }
            return null;
        }

        public Game.Actor FindActor(string uname)
        {
            return FindNode(uname) as Game.Actor;
        }

        #endregion

        public void Print()
        {
            var gram = new Grammar();
            gram.no_titles = true;
            gram.longname = "short name";

            var cs = theatre.factsheet;

            foreach (ICaseFile cf in (from INode r in roster where r is ICaseFile select r).Cast<ICaseFile>())
            {
                var node = cf as Node;

                var intro = new Paragraph();

                foreach (string source in cs.Keys)
                {
                    var close = FindNode(source);

                    var pd = cs.Data(source);

                    var infodata = new Paragraph();

                    foreach (var f in (from IFact f in pd where cf.Facts.Contains(f) select f).Cast<Sentence>())
                    {
                        if (close != null)
                        {
                            // Intro facts are deduplicated because the same fact can appear under
                            // several sources.
                            if (close == cf ||
                                Paragraph.TestFlagsAny(f.all_flags, "intro,outro", ','))
                            {
                                // Permanent intro 
                                if (!intro.sentences.Contains(f))
                                    intro.AddSentence(f);

                                continue;
                            }
                        }

                        infodata.AddSentence(f);
                    }

                    // Push and Pop scope the pronoun bindings to this one source's rendering.
                    gram.Push();

                    gram.it = gram.he = gram.she = source;

                    var info = infodata.Render(gram);

                    var closeNode = close as Node;

                    if (closeNode != null && !string.IsNullOrEmpty(info))
                    {
                        // The entry is keyed by the case file, so a later Print replaces this
                        // source's text instead of adding to it.
                        closeNode.card.AddData(cf, new Paragraph(" " + info));

                        closeNode.card.Print();
                    }

                    gram.Pop();
                }

                gram.Push();

                var outg = intro.Render(gram);

                if (!string.IsNullOrEmpty(outg))
                {
                    node.card.AddData(cf, new Paragraph(" " + outg));
                    node.card.Print();
                }

                gram.Pop();
            }

        }

        public void RemoveCaseFile(Theatre cf)
        {
        }

		public static List<CaseFile> OpenCases()
		{
			// Returns a fresh empty list on every call.
			return new List<CaseFile>();
		}
    }
}
