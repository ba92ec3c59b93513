/*
 * Sets up the type vocabulary and the instance builders. Init registers the base types, parses the
 * kinds, details and patterns resources, and compiles them into the lexicon. It then installs the
 * factories and the verifier. The story factory builds a plot around a centered role, drawing
 * actors from a past story's kinds matrix when one exists and otherwise creating lead roles
 * directly. It then tops up supporting, special and prop roles. Init has to run before any story,
 * role or person is instantiated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Engine;
using Drama;

namespace Adventure
{
	internal static class Factories
	{
		/// <summary>
		/// Selects the details resource folder, so a value of 2 loads "2/details"; it must be set
		/// before Init.
		/// </summary>
		public static int DifLevel = 0;
		
		public static void Init()
		{
			Global.InitLexicon();

			Mythos.NewType("noun", null, false);
			Mythos.NewType("verb", null, false);
			Mythos.NewType("adnoun", null, false);
			Mythos.NewType("adverb", null, false);

			// Generic

			Mythos.NewType("substance", null, false); 
			Mythos.NewType("celestial", null, false); 
			Mythos.NewType("divinity", null, false); 

			// Parent of all Mythos roles Node.

			Mythos.NewType("role", null, true).Abstract().Defining().
                SetDetail("icon", string.Empty, '-', false).SetDetail("aname", "something", '-', false);
			Mythos.NewType("prop", "role", true).Defining();

			Mythos.NewType("story", null, false).Abstract().SetDetailObj("keys", 2, '-', false); // max(min) number of actors

			Mythos.NewType("atomic", null, false).Abstract();
			
			var psr = new Parser();
			psr.ParseResource("kinds");
			psr.ParseResource(Factories.DifLevel + "/details");
			psr.ParseResource("patterns");
			// Compiling happens only after all three resources are parsed, in this order.
			psr.Compile(Global.Lexicon);

			Factories.InitFactories();
			Factories.InitVerifiers();
		}

		public static void InitFactories()
		{
			TypeElement.SetFactory("story", (TypeElement typ, Element par) =>
			{
				TheatrePlot th = null; bool deep = true; bool empty = false; 
				TheatrePlot ps = null;
				// From Theatre:
				if (par is StoryConstructor)
				{
					deep = par.DetailBool("deep_actors");
					empty = par.DetailBool("empty");
					ps = par.DetailAs("past") as TheatrePlot;
				}

				var raw_roles = typ.DetailAsStrings("roles");
				// Roles beyond the first two count as free people: four roles give ff = 2, which
				// raises both actor targets further down.
				int ff = 0;
				if (raw_roles != null && raw_roles.Count > 2)
				{
					ff = raw_roles.Count - 2; // free people
				}

				if (par is TheatrePlot)
					ps = par as TheatrePlot;

				// With no parent plot, a backstory detail supplies the past story.
				if (ps == null)
				{
					string backstory = typ.Detail("backstory");
					if (backstory != null)
					{
						ps = MainStory.NewBackstory(typ, backstory, par);
					}
				}

				string centered = typ.Detail("centered");
				// Without a centered detail, the first listed role is centered.
				if (centered == null && raw_roles != null && raw_roles.Count > 0)
				{
					centered = raw_roles[0];
				}

				if (ps != null)
				{
					th = MainStory.NewPlot(typ, ps, par);
					th.centered = centered;

					th.CreateProps(par, true);

					var interleaf = Mythos.StoryMatrix(ps, typ);
					
					if (interleaf.Count > 0) // Empty story kind
					{
						int cs = interleaf[0].Count;
						// Picks one role column cc for all matrix rows. A "*" in column 0 becomes
						// person, and a "*" in column cc copies column 0.
						int cc = Rand.Rnd(1, cs - 1);
						foreach (var li in interleaf)
						{
							if (li[0]  == "*")
								li[0]  = "person";
							if (li[cc]  == "*")
								li[cc]  = li[0] ;
						}
						// Move centered to top
						for (int y = 0; y < interleaf.Count; y++)
						{
							if (interleaf[y][cc]  == centered)
							{
								var pref_itl = interleaf[y];
								interleaf.RemoveAt(y);
								interleaf.Insert(0, pref_itl);
								break;
							}
						}

						if (centered == null)
						{
							// Randomized centered for each story
							th.centered = centered = interleaf[0][cc];
						}

						foreach (var li in interleaf)
						{
							// also adds centered (always inherited from story by default) 
							var rk = li[0];
							var rt = li[cc];

							// Each row yields an actor of type li[cc], built on a free role of
							// kind li[0] taken from the past story. Types that are also listed in
							// the roles detail get marked lead.
							var rl = Rand.RndSafe(Role.Free(Element.Collect<Role>(rk, ps.features, "kinds")));

							var actor = MainStory.NewRole(rt, th.centered_name, rl);

							if (actor != null)
							{
								// Hmm, adding second lead.
								if (raw_roles != null && raw_roles.Contains(rt))
								{
									actor.UnionDetail("kinds", "lead");
								}

								th.AddFeature(actor);
							}
						}
					}

					th.CreateProps(typ, par, true);

					// ps.roles had not been rendered by sentences.
					int cnt = ff + Rand.Rnd(6, 8);
					string support = typ.Detail("support");
					if (support != null)
					{
						// Fills from the past story's free actors up to a total of ff plus 6 to 8,
						// counting actors already added.
						th.NewRoles(Role.Free(ps.actors), cnt - th.actors.Count, support);
					}
				}
				else
				{
					// With no past story, every listed role is created directly as a lead, with
					// the centered one first.
					th = MainStory.NewPlot(typ, par);
					th.centered = centered;

					th.CreateProps(par, true);

					// empty story
					th.CreateProps(typ, par, true);


					if (raw_roles != null)
					{
						if (centered != null && raw_roles.Contains(centered))
						{
							// move centered first
							raw_roles.Remove(centered);
							raw_roles.Insert(0, centered);
						}

						// lead character could not borrow anything from other instance
						foreach (var nm in raw_roles)
						{
							var p0 = MainStory.NewRole(nm, th.centered_name) as Person;
							if (p0 != null)
							{
								p0.UnionDetail("kinds", "lead");
								th.AddFeature(p0);
							}
						}
					}
				}

				// not applied to other stories
				int cnt2 = ff + Rand.Rnd(5, 7);
				string support2 = typ.Detail("support");
				// A second top-up to ff plus 5 to 7 actors, done only when the plot is still below
				// that count.
				if (support2 != null && th.actors.Count < cnt2)
				{
					th.AddRoles(cnt2 - th.actors.Count, support2);
				}

				// Special role when original story and following linked do not contain.
				var specs = Rand.RndSafe(typ.DetailAsStrings("special"));

				if (specs != null)
                {
                    // A special role is added when the plot lacks it, or in every case when
                    // "always special" is set.
                    if (th.Feature(specs) == null || typ.DetailBool("always special"))
                    {
                        th.AddFeature(MainStory.NewRole(specs, th.centered_name));
                    }
                }

				// Additional props

				if (par != null)
				{
					// Props rows are split on '.' and '|'. Column 1 names the role, which is added
					// only if the plot does not already have it.
					var prop = par.Matrix("props", false, '.', '|');
					foreach (var r in prop)
					{
						if (th.Feature(r[1]) == null)
						{
							var r0 = MainStory.NewRole(r[1], th.centered_name, par);
							if (r0 != null)
								th.AddFeature(r0);
						}
					}
				}


				th.SetDetail("type", typ.type, ' ', false);
				
				return th;		
			});
		
			TypeElement.SetFactory("role", (TypeElement typ, Element par) =>
			{
				// A Role parent is copied; otherwise a fresh role takes its roletype from the
				// type.
				if (par is Role) 
					return new Role(par as Role, true);

				return new Role('n', typ.Detail("roletype"), null);
			});

			TypeElement.SetFactory("person", (TypeElement typ, Element par) =>
			{
				if (par is Person) 
					return new Person(par as Person, true);
				
				return new Person();
			});
		}

		public static void InitVerifiers()
		{
			// Gives the cheater the opposite gender to the spouse and the lover the spouse's own
			// gender, then copies the spouse's surname onto the cheater.
			TypeElement.SetVerifier("affair", (TypeElement typ, Element par, Element ins) =>
            {
				var th = ins as Plot;

				var spouse = th.Feature("spouse");
				var lover = th.Feature("lover");
				var cheater = th.Feature("cheater");

				if (spouse.male)
				{
					cheater.ResetGender('f');
					lover.ResetGender('m');
				}
				else
				{
					cheater.ResetGender('m');
					lover.ResetGender('f');
				}
			
				cheater.SetDetail("surname", spouse.Detail("surname"), ' ', false);

                return ins;
            });
		}
    }
}
