using System; 
using System.Collections.Generic;
using System.Linq;
using Engine;
using Drama;

namespace Adventure
{
  internal class StoryWriter : ITheatre
    { protected TheatrePlot plot, root_plot;
      protected Stage root_stage, stage;
      protected int depth = 0;
      protected string bits;
      protected string report;

      public StoryWriter(TheatrePlot p, Role loc = null)
        { root_plot = plot = p;
          // Holds the "relocate" flag of the plot visited just before, which is the later plot in
          // story time.
          bool transreloc = false;
          while(p != null)
            { Role pc = p.Feature("location");
              if(pc == null)    //Remove the static location unless it is at the very start of the story unit.
               { if(transreloc)
                   { //Then we replaybe need to re-cast
                     List<TypeElement> lops = Mythos.Type(p.element_type.Detail("locations"));
                     TypeElement nls = Engine.Rand.RndSafe<TypeElement>(TypeElement.AbstractFilter<TypeElement>(lops));
                    }
                 // Plots without their own location take the one carried back from the later plot.
                 p.AddFeature(loc);    //So the past-parent inherits the loc role.
                }
              else
                loc = pc;          //Carry the location forwards from the previous story event 
              transreloc = p.TypeBool("relocate");
              if(p.past == null) break;
              // The walk ends when there is no past or the past is not a TheatrePlot.
              p = p.past as TheatrePlot;
             } 
            stage = root_stage = new Stage(plot,10,false,3);
            stage.plot_id = plot.id;
            // Set through the property so the setter links the root stage to the factsheet and
            // shared libraries.
            Depth = 0;  //root
         }

        public int Depth  //Root plot is 0 ...
        { get {return depth;} 
          set
           { depth = value;
             // Depth 0 is the root stage; deeper values are stages revealed from the past.
             stage = (depth == 0)? root_stage : root_stage.RevealPast(depth);
             // The stage's plot must be a TheatrePlot, or plot is null and the next line throws.
             plot = stage.plot as TheatrePlot;
             stage.directory = plot.factsheet;
             stage.phrases = root_stage.phrases;  //link the phrase libraries across all stages (since all phrases are available.)
             stage.patterns = root_stage.patterns;        //The past can't re-use phrases from the future from a story telling pov.
             stage.story = root_stage.story;              //All the paragraphs go to the same story.
            }
         } 

        public int MaxDepth {get{return root_plot.max_depth;}}
        public IRole Plot {get {return plot;}} //This is the current plot (starting plot - Depth) 
        public string Bits {get {return bits;} set {bits = value;}}             //different bits to display for intro, expo, etc.instead.
        public string Report {get {return report;} set {report = value;}}
        public int MaxBits {get {return stage.maxclues;} set {stage.maxclues = value;}}
        public Predicate<IRole> Exclude
         {get {return stage.exclude;} set {stage.exclude = value;}}
        public IEnumerable<Paragraph> Story {get{return root_stage.story;}}

        public virtual IEnumerable<IFact> Reveal(int cnt, bool rnd = false, Predicate<object> about = null, Predicate<IFact> ver = null)
         { List<IFact> res = new List<IFact>();
           stage.random = rnd;
           // Replaces any earlier verify on this stage; res is filled only while stage.Reveal
           // below runs, with facts passing both about and ver.
           stage.verify = sen =>
            { if(about!=null && !sen.IsAbout(about)) return false;
              if(ver!=null && !ver(sen)) return false;
              res.Add(sen);
              return true; 
             };
           stage.Reveal(cnt,bits,report);
           return res;  //When no more selections (paragraphs), then move on to past.
          } //ReWriter.Reveal filters this through unknown facts that are unrevealed.
     }

  internal class ReWriter: StoryWriter
    { public ReWriter(TheatrePlot p) : base(p) {}

      IEnumerable<IFact> UnknownFacts(bool rnd = false, Predicate<object> about = null)
       { HashSet<IFact> rset = new HashSet<IFact>();
         foreach(string fn in plot.factsheet.Keys)
          foreach(IFact fc in from p in plot.factsheet.Data(fn) where !p.Known && (about==null || p.IsAbout(about)) select p) 
            rset.Add(fc);
         if (rnd) return Engine.Rand.RndCount<IFact>(rset.ToList(),rset.Count);
         else return rset;
        }                    

       //Selects the facts not yet known, revealing each and adding it to the story and the case file.
       public override IEnumerable<IFact> Reveal(int cnt, bool rnd = false, Predicate<object> about = null, Predicate<IFact> ver = null)
        => UnknownFacts(rnd,about).Where(a =>
            { if(cnt <= 0) return false;
              // A non-empty bits keeps only facts carrying at least one of those flags.
              if(!String.IsNullOrEmpty(bits) && !a.IsAnyFlags(bits)) return false;
              if(ver!=null && !ver(a as Sentence)) return false;
              // Decremented only after every filter passes, so rejected facts don't use up the
              // count.
              cnt--;
              a.Reveal();
              root_stage.AddParagraph(new Paragraph(a as Sentence));
              Game.World.CaseFile.Add(a as Sentence);
              return true;
             });

    }
} //namespace
