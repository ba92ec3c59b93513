/*
 * Turns a plot's clue templates into paragraphs of sentences. Reveal(Plot,...) resets the element
 * tables for a plot, then asks for one paragraph about the plot itself and one per reported role;
 * each paragraph is built by CollectBits and the list-based Reveal and then appended or merged
 * into story by AddParagraph. The phrases, patterns, story and directory collections are
 * references the copy constructor can share between stages, so a template used by one stage is
 * skipped by the others. maxnum is a sentence budget spent across all of these calls.
 */
using System;
using System.Collections.Generic;
using Engine;
using Drama;

namespace Adventure
{
  internal class Stage: Grammar
  { public Plot plot;
    public string plot_id;
    public List<Paragraph> story = new List<Paragraph>();
    public IFactSheet directory = new FactSheet();
    public List<string> patterns = new List<string>();
    public Dictionary<string, List<string>> phrases;
    public Dictionary<string,Role> elements = new Dictionary<string,Role>();
    public string casename;
    /// <summary>
    /// maxclues caps the sentences in one paragraph; maxnum is spent by every accepted sentence
    /// across Reveal calls, and revealing stops once it reaches zero.
    /// </summary>
    public int pagenum,maxclues = 3,maxnum;  //The maximum number of paragraphs/sentences we want to display.
    public Predicate<IRole> exclude;
    public bool random;
    public Sentence.Verify verify;

    /// <summary>
    /// Copies references, not contents, so both stages then add to the same collections; ptrns
    /// false keeps this stage's own empty pattern list, and inh false keeps its own empty directory
    /// and story.
    /// </summary>
    public Stage(Stage inherit, bool ptrns = true, bool inh = true) : base(inherit)
          { plot_id = inherit.plot_id;
            maxnum = inherit.maxnum;
            exclude = inherit.exclude;
            plot = inherit.plot;
            phrases = inherit.phrases;
            elements = inherit.elements;
            random = inherit.random;
            maxclues = inherit.maxclues;
            if(ptrns)
              patterns = inherit.patterns;
            if (inh)
             { directory = inherit.directory;
               story = inherit.story;
              }
           } 

    public Stage(Plot p, int maxn = 10, bool r = false, int maxc = 3) : this(p, new Dictionary<string, List<string>>(), maxn, r, maxc) {}

    public Stage(Plot p, Dictionary<string, List<string>> gi, int maxn = 10, bool r = false, int maxc = 3)
      { maxclues = maxc;
        random = r;
        maxnum = maxn;
        plot = p;
        plot_id = p.unique_name;
        pool = plot.features;
        phrases = gi;
        elements.Add(plot_id,null);           //The plot is an element of the plots it uses.
        // A role whose unique name is already present is skipped, so the first one listed wins.
        foreach(Role e in plot.features)
         if(!elements.ContainsKey(e.unique_name))
           { all.Add(e.unique_name);
             elements.Add(e.unique_name,e);
            }
        casename = plot.type;
       }

    public int max_depth {get { return plot.max_depth; }}

    public static List<string> CollectBits(Role e, string bits) => new StringList(e.TypeDetailCollect(bits),',').list;
    /// <summary>
    /// bittyps holds the clue type of each clue at the same index; the list-based Reveal removes
    /// the same position from both, so the two lists are expected to have equal counts.
    /// </summary>
    public static List<string> CollectBits(Role e, string bits, out List<string> bittyps)
      { string tls = String.Empty;
        List<string> cls =  new StringList(e.TypeDetailCollect(bits,ref tls),',').list;
        bittyps = new StringList(tls,',').list;
        return cls;
       }

    /// <summary>
    /// Swaps in new story, pattern and phrase collections so this stage stops writing into those it
    /// shares with the stage it was copied from; directory and elements stay shared.
    /// </summary>
    public Stage Disconnect(bool ptrns = true, bool phrs = true)
      { story = new List<Paragraph>(); 
        if(ptrns) patterns = new List<string>();
        if(phrs) phrases = new Dictionary<string, List<string>>();
        return this;
       }

    public Stage Connect(Stage with)
     { foreach(string fn in with.known) if(!known.Contains(fn)) known.Add(fn);
       return this;
      }

    //Takes the plots element type to work out the plot's heading and who if anyone it is "centered" on. 
    public void Center(Plot p)
      { if(p.element_type != null)
         { string centered = p.element_type.Detail("centered");
           String franch = String.Empty;
           if(centered != null)
             { Role c = p.Feature(centered);
               if(c != null && !c.kinds.Contains("hidden role")) franch = c.unique_name + " ";
              }
           casename = franch + Sentence.Capitalize(p.type);
          }
       }

     public Stage AddParagraph(Paragraph p)
      { if(p.sentences.Count > 0)
        { p.context = this;
          //If the previous paragraph uses the same sentence subject, we append the new paragraph to the previous one.
          if(story.Count > 0)
           { Paragraph lp = story[story.Count - 1];
             // Merging needs the same first subject and at most four sentences in total: 3 plus 1
             // merge, while 3 plus 2 start a new paragraph.
             if(lp.sentences.Count > 0 && lp.sentences.Count + p.sentences.Count <= 4)
              { Sentence ls = lp.sentences[lp.sentences.Count - 1];
                List<Role> t1 = ls.subject;
                List<Role> t2 = p.sentences[0].subject;
                if(t1 != null && t2 != null && t1.Count > 0 && t2.Count > 0 && t1[0] == t2[0])
                 { lp.sentences.AddRange(p.sentences);
                   return this;  
                  }
                }
            }     
         story.Add(p);
        }
      return this;
     }

     //Insert Paragraph at a fixed point in th story, used for adding additional junk sentences at the end of continued paragraphs that run over a page number.
     public Stage InsertParagraph(int ii, Paragraph p)
      { if(p.sentences.Count > 0)
        { p.context = this;
          // Unlike AddParagraph this never merges, and ii must lie within 0 to story.Count or
          // List.Insert throws.
          story.Insert(ii,p);        
         }
      return this;
     }     

     /// <summary>
     /// Walks back at most dpth past links, stopping at the oldest plot, so dpth 0 gives the
     /// current plot; the new stage has its own collections until a caller relinks them.
     /// </summary>
     public Stage RevealPast(int dpth)
      { Plot p = plot;
        while(p.past != null && dpth-- > 0) p = p.past;
        return new Stage(p,10);
       }     

    public Stage Reveal(int maxnum, string bits, string report = null) => Reveal(plot,maxnum,bits,report);

    public Stage Reveal(Plot p, int maxn = 10, string bits = "intro", string report = null)
     { maxnum = maxn;
       plot = p;
       plot_id = p.unique_name;
       pool = plot.features;
       // Without an explicit report, the plot type's report detail plus location chooses which
       // roles get paragraphs.
       if(report == null)
          report = plot.element_type.Detail("report") + ",location";
       // elements may be the same dictionary as in a stage this one was copied from, so clearing
       // it empties theirs as well.
       all.Clear(); unknown.Clear(); elements.Clear();
       foreach(Role e in plot.features)
        if(!elements.ContainsKey(e.unique_name))
          { all.Add(e.unique_name);
            elements.Add(e.unique_name,e);
           } 
       List<Role> eps = plot.Features(report, ' ');
       foreach(Role r in eps) unknown.Add(r.unique_name);
       if(random)
          eps = Engine.Rand.RndCount<Role>(eps,eps.Count);
       // The plot-level paragraph may use the whole maxnum budget, while each role paragraph below
       // is capped at maxclues.
       AddParagraph(this.Reveal(bits,null,maxnum));
       foreach(Role rp in eps)
        { if(maxnum <= 0) break;
          if(exclude == null || !exclude(rp))  //If the element does not have an exclusion predicate, or its exlusion predicate fails, then add paragraph.
            AddParagraph(this.Reveal(bits,rp,maxclues));
         }
       Center(plot);
       if(casename == null) casename = plot.type;
       return this;
      }

    public Paragraph RevealName(string bits, string ndx, int maxclues)
      { if(ndx == plot_id) return Reveal(bits,null,maxclues);  //The story itself is the plot element. 
        Role rl;
        if(elements.TryGetValue(ndx,out rl))
          return Reveal(bits,rl,maxclues);
        else
          return null;
       }

    public Paragraph Reveal(string bits, Role abt, int maxclues)
      { if(abt == null)
         { List<string> bts;
           List<string> cls = CollectBits(plot,bits,out bts);
           return Reveal(bits,cls,bts,null,plot_id,maxclues);
          }
        else
         { List<string> bts;
           List<string> cls = CollectBits(abt,bits,out bts);
           return Reveal(bits,cls,bts,abt,abt.unique_name,maxclues);
          }
       }

    /// <summary>
    /// Consumes clues and ctyps as it goes, so callers pass lists they no longer need. A clue
    /// becomes a Sentence only if its pattern is new for this index in phrases and, unless its clue
    /// type is transitive, also new in the shared patterns list.
    /// </summary>
    public Paragraph Reveal(string bits, List<string> clues, List<string> ctyps, Role abt, string ndx, int maxclues)
     { Paragraph res = new Paragraph();
       res.context = this;
       //The stage stores a phrase collection indexed by event roots and links.
       List<string> phs;
       if(!phrases.TryGetValue(ndx,out phs))
        { phs = new List<string>();
          phrases.Add(ndx,phs);
         }

       while(clues.Count > 0)
        { int cndx = (random? Engine.Rand.Rnd(0,clues.Count-1) : 0);
          string t = clues[cndx];
          string tp = ctyps[cndx];
          clues.RemoveAt(cndx);
          ctyps.RemoveAt(cndx);
          bool brb = false, bra = false, notrep = false;
          // A clue such as greet@Hello splits into pattern greet and template Hello; a clue
          // without @ gets its pattern from Grammar.Parse.
          int pat_idx = t.IndexOf('@');
          string pat = string.Empty;
          if(pat_idx >= 0)
            { pat = t.Substring(0,pat_idx);
              t = t.Substring(pat_idx+1);
             }
           else
            { pat = Grammar.Parse(t);  //extract patterns from single bits.
             }
          String tt = Paragraph.Unwrap(t,out brb,out bra,out notrep);

          // Intro, outro, expo and follow types may reuse a pattern another index already used,
          // but still only once per index through phs.
          bool transitive =  ("intro,outro,expo,follow.1,follow.2,follow.3").MakeFlags(',').Contains(tp);
          if(pat != null)
            if(transitive || !patterns.Contains(pat))
             if(!phs.Contains(pat))
               { Sentence s = new Sentence(tt,pool,notrep? null : abt, exclude, verify);
                 if(s.valid)
                  { s.break_before = brb || notrep;
                    s.break_after = bra || Rand.Chance(2);
                    s.pattern = pat;
                    s.template = t;
                    s.SetFlag(tp);  //Show that this type(location) of clue has been revealed.
                    res.AddSentence(s);
                    phs.Add(pat);     //Capture that a particular template has been used (no further ones added).
                    // Patterns starting with $ stay limited per index and never enter the shared
                    // list.
                    if(!transitive && pat[0] != '$')  //No point repeating the same pattern regardless of the sentence subject.
                      patterns.Add(pat);        
                    maxnum--;
                    // Ends the paragraph at maxclues sentences; the check below ends it once the
                    // shared budget is spent.
                    if(res.sentences.Count >= maxclues) break;
		   }
                }
          if(maxnum <= 0) break;    
         }
       //Update fact sheet
       foreach(Sentence s in res.sentences)
        if(s.subject != null)
         foreach(Role r in s.subject)
            directory.Add(r.unique_name,s);
        else
            directory.Add(plot_id,s);
        // Each sentence has been filed in directory under every subject role's unique name, or
        // under plot_id when subject is null; an empty subject list files it nowhere.
        return res;
      }

  } //class Stage
} //namespace
