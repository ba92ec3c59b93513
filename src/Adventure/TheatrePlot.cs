using System;
using System.Collections.Generic;
using Engine;
using Drama;

namespace Adventure
{
  internal class TheatrePlot : Plot
   { static public MainStory Story;
     public TheatrePlot future;
     public DateTime time;
     public string centered;     //This is the role type that the inheritor plots are centered around.
     public string centered_name;  //This is the role that the inheritor plots are centered around.
     public IFactSheet factsheet = new FactSheet();

    public TheatrePlot() {}
    /// <summary>
    /// Links both ways, so the past plot's future points back here.
    /// </summary>
    public TheatrePlot(TheatrePlot past) : base(past) {past.future = this;}

    public override Role AddFeature(Role p)
     { if((p = base.AddFeature(p)) != null)
        { string pub = p.element_type.Detail("public role"); //Caches the "public role" value before possible override by centered.
          string pcts = p.Detail("contact");
          if(pub == pcts) pub = null;      //Don't bother with "player^player"!
          //now add the central figure as a new contact (if a sibling)
          if(centered != null)
            { if(p.IsTypeAnyKind(centered))
                { if(centered_name == null)
                    centered_name = p.root_id;
                }
              else if(centered_name != null)   //If there is no contact it will try to create/match one if none exisits.
               { string cns = p.AddContact("contact",centered_name,pcts);  //Make sure the new character has contact with the central character if not already.
                   if(cns != null) pub = centered_name + "^" + cns;  //Use the central agent plus chosen lablel "contact" as Public role.
                }
             }
          // Only overwrites when pub is non-null, so an existing public role otherwise stays.
          if(pub != null) p.public_role = pub;
          p.AddDetail("past roles",p.role);  //Record the role at the time of story generation.
          p.UnionDetail("roles",p.role);
         }
       return p;
      }

    public List<Role> AddRoles(int cnt, string roles)
      { List<Role> res = new List<Role>();
        List<string> rls = new StringList(roles,'|').list;
        // Null roles are skipped, so the result can hold fewer than cnt.
        for(int ii = 0; ii < cnt; ii++)
          { Role prole = MainStory.NewRole(Engine.Rand.Rnd<string>(rls),centered_name);
            if(prole != null)
              res.Add(AddFeature(prole));
           }
        return res;
       }

    public List<Role> NewRoles(List<Role> p, string roles)
     { List<Role> res = new List<Role>();
       List<string> rls = new StringList(roles,'|').list;
       foreach(Role op in p)  //op is past role
        { Role nrole = MainStory.NewRole(Engine.Rand.Rnd<string>(rls),centered_name,op);
          if(nrole != null)
            res.Add(AddFeature(nrole));
         }
        return res;
      }  

   public List<Role> NewRoles(List<Role> from, int cnt, string roles)
     { List<Role> res = new List<Role>();
       // cnt of zero or less returns an empty list; otherwise cnt are picked at random from the
       // unlocked roles only.
       if(cnt > 0)
         { foreach(Role r in from)      //lockdown roles from the past should never be replaced (we don't check that past and current roles aren't conflicting here: e.g. good,bad...)
             if(r.locked == 0) res.Add(r); 
            res = NewRoles(Engine.Rand.RndCount<Role>(res,cnt),roles);
           }
       return res;
      }

   }
}
