using System;
using System.Collections.Generic;
using Engine;
using Drama;

namespace Adventure
{
  internal class MainStory : TheatrePlot
   {
    //Roles that have been used in previous parts of the story so they can be reused to avoid inconsistencies.
    public List<Role> experts = new List<Role>();
    /// <summary>
    /// Optional check used by verifier(). When null, every sentence passes.
    /// </summary>
    static public Sentence.Verify Verifier;

    public MainStory() {}
    public MainStory(TheatrePlot pst) : base(pst) {}

    static public List<TheatrePlot> Arcs = new List<TheatrePlot>();  //The list of plots from which characters and events can be combined randomly to create a story line.
    static public List<TheatrePlot> Ends = new List<TheatrePlot>();  //The list of plot endings from which a story line can be selected from.

    /// <summary>
    /// Sets both the static Story and Game.World.Story. NewRole consults Game.World.Story to decide
    /// whether to draw on earlier plots.
    /// </summary>
    static public MainStory CreateStory(string template)
      { Story = NewStory(template) as MainStory;
        Story.Init();
        Game.World.Story = Story;
        return Story;
       }

    /// <summary>
    /// Only types of kind "episode" become MainStory. Everything else is a plain TheatrePlot.
    /// </summary>
    static public TheatrePlot NewPlot(TypeElement typ, Element par = null)
      { if(typ.IsKind("episode"))
          return new MainStory();
        else return new TheatrePlot();
       }

    static public TheatrePlot NewPlot(TypeElement typ, TheatrePlot bck, Element par = null)
      { if(typ.IsKind("episode"))
          return new MainStory(bck);
        else return new TheatrePlot(bck);
       }

    /// <summary>
    /// Reads "location.&lt;det&gt;" from the role's type. Class "office" or "workplace" copies the
    /// role's own detail of that name. Any other class picks a random type of that kind. With no
    /// class, or no such type, the role is unchanged.
    /// </summary>
    static public Role AddLocation(Role pe,string det)
      { string loc = "location." + det;
        string cls = pe.element_type.Detail(loc);
       if(cls != null)
        { if(cls == "office" || cls == "workplace")
           pe.SetDetail(det,pe.Detail(cls));
          else
           { TypeElement loctyp = Engine.Rand.RndSafe<TypeElement>(Mythos.Type(cls)); 
             if(loctyp != null) 
               pe.SetDetailObj<TypeElement>(det,loctyp);
              }
          }
        return pe;
       }

    /// <summary>
    /// Each type is followed by ", ", so two types give "a, b, " with a trailing separator.
    /// </summary>
    static public string Log<obj>(List<obj> l) where obj: Element
      { string res = String.Empty;
        foreach(obj ls in l) res = res + ls.type + ", ";
        return res;
       }
    /// <summary>
    /// Discards its text. The trace calls in NewRolePast still build their arguments.
    /// </summary>
    static public void Log(string l) {}

    /// <summary>
    /// Builds a role of type role from a past role. match is the past's detail for that role, read
    /// at depth 0 when the type says "no past", else at -1.
    /// </summary>
    static public Role NewRolePast(string role, string cent, Role past)
     { Log(String.Empty);
       Log("CREATING: " + role + "(" + cent + ") FROM " + past.unique_name + " - " + past.type);
       string match = past.PastDetail(role,past.TypeBool("no past")? 0 : -1);
       string cts = cent == null ? null : past.PastDetail("contact " + cent,-1);
       Log("PAST MATCH: " + match);
       Log("PAST JOB: " + past.PastDetail("job",-1));
       Log("PAST SOCIAL: " + past.Detail("social"));
       Log("PAST CONTACT: " + past.Detail("contact"));
       if(cts != null) Log("PAST CONTACT WITH: " + cts);

       List<TypeElement> cands = Mythos.RolesPlain(role);

       // A dead past limits candidates to dead kinds. A job past builds the selector
       // "!social|<job>" with commas turned to '+', so "cook,baker" becomes "!social|cook+baker".
       if(past.IsType("dead"))
         cands = Element.Collect<TypeElement>("dead",cands,"kinds");
       else if(past.kinds.Contains("job"))
         cands = Element.Collect<TypeElement>("!social|" + past.PastDetail("job",-1).Replace(',','+'),cands,"kinds");

       // match narrows the candidates only when it differs from the past's plain contact detail.
       if(match != null && match != past.Detail("contact"))
         cands = Element.Collect<TypeElement>(match,cands,"kinds");
        Log("CANDIDATES-1: " + MainStory.Log<TypeElement>(cands)); 

       TypeElement cnd = Engine.Rand.RndSafe<TypeElement>(cands);
       if(cnd != null && cts != null)
        { if(cnd.kinds.Contains("contact"))   //If it is one of the ambiguous "contact" types, then we can safely return one with the right contact.
           return Mythos.NewRole(cts,past);
          else
           cands = Element.Collect<TypeElement>("!contact",cands,"kinds");  //Otherwise we need a new list without the ambiguous contacts.
        }
               
       // Explicit roles survive only when named in role or match.
       cands = Mythos.ExplicitFilter(role + ((match == null)? String.Empty : ("," + match)),cands);
       cnd = Engine.Rand.RndSafe<TypeElement>(cands);
       Log("CANDIDATES-2: " + MainStory.Log<TypeElement>(cands)); 
       // With no candidate left, a fresh role is made from the name with no parent.
       if(cnd != null)
        { role = cnd.Detail("roletype");
          string trg = past.role;
          Log("FOUND: " + cnd.type + " - " + role + " FOR " + trg + " - " + past.PastDetail(trg,0));
          if(trg != null)                    //A subtype is required: e.g. "employer" and "victim"
            { TypeElement cmp = Mythos.CompoundTypeElement(role,trg);
              Log("COMPOUND: " + cmp.type); 
              return cmp.NewInstance(past) as Role;
            }
           else
            return Mythos.NewRole(role,past);
         } 
       else
        return Mythos.NewRole(role,null);
      }

      /// <summary>
      /// Draws a random free Person of the plot matching scr, then derives from it. Returns null
      /// when none matches.
      /// </summary>
      static public Role NewRolePast(string scr, string cent, Plot from)
       { Role rol = Engine.Rand.RndSafe<Role>(Element.Collect<Role>(scr,Role.Free<Person>(from.actors),"kinds"));
         if(rol != null) return NewRolePast(scr,cent,rol);
         else return null;
        }

      /// <summary>
      /// NewRole widens "person" to "social,dirty,celebrity,famous" before lookup.
      /// </summary>
      static public Role NewRole(string scr, Element par = null) => NewRole(scr,null,par);

      //Create a Role that makes sense with other roles. A particular character can be asked for, resulting in a character for which the name substitutes.
      static public Role NewRole(string scr, string cent, Element par = null)
       { if(scr == "person") scr = "social,dirty,celebrity,famous";
         Role role = null;
         // A Role parent that is not a Plot is derived from directly. Otherwise, while a world
         // story exists and the first candidate is not a prop or location, each arc is tried in
         // order, then the main story.
         if(par != null && par is Role && !(par is Plot))
           role = NewRolePast(scr,cent,par as Role);
         else if(Game.World.Story != null)
          { List<TypeElement> cands = Mythos.RolesPlain(scr);
            if(cands != null && cands.Count > 0 && !cands[0].IsAnyKind("prop,location"))
              {  foreach(TheatrePlot p in Arcs)
                  if((role = NewRolePast(scr,cent,p)) != null) 
                    break;
                 if(role == null && Game.World.Story != null)
                   role = NewRolePast(scr,cent,Game.World.Story);
               }
             }
         // Fallback. Persons also get office, patrol, workplace and home locations, and the type's
         // icon is copied when not empty.
         if(role == null) 
          { role = Mythos.NewRole(scr,par);
            if(role != null && role is Person)
             { AddLocation(role,"office");
               AddLocation(role,"patrol");
               AddLocation(role,"workplace");
               AddLocation(role,"home");
              }
            if(role != null)
             { string ic = role.element_type.Detail("icon");
               if(!String.IsNullOrEmpty(ic)) role.SetDetail("icon",ic);
              }
           }
         if(role != null && role is Person)
           { string job = role.Detail("job");
             // The job is mirrored onto the root, and a "dead" kind sets the dead flag.
             if(job != null) role.root.SetDetail("job",job);
             if(role.kinds.Contains("dead"))
               role.dead = true;
            }
         return role;
        }

       //Create an older version of a story unit to provide a context for the current characters and events.
       static public TheatrePlot NewBackstory(TypeElement forplot, string template, Element prm = null)
         { return Mythos.NewStory(template,prm);
          }

       //Default verifier to be used in IFact validation.
       static bool verifier(IFact fct)
        { if(Verifier != null && fct is Sentence && !Verifier(fct as Sentence)) return false; else return true;
         }
 
    /// <summary>
    /// Each pass reveals intro, exposition, timeline and outro in that order and resets MaxBits to
    /// 4. The loop runs while Depth &lt;= MaxDepth. Facts pass through verifier(), which lets
    /// non-Sentence facts through.
    /// </summary>
    static public TheatrePlot NewStory(string scr)
     { StoryConstructor sc = new StoryConstructor();
       TheatrePlot stu = Mythos.NewStory(scr,sc);
       if(stu != null)
        { StoryWriter sw = new StoryWriter(stu);
          Theatre thr = new Theatre(stu);
          thr.story = sw.Story;

          while(sw.Depth <= sw.MaxDepth)
           { sw.MaxBits = 4;
             sw.Bits = "intro";
             //Reveal the intro for the main story plot and all back stories in sequence.
             sw.RevealSequence(10,verifier);  //intro

             //Displays plot expository which is start of investigation.
             sw.Bits = "expo";
             sw.RevealRandom(10,verifier);

             sw.Bits = "story,shady,clues";
             //This is just a timeline: story line, shady happenings, clues (or anything else) in order of reporting.
             sw.RevealRandom(20,verifier);

             sw.Bits = "outro";
             sw.RevealSequence(10,verifier);              //Resolution/outro

             sw.Depth++;
            }
        }
       return stu;
      }
   
      public void Init()
       {
        }

    }
} //namespace
