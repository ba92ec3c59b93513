/*
 * Holds the whole game state as statics and builds the city for a new case. InitAdventure runs
 * first: it creates the rooms, sets their break-in values through InitArea, links them with Exit,
 * gives each person an apartment, an office and sometimes further places through Place, then
 * spreads evidence over those places and reveals the starting knowledge. Rooms, Here, client and
 * victim are all filled in there, so the methods used during play depend on it having run. In
 * play, Goto and Look move the player and refresh the screen, NextDay resets daily counters, and
 * Suspects and Interest choose what to investigate next.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Engine;
using Drama;
using Adventure;


using UnityEngine;


namespace Game {
    internal static class Adventure {


        /// <summary>
        /// Keyed by room name; Exit, InitArea and the lookups in InitAdventure all find rooms
        /// through this map.
        /// </summary>
        public static Dictionary<string, Room> Rooms = new Dictionary<string, Room>();
        /// <summary>
        /// Filled only in InitAdventure, with actors whose root is a Person.
        /// </summary>
        public static List<Actor> Actors = new List<Actor>();
        public static List<Container> Props = new List<Container>();


        /// <summary>
        /// Shared state objects, one for each game mode; Damage, for example, advances time through
        /// encounterstate.
        /// </summary>
        public static PhoneState phonestate = new PhoneState();
        public static TaxiState taxistate = new TaxiState();
        public static SampleState samplestate = new SampleState();
        public static BreakInState breakinstate = new BreakInState();
        public static NotepadState notepadstate = new NotepadState();
        public static EvidenceState evidencestate = new EvidenceState();

        public static EncounterState encounterstate = new EncounterState();
        public static SearchState searchstate = new SearchState();
        public static BonusState bonusstate = new BonusState();
        public static GameMenuState gamemenustate = new GameMenuState();

        /// <summary>
        /// Simple starts true and every Dif flag starts false. DifTime hides the status counter and
        /// gives an effectively unlimited Bonus. DifBreakIn stops the client's places from adding
        /// to EthCount. DifEasy widens Interview and relaxes evidence placement.
        /// </summary>
        public static bool Simple = true, DifTime, DifSamples, DifArrest, DifPlaces, DifBreakIn, DifEasy, Tutor;

        /// <summary>
        /// Rounds is the daily budget: NextDay sets Searches to it and adds it to Bonus. EthFactor
        /// is what Place adds to EthCount for each place it gives the client.
        /// </summary>
        public static int Day = 1, Searches = 7, Rounds = 10, Bonus = 10, PickLocks = 3, EthFactor = 5;
        /// <summary>
        /// Indexed together by InitArea's pl argument, so pl must be 0 to 5. For example, pl 3
        /// gives picklock 0 and picklockt 2, and pl 5 gives 2 for both.
        /// </summary>
        private static int[] plmin = new int[] { 0,0,1, 0, 1, 2 };
        private static int[] plmax = new int[] { 0, 1, 1, 2, 2, 2 };

        /// <summary>
        /// Pedantry and EthCount are seeded in InitAdventure by counting unidentified traces;
        /// EthCount also grows in Place.
        /// </summary>
        public static int ObsMatch, ObsTries, DedMatch, DedTries, EthTries, EthCount, Pedantry;
        public static Evidence Focus;

        public static Actor Who, Follow;
        public static Room Here, MyOffice;

        public static string TheStory;

        public static Actor client, victim, killer;
        public static Room police;
        public static bool Arrest, Lock;

        public static void Round() {

            // Every round uses up one Bonus point, with no lower limit, so Bonus can go negative.
            Bonus--;
            
        }

        public static void NextDay() {

            // Daily flags are cleared before the counters are refilled; Main.GlobalReset runs
            // last, after all rooms and actors are reset.
            Lock = false;
            Main.main.drunk.enabled = false;

            Searches = Rounds;
            // Rounds is added rather than assigned, so a deficit carries over. With Rounds 10 and
            // Bonus -3, Bonus becomes 7, which is below 10, so the "minushours" hint is shown.
            Bonus += Rounds;
            if(Bonus < Rounds)
                Hints.Display("minushours");

            Day++;

            Who = null;

            foreach(Room room in Rooms.Values) {

                // Rooms can be searched again and bought from again each day, and every actor goes
                // back to priority 1. Interest and Suspects read these values.
                room.searched = 0;
                room.buy = 1;

            }

            foreach(Actor actor in Actors) {

                actor.binvestigate = false;
                actor.priority = 1;

            }

            Main.GlobalReset();



        }



        public static void Damage(int dmg=1) {

            Player.health -= dmg;
            // On a knockout, health is set to a fresh Rand.Rnd(2, 3) value rather than a fixed
            // one. Time advances by a random 120 to 240, and the player moves to the hospital
            // room, which InitAdventure must already have created.
            if(Player.health <= 0) {
                Main.Print("You are knocked out and wake up in the hospital.");
                Player.health = Rand.Rnd(2, 3);
                encounterstate.Time(Rand.Rnd(120, 240));
                Goto(Rooms["City Hospital"]);
            }
        }

        public static void Goto(Room room, bool ev=true, bool fo=false) {

            // Moving clears Focus. Unless ev is false, every piece of evidence in the new room
            // becomes known on arrival.
            Here = room;
            Focus = null;
            if(ev)
                foreach(Evidence e in room.ContainsEvidence())
                    e.Known = true;

        }



        public static void Exit(string f, string t) {

            // Links are directional: f becomes an inner room whose outside is t, and f is added to
            // t's exits. Both names must already be in Rooms, or the lookup throws.
            Room rf = Rooms[f];
            Room rt = Rooms[t];

            rf.outside = rt;
            rt.exits.Add(Rooms[f]);
        }



        public static void Print(Evidence ev, string ind="") {





        }



        public static void Look() {

            // A room counts as an interior when it is the player's office or has an owner.
            // Interiors scale every ambient channel by AmbInterier, and rain is shown only while
            // Here is a street.
            bool interior = Here == MyOffice || Here.owner != null;
            float volume = Main.main.AmbVolume;
            if(interior)
                volume *= Main.main.AmbInterier;
            Main.main.AmbCity.volume = volume * Here.ambcity;
            Main.main.AmbDocks.volume = volume * Here.ambdocks;
            Main.main.AmbRailwayStation.volume = volume * Here.ambrailway;

            Main.main.AmbWind.volume = volume * Main.main.AmbVolumeWind;
            Main.main.AmbRain.volume = volume * Main.main.AmbVolumeRain;
            if(Main.main.rain!=null) {
                Main.main.rain.gameObject.SetActive(Here.street);

            }

            Main.main.loctitle.text = Here.name;

            // The image is looked up by room name first, then by "Interior " plus the owner's
            // interior value. If both lookups fail, the previous sprite stays on screen.
            Sprite locpic = Resources.Load<Sprite>("Images/" + Here.name);
            if(locpic == null)
                locpic = Resources.Load<Sprite>("Images/" + "Interior " + Here.owner.interior);
            if(locpic != null)
                Main.main.locpic.sprite = locpic;




            // The three health icons are switched off and then turned on cumulatively. Health 3
            // shows health_0 only, and health 1 or less shows all three.
            Main.main.health_0.enabled = false;
            Main.main.health_1.enabled = false;
            Main.main.health_2.enabled = false;

            if(Player.health < 4) {
                Main.main.health_0.enabled = true;
    }
            if(Player.health < 3) {
                Main.main.health_1.enabled = true;
            }
            if(Player.health < 2) {
                Main.main.health_2.enabled = true;
            }


            // With DifTime the status line starts empty. Otherwise it reads day/bonus, such as
            // "2/7", or "Day 2" once Bonus is spent. Cash is always added on a second line.
            if(DifTime)
                Main.main.status.text = string.Empty;
            else if(Bonus>0)
                Main.main.status.text = Day + "/" + Bonus;
            else
                Main.main.status.text = "Day " + Day;

            Main.main.status.text += Environment.NewLine + "$" + Player.cash;


        }



        /// <summary>
        /// Arguments after area are: lock-pick index, window, fire escape, roof, bribe and
        /// shootlock. A window, fire-escape or roof value above zero is stored plus 10, so wi 30
        /// becomes window 40, and zero leaves the room's value unchanged. The room is returned so
        /// the caller can chain a caught message.
        /// </summary>
        public static Room InitArea(string area, int pl, int wi, int fe, int ro, int br, int sl, string ll="the landlord") {

            Room rm = Rooms[area];

                rm.picklockt = plmax[pl];
                rm.picklock = plmin[pl];

            if(wi > 0)
                rm.window = wi + 10;
            if(fe > 0)
                rm.fireescape = fe + 10;
            if(ro > 0)
                rm.roof = ro + 10;

            rm.bribe = br;

                rm.shootlock = sl;

            rm.landlord = ll;
            return rm;
        }



        public static Container AddProp(string name, string on=null) {

            // A prop costs 1 unless changed, such as the table's SetCost(0). on is stored as
            // depends; every prop is registered in Props.
            Container cont = new Container();
            cont.name = name;
            cont.depends = on;
            cont.cost = 1;
            Props.Add(cont);
            return cont;

        }


        public static void InitProps() {


            // A comma list of document kinds, passed to AddContains and reused, with ",gift"
            // added, in the AddHideout calls of the desk and the safe.
            string stack = "note,letter,testament,clipping,record,document";

            // Each builder call returns the same container, so samples, locks and hideouts chain
            // onto the prop just created.
            AddProp("wardrobe").AddSamples("a pair of shoes", "footprint", 80)
                .AddSamples("fingerprint", 60)
                .AddLock("key", 1, 30)
                .AddHideout(20);



            AddProp("desk").Examines(3).AddSamples("some letters", "handwriting,signature")
                .AddSamples("a file", "signature")
                .AddSamples("an old diary", "handwriting")
                .AddSamples("some business letters", "typewriter,signature")
                .AddSamples("some documents", "typewriter,signature")
                .AddSamples("some paperwork", "typewriter")
                .AddSamples("an envelope stack", "signature")
                .AddSamples("an old contract", "typewriter,signature")
                .AddSamples("pack of cigarettes", "cigarette butts", 10)
                .AddLock("key", 4, 40)
                .AddContains(stack)
                .AddHideout(30, stack + ",gift");



            AddProp("table").SetCost(0)
                .AddSamples("a glass", "fingerprint", 20)
                .AddSamples("a cup", "fingerprint", 20)
                .AddSamples("a bottle", "fingerprint", 20)
                .AddSamples("an ashtray", "cigarette butts", 70);


            AddProp("wastebin").Examines(5)
                .AddSamples("a crumpled up note", "handwriting,signature")
                .AddSamples("a soda can", "fingerprint")
                .AddSamples("a cigarette butt", "cigarette butts");

            AddProp("safe").AddSamples("some letters", "handwriting,signature")
                .AddSamples("some business letters", "typewriter,signature")
                .AddSamples("some documents", "typewriter,signature")
                .AddSamples("an old contract", "typewriter,signature")
                .AddSamples("pack of cigarettes", "cigarette butts", 10)
                .AddLock("combination", 10, 100)
                .AddContains(stack)
                .AddHideout(30, stack + ",gift");





            // The remaining props are registered with defaults only: cost 1 and nothing else set.
            AddProp("jewelry box");
            AddProp("locker");
            AddProp("kitchen");
            AddProp("bathroom");
            AddProp("attic");
            AddProp("fireplace");
            AddProp("wastebin");
            AddProp("secret compartment");
            AddProp("piano");
            AddProp("bookshelf");
            AddProp("painting");
            AddProp("sculpture");
            AddProp("cupboard");
            AddProp("cabinet");
            AddProp("chest of drawers");







        }


        public static Room Place(Actor act, string typ, List<Room> where, bool incog=false, Evidence ev=null) {

            // Each place given to the client adds EthFactor to EthCount, unless DifBreakIn is set.
            if(act == client && !DifBreakIn)
                EthCount += EthFactor;

            Room pl = where.Rnd();


            // The dwelling is named after the actor, such as "X's Office", and is linked as an
            // inner room of a random room from where. It starts locked and owned by act.
            Room dwelling = new Room(act.name + "'s " + typ.Capitalize());
            Exit(dwelling.name, pl.name);


            // An incognito place is then renamed after its area room plus the type, so its name no
            // longer shows the owner.
            if(incog) {
                dwelling.incognito = true;
                dwelling.name = pl.name + " " + typ.Capitalize();
            }

            dwelling.owner = act;
            dwelling.locked = true;


            // Only the apartment becomes home. The garage placement and Interview-related reveals
            // later read act.home.
            if(typ=="appartment")
                act.home = dwelling;

            // Garages, basements and warehouses get a locker; the other types add nothing here.
            if(typ == "room") { //derelict room

            } else if(typ == "garage") {
                dwelling.lockers = "locker";
            } else if(typ == "penthouse") {

            } else if(typ == "villa") {

            } else if(typ == "basement") {
                dwelling.lockers = "locker";

            } else if(typ == "warehouse") {
                dwelling.lockers = "locker";
            }



            act.places.Add(dwelling);

            // An incognito place with no evidence gets a hidden key-tag evidence owned by act, and
            // the place is found through that tag.
            if(ev == null && incog) {
                ev = new Evidence("keytag", pl.name + " Keytag").SetOwner(act,false);
                ev.invisible = true;
                ev.icon = "Key";
            }
            
            // Without evidence the place is known from the start and listed in act.rplaces. With
            // evidence it stays unrevealed, and the evidence points to it through place.
            if(ev == null) {
                dwelling.known = true;
                act.rplaces.Add(dwelling);
            }
            else {
                ev.place = dwelling;
                ev.hidden = false;
            }

            return dwelling;

        }



        public static void InitAdventure() {

            // With DifTime the daily counter is set so high that it never runs out in practice.
            Bonus = DifTime ? 100000000 : Rounds;

            client = World.Story.Feature("client").AsNode() as Actor;
            victim = World.Story.Feature("victim").AsNode() as Actor;
            killer = EvidenceFactory.Murderer as Actor;


            InitProps();


            // Room groups used for placement: the first group gets apartments, the second offices
            // (the railway station and docks are added to it below), and the third incognito
            // rooms.
            List<Room> reglondent = new List<Room>();
            List<Room> reglonoffice = new List<Room>();
            List<Room> reglongarden = new List<Room>();

            foreach(string s in "Broadway Boulevar,China Town".MakeFlags(',')) {
                reglondent.Add(new Room(s) { street=true, clues = "*subway ticket,*restaurant matches,*restaurant bill", samples = "footprint,cigarette butts" });
            }

            foreach(string s in "East Street,Slum Street,Main Street,Downtown".MakeFlags(',')) {
                reglondent.Add(new Room(s) { street=true, clues = "*subway ticket,*pub matches,*bar matches,*pub bill,*bar bill", samples = "footprint,cigarette butts" });
            }

            foreach(string s in "Memorial Park".MakeFlags(',')) {
                reglondent.Add(new Room(s) { street = true, clues = "*ticket", samples = "footprint,cigarette butts" });
            }



            foreach(string s in "Railway Station".MakeFlags(',')) {
                reglondent.Add(new Room(s) { street = true, clues = "train ticket", samples = "footprint,cigarette butts" });
            }

            foreach(string s in "Docks".MakeFlags(',')) {
                reglondent.Add(new Room(s) { street = true, clues = "pier ticket", samples = "footprint,cigarette butts" });
            }



            foreach(string s in "Luigi's Bar,Club Tropicana,Cinema,Pawn Shop".MakeFlags(',')) {
                reglonoffice.Add(new Room(s) { known=true, clues = "*matches", samples = "fingerprint,signature,cigarette butts" });
            }

            foreach(string s in "Sunset Motel,Emerald Hotel,Casino".MakeFlags(',')) {
                reglongarden.Add(new Room(s) { known = true, clues = "*matches", samples = "fingerprint,signature,cigarette butts" });
            }


            // These instances are not kept here; InitAdventure later reaches them by name through
            // Rooms, as with Rooms["Police Station"].
            foreach(string s in "Terry Winter's office,Police Station,City Hospital,Daily Chthonicle,Bank".MakeFlags(',')) {
                new Room(s) { known = true };
            }


            // Each person later gets two random entries from this list as hangouts.
            List<Room> entertainment = new List<Room>();
            foreach(string s in "Sunset Motel,Emerald Hotel,Luigi's Bar,Club Tropicana,Casino,Cinema,Memorial Park".MakeFlags(',')) {
                entertainment.Add(Rooms[s]);
            }

            reglonoffice.Add(Rooms["Railway Station"]);
            reglonoffice.Add(Rooms["Docks"]);


            List<Room> villaarea = new List<Room>(){
                Rooms["Memorial Park"], Rooms["Main Street"]
            };

            List<Room> pentarea = new List<Room>(){
                Rooms["Emerald Hotel"], Rooms["Main Street"], Rooms["Broadway Boulevar"], Rooms["Downtown"]
            };






            //police station, landlords, etc
            police = Rooms["Police Station"];
            // Columns: lock-pick index, window, fire escape, roof, bribe, shootlock. For example,
            // East Street gets picklock 0 to 2, fire escape 60 and bribe 40.
            InitArea("Broadway Boulevar", 5, 30, 00, 0, 150, 0);
            InitArea("China Town", 3, 40, 00, 0, 100, 0).caught = "Some local thugs noticed my sniffling around, I better stay away from here for today.";
            InitArea("East Street", 3, 00, 50, 0, 40, 0);
            InitArea("Slum Street", 1, 00, 50, 0, 30, 50).caught = "Some local thugs noticed my sniffling around, I better stay away from here for today.";
            InitArea("Main Street", 5, 00, 00, 50, 80, 0);
            InitArea("Downtown", 5, 00, 50, 00, 60, 0);







            InitArea("Memorial Park", 5, 30, 00, 00, 90, 50);


            InitArea("Railway Station", 2, 00, 00, 50, 40, 50).caught = "A railway employee noticed my poking about, I better keep away for today.";
            InitArea("Docks", 2, 30, 00, 00, 30, 50).caught = "Some local thugs noticed my sniffling around, I better stay away from here for today.";



            InitArea("Sunset Motel", 2, 40, 00, 00, 20,     00).caught = "The manager has seen me breaking in, shouldn't stay here for much longer.";
            InitArea("Emerald Hotel", 0, 00, 50, 00, 100, 00, ll: "the maid").caught = "The manager has seen me breaking in, shouldn't stay here for much longer.";
            InitArea("Casino", 0, 00, 50, 00, 100, 00).caught = "The manager has seen me breaking in, shouldn't stay here for much longer.";
            InitArea("Luigi's Bar", 0, 50, 00, 00, 20, 00, ll: "Luigi").caught = "Rats! Luigi saw me fiddling around, I better get away quick or I'm in for a lecture...";
            InitArea("Club Tropicana", 4, 00, 00, 50, 50, 00).caught = "The barman has seen me breaking in, shouldn't stay here for much longer.";
            InitArea("Cinema", 2, 40, 00, 00, 20, 00).caught = "The owner has seen me breaking in, shouldn't stay here for much longer.";
            InitArea("Pawn Shop", 2, 40, 00, 00, 20, 00).caught = "The owner has seen me breaking in, shouldn't stay here for much longer.";










            //ambient sounds
            Rooms["Downtown"].ambcity = 1f;
            Rooms["Main Street"].ambcity = 1f;
            Rooms["Slum Street"].ambcity = 0.6f;
            Rooms["Memorial Park"].ambcity = 0.3f;
            Rooms["Railway Station"].ambrailway = 2f;
            Rooms["Docks"].ambdocks = 5f;

            //special rooms
            Rooms["Emerald Hotel"].special = "drink,jukebox";
            Rooms["Luigi's Bar"].special = "drink,jukebox";
            Rooms["Club Tropicana"].special = "drink,jukebox";
            Rooms["Terry Winter's office"].special = "rest,jukebox";

            //auto clues
            Rooms["Daily Chthonicle"].auto = "socialite";
            Rooms["Bank"].auto = "money trail";
            Rooms["Downtown"].auto = "streetwise,money trail";
            Rooms["Emerald Hotel"].auto = "rumor";
            Rooms["Luigi's Bar"].auto = "rumor,bribe";
            Rooms["Club Tropicana"].auto = "rumor";
            Rooms["City Hospital"].auto = "break in";

            Rooms["Emerald Hotel"].hotel = true;
            Rooms["Sunset Motel"].hotel = true;


            //locations
            Rooms["Cinema"].clues = "cinema ticket";
            Rooms["Casino"].clues = "*matches,casino token";
            Rooms["Pawn Shop"].clues = "*recede";



            //start
            Here = Rooms["Terry Winter's office"];
            MyOffice = Here;

            // Each call makes the first room an inner room of the street named second. The streets
            // themselves are not linked to each other here.
            Exit("Terry Winter's office", "East Street");
            Exit("Luigi's Bar", "East Street");
            Exit("Sunset Motel", "Slum Street");
            Exit("Casino", "Broadway Boulevar");
            Exit("Cinema", "Broadway Boulevar");
            Exit("Emerald Hotel", "Main Street");
            Exit("Club Tropicana", "Downtown");
            Exit("Police Station", "Downtown");
            Exit("City Hospital", "Main Street");
            Exit("Pawn Shop", "Slum Street");
            Exit("Bank", "Main Street");
            Exit("Daily Chthonicle", "East Street");








            // Any owner of visible evidence is flagged as having a hideout, which controls the
            // extra placements below.
            foreach(Evidence ev in Evidence.AllEvidence) {

                if(ev.owner != null && !ev.invisible)
                    (ev.owner as Actor).hashideout = true;
            }



            List<Room> okups = new List<Room>();
            List<Room> offices = new List<Room>();

            foreach(INode node in World.Roster.Nodes.ToList()) {
                Actor actor = node as Actor;
                if(actor != null) {



                    // Only actors rooted in a Person take part: they are listed, get icons, and
                    // always receive an apartment and an office.
                    if(actor.root is Person) {

                        Actors.Add(actor);
                        actor.InitIcons();

                        // Dead actors are also flagged for a hideout, but they get no current
                        // position in actor.at.
                        if(actor.dead)
                            actor.hashideout = true;


                        Place(actor, "appartment", reglondent);
                        Room office = Place(actor, "office", reglonoffice);

                        if(actor.hashideout)
                            offices.Add(office);



                        if(!actor.dead)
                            actor.at = Rand.Rnd(actor.places);




                        if(actor.hasvilla != null) {
                            okups.Add(Place(actor, "villa", villaarea, false, actor.hasvilla));

                        }

                        if(actor.haspent != null) {
                            okups.Add(Place(actor, "penthouse", pentarea, false, actor.haspent));

                        }



                        if(actor.hasgarage != null) {
                            // A garage goes on the street outside either the home or the office,
                            // so the apartment must be placed first.
                            okups.Add(Place(actor, "garage", new List<Room>() { actor.home.outside, office.outside }, false, actor.hasgarage));
                        }

                        // A hideout room is added only when the actor has exactly the apartment
                        // and the office, that is, no villa, penthouse or garage.
                        if(actor.hashideout && actor.places.Count == 2) {
                            okups.Add(Place(actor, "room", reglongarden, true));

                        }

                        actor.hangouts = Rand.RndCount(entertainment, 2);






                    }




                }


            }


            // Every listed actor gets a visible address book as evidence.
            foreach(Actor actor in Actors)
                EvidenceFactory.AddressBook(actor).SetOwner(actor).hidden = false;






            foreach(Evidence ev in Evidence.AllEvidence) {
                foreach(Evidence.Trace tr in ev.traces) {
                    // Each unidentified trace or identifier adds to Pedantry, and those from the
                    // client also add to EthCount.
                    if(!tr.identified) {
                        if(tr.type == "trace" || tr.type == "identifier") {
                            Pedantry++;
                            if(tr.from == client)
                                EthCount++;
                        }
                    }
                }



                ev.find = null;

                //planted
                if(ev.find != null) {

                    ev.location = Rooms[ev.find];
                //natural
                } else if(ev.owner != null) {

                    // Evidence with an owner goes into one of the owner's places. Invisible
                    // evidence always goes to a revealed place.
                    Actor act = ev.owner as Actor;

                    int loc = 0;


                    if(ev.invisible) {
                        ev.location = act.rplaces.RndSafe();
                    } else {
                        // The draw chooses a pool: below 1 picks a revealed place, exactly 1 a
                        // hideout office, and above 1 one of the extra places. The hidden range
                        // starts at 1, so hidden evidence never goes to revealed places. The
                        // visible range tops out at 1, so visible evidence never goes to an extra
                        // place. Either way the evidence becomes unhidden.
                        if(ev.hidden)
                            loc = Rand.Rnd(1, 4);
                        else
                            loc = Rand.Rnd(-2, 1);
                        ev.hidden = false;


                        if(loc < 1)
                            ev.location = act.rplaces.RndSafe();
                        else if(loc > 1)
                            ev.location = okups.RndSafe();
                        else
                            ev.location = offices.RndSafe();

                    }

                    if(ev.location != null) {
                        // Ownership moves to the room's owner, and every placement uses up one
                        // slot. With DifEasy, a room with no slots left is removed from all three
                        // pools.
                        ev.owner = ev.location.owner;

                        ev.location.slots--;
                        if(DifEasy && ev.location.slots <= 0) {

                            act.rplaces.Remove(ev.location);
                            okups.Remove(ev.location);
                            offices.Remove(ev.location);
                        }
                    }
                    else {
                        // When the pool was empty, DifEasy falls back to any known owned room that
                        // still has slots; otherwise the location stays null.
                        if(DifEasy) {
                            ev.location = Rooms
                            .Values
                            .Where(p => p.owner != null && p.known && p.slots>0)
                            .ToList()
                            .RndSafe();
                        }
                    }


                    Debug.Log(ev.name + " > " + ev.location?.name);

                
                }





            }




            client.title = "client";
            victim.title = "victim";
            client.Known = true;
            victim.Known = true;

            // The client starts in the player's office with a known home. Every room marked known,
            // plus the start room, is then revealed.
            client.home.Reveal();
            client.Travel(Here);
            client.public_role.Add("client");

            Debug.Log("MURDER WEAPON " + EvidenceFactory.MurderWeapon.location?.name);

            foreach(Room room in Rooms.Values.Where(rr => rr.known)) {
                room.Reveal();
            }
            Here.Reveal();








            // The victim's home can be opened with a key.
            victim.home.haskey = true;

            foreach(Actor actor in Actors) {

                if(actor.hideout != null)
                    actor.hideout.Reveal();
            }


            // The victim is investigated officially only when the client already has a fact or the
            // victim has none.
            World.Investigate(client, "official,rumor");
            
            if(client.lastfact != null || victim.lastfact == null)
                World.Investigate(victim, "official");


            // The case summary is rendered once here and kept in TheStory.
            TheStory = EvidenceFactory.TheStory.Render(new Grammar() { reset_all = true });


        }



        public static string Interview(Actor who) {

            string r = null;

            // Only the first interview gives a statement, limited to facts whose subject is this
            // actor. statgiven is set either way, so later calls skip it.
            if(!who.statgiven)
                r = who.ReactStatement(null, true, v => v.IsSubject(who.ToUniqueName()));
            who.statgiven = true;


            // After that, an interview introduces at most one unknown actor: one related to who in
            // either direction, or any unknown actor under DifEasy. That actor becomes known.
            if(r == null) {
                foreach(Actor actor in Actors) {

                    if(!actor.Known) {
                        if(DifEasy || actor.Related(who) || who.Related(actor)) {
                            r = actor.name + " is also involved with this affair. ";
                            actor.Known = true;
                            break;
                        }
                    }
                }
            }

            if(r == null)
                return null;


            // Every period in a question is replaced, so "Did X go there." becomes "Did X go
            // there?".
            if(r.StartsWith("Did"))
                r = r.Replace(".", "?");

            return r;
        }



        /// <summary>
        /// Tiers are tried in order, and each later tier runs only when the earlier ones are empty.
        /// The tiers are: known living actors not yet interviewed; then actors with a fact,
        /// priority and a known non-empty place; then any actor with a fact and priority; then
        /// actors with no fact but priority and a known place. The hint shown names the tier that
        /// produced the list, and the last tier shows none.
        /// </summary>
        public static List<Actor> Suspects() {


            List<Actor> suspects = new List<Actor>();


            foreach(Actor act in Actors) {
                if(act.Known && !act.dead && !act.statgiven)
                    suspects.SetAdd(act);
            }

            if(suspects.Count == 0) {
                foreach(Actor act in Actors) {
                    if(act.Known && act.lastfact != null && act.priority > 0) {
                        foreach(Room room in act.places) {
                            if(room.known && !room.nothing) {
                                suspects.SetAdd(act);
                                break;
                            }
                        }

                    }
            }
            } else {
                Hints.Display("interview");
                return suspects;
            }

            if(suspects.Count == 0) {
                foreach(Actor act in Actors) {
                    if(act.Known && act.lastfact != null && act.priority > 0)
                        suspects.SetAdd(act);
                }
            } else {
                Hints.Display("investigate1");
                return suspects;
            }


            if(suspects.Count == 0) {
                foreach(Actor act in Actors) {
                    if(act.Known && act.lastfact == null && act.priority > 0) {
                        foreach(Room room in act.places) {
                            if(room.known && !room.nothing) {
                                suspects.SetAdd(act);
                                break;
                            }
                        }

                    }
                }
            } else {
                Hints.Display("investigate2");
                return suspects;
            }



            return suspects;

        }



        public static bool VerifySample(Evidence.Trace trace, INode a) {

            Actor who = a as Actor;

            // The actor's last fact is saved before the check. The reaction below fires only when
            // the match left lastfact unchanged, so a check that already produced a new fact is
            // not recorded twice.
            Sentence st = who == null ? null : who.lastfact;
            
            bool match = Evidence.VerifySample(trace, a);

            if(who != null) {
                if(match && who.lastfact == st) {

                    // A match makes the actor react to "<tag> found on <item>", and the actor
                    // grows more nervous when the item has topics.
                    who.Activate(new Sentence(trace.tag + " found on " + trace.parent.name));

                    if(trace.parent.topics.Count >0)
                        who.nervous++;

                }
            }

            return match;
        }


        /// <summary>
        /// Returns rooms worth visiting, plus a priority total in pr. Each known, unsearched place
        /// of a known actor with priority adds twice that priority, and this first pass is not
        /// limited to area. Each unowned room in area that is not Here, with buy left and an auto
        /// value, adds 1. Known evidence placed in area whose owner's hideout is still unknown adds
        /// 3. For example, one priority-1 actor with two unsearched places gives 4.
        /// </summary>
        public static List<Room> Interest(Room area, bool taxi, out int pr) {

            pr = 0;

            List<Room> rooms = new List<Room>();

            foreach(Actor act in Actors) {
                if(act.Known && act.priority > 0) {
                    foreach(Room room in act.places) {
                        if(room.known && room.searched == 0) {
                            pr += act.priority * 2;
                            rooms.SetAdd(room);
                        }
                    }
                }
            }


            foreach(Room rr in Rooms.Values) {
                if(rr.owner == null && rr.buy > 0 && !string.IsNullOrEmpty(rr.auto) && rr != Here && rr.area == area) {
                    pr += 1;
                    rooms.SetAdd(rr);
                }
            }

            foreach(Evidence evv in Evidence.AllEvidence) {
                if(evv.Known && evv.place != null && evv.place.area == area) {
                    Actor aa = evv.owner as Actor;
                    if(aa.hideout != null && !aa.hideout.known) {
                        pr += 3;
                        rooms.SetAdd(evv.place);
                    }
                }
            }

            return rooms;
        }



    }
}
