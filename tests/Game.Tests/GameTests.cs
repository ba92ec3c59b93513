/*
 * Plays the game through the shared GameFixture by pressing buttons by their text and then reading
 * back the console, location title, status line and game state. The game keeps its state in
 * statics, so it carries over from test to test. Some tests start with Main.GlobalReset to get the
 * office on day one. Others call Bonus to open a person's screen, or set fields such as
 * Player.cash, Case.PickLocks or Rand's seed before they click. Case is an alias for
 * Game.Adventure.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Drama;
using Engine;
using Game;
using Xunit;
using Case = Game.Adventure;

// The jobs of the game, played as the player plays them: clicks on the buttons of the screen, in the order written.
[Collection("game")]
[TestCaseOrderer("DeclarationOrderer", "Game.Tests")]
public class GameTests
{
    /// <summary>
    /// The one GameFixture of the "game" collection, so every test here drives the same Scene.
    /// </summary>
    readonly GameFixture game;

    public GameTests(GameFixture game) { this.game = game; }

    // the screen of one person: investigate, samples, follow, arrest, their places
    void Bonus(Actor who)
    {
        who.Known = true;
        // Ten actions to spend on this screen; InvestigatingAPersonReportsWhatWasFound shows one
        // click taking it from 10 to 9.
        Case.Bonus = 10;
        Case.bonusstate.who = who;
        // Makes bonusstate the current state, so the next game.Click presses that person's
        // buttons.
        Case.bonusstate.Select();
    }

    [Fact]
    public void NewCaseOpensOnTheOffice()
    {
        // After the reset the office is shown on day 1 of 10 with $1000, as the status check below
        // expects.
        Main.GlobalReset();
        Assert.Equal("Terry Winter's office", Main.main.loctitle.text);
        // The status may use the platform's newline, so it is normalised to "\n" before comparing.
        Assert.Equal("1/10\n$1000", Main.main.status.text.Replace(System.Environment.NewLine, "\n"));
        Assert.Contains(Case.client.name, game.Texts);
        Assert.Contains(Case.victim.name, game.Texts);
        Assert.Contains("Murder Scene", game.Texts);
        // the client came to the office: the phone does not offer to call them
        Assert.Same(Case.MyOffice, Case.client.at);
        // Scene.Click takes the key letter; "p" is the Phone, as the key line in
        // PlayerStartsTheGameAtATutorialLevel shows.
        game.Scene.Click("p");
        Assert.Contains("Police", game.Texts);
        Assert.DoesNotContain(Case.client.name, game.Texts);
    }

    [Fact]
    public void EverybodyHasPlacesInTheCity()
    {
        foreach (var a in Case.Actors)
        {
            // Each actor's first place is their home, they own all their places, and at least two
            // are known. The living are at one of their places, except the client, who waits in
            // the office.
            Assert.Same(a.places[0], a.home);
            Assert.All(a.places, p => Assert.Same(a, p.owner));
            Assert.True(a.places.Count(p => p.known) >= 2);
            Assert.True(a.dead || a.places.Contains(a.at) || a == Case.client);
        }
        // a known place makes its street known, and only known streets are offered by the taxi
        var place = new Room("Zz Back Room") { outside = new Room("Zz Alley") };
        place.Reveal();
        Assert.True(place.outside.known);
        // Making a second room with a name already in use puts the new room in that name's entry
        // of Case.Rooms.
        var again = new Room("Zz Alley");
        Assert.Same(again, Case.Rooms["Zz Alley"]);
    }

    [Fact]
    public void InterviewGivesAStatement()
    {
        Main.GlobalReset();
        // With after = 1 the button just after the client's name is pressed, that is, the index
        // found plus one.
        game.Click(Case.client.name, 1);
        // A statement is printed in quotes.
        Assert.StartsWith("\"", game.Console);
        Assert.True(Case.client.statgiven);
        // and somebody else comes into the case: the office lists them
        Assert.Contains(Case.Actors, a => a != Case.client && a != Case.victim && game.Texts.Contains(a.name));
    }

    // the case goes on from the office: what the living claim (as the interview takes it, not against themselves)
    // names somebody besides them, the client and the victim
    [Fact]
    public void EveryClaimNamesSomebodyNew()
    {
        var cast = World.Story.features;
        var old = new[] { Case.client.name, Case.victim.name };
        // Only living features speak; one whose kinds include "dead" is skipped.
        foreach (var who in cast.Where(r => !r.kinds.Contains("dead")))
            foreach (var claim in Adventure.Stage.CollectBits(who, "claim"))
                for (int n = 0; n < 20; n++)
                {
                    var told = new Sentence(claim, cast, who);
                    // Invalid sentences are skipped, and so are those whose "leverage" includes
                    // the speaker. Names are compared through ToUniqueName.
                    if (told.valid && !told.Collect("leverage").Contains(who))
                        Assert.Contains(told.About(), r => r != who && !old.Contains(r.ToUniqueName()));
                }
    }

    [Fact]
    public void NotepadShowsPeopleTheirFactsAndEvidence()
    {
        Main.GlobalReset();
        // "<<" opens the notepad and hides the location view.
        game.Click("<<");
        Assert.False(Main.main.locview.activeSelf);
        Assert.Contains(Case.victim.name, game.Texts);
        Assert.Contains("Murder Scene", game.Texts);
        game.Click(Case.victim.name);
        // Fact lines end with a period; the victim's own description line is excluded.
        Assert.Contains(game.Texts, t => t.EndsWith(".") && !t.StartsWith("The victim"));
    }

    [Fact]
    public void SamplesMatchTracesOnEvidence()
    {
        // The first fingerprint trace at the murder scene. The Actor it comes from is the owner,
        // and its button reads "fingerprint " plus that owner's fingerprint.
        var trace = EvidenceFactory.MurderScene.traces.First(t => t.tag == "fingerprint");
        var owner = (Actor)trace.from;
        var picture = "fingerprint " + owner.fingerprint;
        Main.GlobalReset();
        game.Click("Murder Scene");
        Assert.Contains(game.Texts, t => t.StartsWith("This file contains"));
        game.Click(picture);
        // With no samples collected yet, clicking the picture only prints a message.
        Assert.Equal("I haven't collected any samples yet to compare it to.\n", game.Console);

        // A second living person, whose sample must fail the comparison.
        var other = Case.Actors.First(a => a != owner && !a.dead);
        foreach (var who in new[] { owner, other })
        {
            // Each person's screen gives a Samples button. It sets allsamples and lists their
            // fingerprint.
            Bonus(who);
            game.Click("Samples");
            Assert.StartsWith("Collected " + who.name + "'s samples: ", game.Console);
            Assert.True(who.allsamples);
            Assert.Contains("fingerprint " + who.fingerprint, game.Texts);
        }

        // Back to the murder scene's evidence file: set Focus, then Select.
        Case.evidencestate.Focus = EvidenceFactory.MurderScene;
        Case.evidencestate.Select();
        // Clicking the picture, then a name, compares the trace with that person's sample.
        game.Click(picture);
        game.Click(other.name);
        Assert.Equal("Not a match...\n", game.Console);
        game.Click(picture);
        game.Click(owner.name);
        Assert.Equal("Match!\n", game.Console);
        Assert.True(trace.identified);
        Assert.Contains(owner.name, game.Texts);
    }

    [Fact]
    public void ALetterProvesTheFactItComesFrom()
    {
        // The letter clue adds new evidence at the end of AllEvidence, tied to the fact it was
        // built from.
        var fact = World.CaseFile[0];
        CluesFactory.Clues["letter"](fact, Case.client);
        Assert.Same(fact, Evidence.AllEvidence.Last().clue);
    }

    [Fact]
    public void InvestigatingAPersonReportsWhatWasFound()
    {
        Bonus(Case.client);
        // One Investigate click uses one action (10 to 9) and adds one to invchecks.
        var checks = Case.client.invchecks;
        game.Click("Investigate");
        Assert.Equal(9, Case.Bonus);
        Assert.Equal(checks + 1, Case.client.invchecks);
        Assert.Matches("^(I heard|I found|found|had to|my contacts|the word|Collected|.+ is also involved|Didn't find anything)", game.Console);
        Assert.DoesNotContain(game.Texts, t => t.StartsWith("Investigate"));
    }

    [Fact]
    public void InvestigationRevealsEachUnknownFactOnce()
    {
        // Each call returns a line while a fact about the person is still unknown. The loop stops
        // at null or after 50 calls, and one more call must then return null.
        var who = Case.Actors.First(a => a.Known && !a.dead);
        string line;
        for (int n = 0; n < 50 && (line = World.Investigate(who, "official")) != null; n++)
        {
            Assert.StartsWith("I found out that ", line);
            // Each success adds a known fact about this person to the end of CaseFile.
            Assert.True(World.CaseFile.Last().Known);
            Assert.True(World.CaseFile.Last().IsAbout(o => o.ToUniqueName() == who.name));
        }
        Assert.Null(World.Investigate(who, "official"));
    }

    [Fact]
    public void FollowingASuspectReports()
    {
        var killer = (Actor)EvidenceFactory.Murderer;
        Bonus(killer);
        game.Click("Follow");
        // The console must equal one of the two outcomes.
        Assert.Contains(game.Console, new[] { "Nothing special to report.\n", "The subject behaves suspiciously.\n" });
        // Following counts one check and does not clear the killer.
        Assert.Equal(1, killer.checks);
        Assert.False(killer.cleared);
    }

    [Fact]
    public void BreakingInByBribeFindsTheEvidenceThere()
    {
        // Unknown, visible evidence lying in a known, unsearched place that has an owner.
        var ev = Evidence.AllEvidence.First(e => !e.Known && !e.invisible && e.location?.owner != null && e.location.known && e.location.searched == 0);
        var place = ev.location;
        // Like the other tests that click a place or Arrest, this activates the owner with the
        // first case fact before showing their screen.
        place.owner.Activate(World.CaseFile[0]);
        Bonus(place.owner);
        game.Click(place.name);
        Assert.Same(Case.breakinstate, Main.main.gamestate);
        var cash = Player.cash;
        // The bribe button names the street's landlord, and paying it costs the street's bribe.
        game.Click("Bribe " + place.outside.landlord);
        Assert.Equal(cash - place.outside.bribe, Player.cash);
        // The bribe takes the player inside, which reveals the evidence and lists it with every
        // word capitalised.
        Assert.Same(place, Case.Here);
        Assert.True(ev.Known);
        Assert.Contains(ev.name.CapitalizeAll(), game.Texts);

        // Leaving uses one action and returns to the street and the person's screen.
        game.Click("The air is clear...");
        Assert.Equal(9, Case.Bonus);
        Assert.Same(place.outside, Case.Here);
        Assert.Same(Case.bonusstate, Main.main.gamestate);
    }

    [Fact]
    public void BreakingInNeedsCashLockpicksOrLuck()
    {
        // Two known places are needed, each unsearched along with its street, so the window
        // attempt below starts fresh.
        var owner = Case.Actors.First(a => !a.dead && a.places.Count(p => p.known && p.searched == 0 && p.outside.searched == 0) >= 2);
        var places = owner.places.Where(p => p.known && p.searched == 0 && p.outside.searched == 0).ToList();
        owner.Activate(World.CaseFile[0]);
        Bonus(owner);
        game.Click(places[0].name);
        // With no cash the bribe is refused.
        Player.cash = 0;
        game.Click("Bribe");
        Assert.Equal("I haven't got that much cash...\n", game.Console);
        Player.cash = 1000;
        // With no lockpicks the door stays locked. One pick is used up, unlocks it, and leads to
        // the search screen.
        Case.PickLocks = 0;
        game.Click("Use a lockpick");
        Assert.Equal("Haven't got any more picklocks left...\n", game.Console);
        Assert.True(places[0].locked);
        Case.PickLocks = 1;
        game.Click("Use a lockpick");
        Assert.Equal(0, Case.PickLocks);
        Assert.False(places[0].locked);
        Assert.Same(Case.searchstate, Main.main.gamestate);

        Bonus(owner);
        places[1].outside.window = 1;
        game.Click(places[1].name);
        // Seeding fixes the roll, so the window attempt ends in a near catch. That marks the place
        // searched once, and a return the same day is refused.
        Rand.Seed(1);
        game.Click("Risk the window");
        Assert.StartsWith("I tried to sneak in but I almost got caught", game.Console);
        Assert.Equal(1, places[1].searched);
        game.Click(places[1].name);
        Assert.Equal("I better not show my face there today, wait for the heat to cool down...\n", game.Console);
    }

    [Fact]
    public void PhoneCallsThePoliceAndPeople()
    {
        Main.GlobalReset();
        game.Scene.Click("p");
        game.Click("Police");
        // Either the police have nothing to sell or they say so. Their button stays exactly while
        // buy is above zero.
        Assert.True(Case.police.buy == 0 || game.Console == "Sorry, got nothing for ya...\n");
        Assert.Equal(Case.police.buy > 0, game.Texts.Contains("Police"));

        // A living person with no statement yet, away from here. Once made Known, the phone lists
        // them, and calling takes their statement.
        var who = Case.Actors.First(a => !a.dead && !a.statgiven && a.at != Case.Here);
        who.Known = true;
        Case.phonestate.Select();
        game.Click(who.name);
        Assert.True(who.statgiven);
    }

    [Fact]
    public void TaxiRidesToKnownStreets()
    {
        Main.GlobalReset();
        game.Scene.Click("t");
        // The taxi lists the known streets except the current one, in Case.Rooms order.
        var streets = Case.Rooms.Values.Where(r => r.street && r.known && r != Case.Here).Select(r => r.name);
        Assert.Equal(streets, game.Texts);
        var to = game.Texts[0];
        game.Click(to);
        Assert.Equal(to, Case.Here.name);
        Assert.Equal(to, Main.main.loctitle.text);
        Assert.True(Main.main.gamestate is ChoiceState || Main.main.gamestate is EncounterState);
        // the ride took time: people moved on, and move again later, not at the next step
        Assert.All(Case.Actors, a => Assert.True(a.dead || a.travelnext > 0));
    }

    [Fact]
    public void ThugsMayKnockYouOutIntoTheHospital()
    {
        // At health 1, fistfights are repeated, up to 50 encounters, until the player wakes in the
        // hospital with health 2 or 3.
        Player.health = 1;
        for (int i = 0; i < 50 && Case.Here.name != "City Hospital"; i++)
        {
            Case.encounterstate.Select();
            Assert.Equal("You encounter a bunch of thugs.\n", game.Console);
            game.Click("Fistfight");
        }
        Assert.Equal("The thugs beat you up a little...\nYou are knocked out and wake up in the hospital.", game.Console);
        Assert.InRange(Player.health, 2, 3);
        Assert.Equal("City Hospital", Main.main.loctitle.text);
    }

    [Fact]
    public void JukeBoxPlaysForADollar()
    {
        Main.GlobalReset();
        var cash = Player.cash;
        // The juke box costs one dollar and plays a numbered midi file.
        game.Click("Juke Box");
        Assert.Equal(cash - 1, Player.cash);
        Assert.Matches(@"^Midis/\d+\.mid$", Main.main.MusicPlayer.midiFilePath);
    }

    [Fact]
    public void WhenTheRoundsAreSpentThePoliceStationThenTheNextDay()
    {
        // Bonus and the station's searched count are cleared before the reset. From the station,
        // Next day then adds one to Day, refills Bonus to 10 and returns to the office.
        Case.Bonus = 0;
        Case.police.searched = 0;
        Main.GlobalReset();
        game.Click("Police Station");
        Assert.Same(Case.police, Case.Here);
        var day = Case.Day;
        game.Click("Next day...");
        Assert.Equal(day + 1, Case.Day);
        Assert.Equal(10, Case.Bonus);
        Assert.Same(Case.MyOffice, Case.Here);
        // day + 1 is added before the string join, so day 1 gives "2/10".
        Assert.StartsWith(day + 1 + "/10", Main.main.status.text);
    }

    [Fact]
    public void GameMenuQuitsOrContinues()
    {
        var quit = false;
        // Quitting raises Application.quitting and leaves the menu usable; Continue playing
        // returns to a ChoiceState.
        UnityEngine.Application.quitting += () => quit = true;
        game.Scene.Click("m");
        Assert.Contains(game.Texts, t => t.Contains("The Casebook of Terry Winter"));
        game.Click("Quit the game");
        Assert.True(quit);
        game.Click("Continue playing");
        Assert.IsType<ChoiceState>(Main.main.gamestate);
    }

    [Fact]
    public void PlayerStartsTheGameAtATutorialLevel()
    {
        // Runs UnityPlayer.dll with argument 1 under dotnet from the test output folder, with the
        // keys fed in through standard input.
        var start = new ProcessStartInfo("dotnet", "UnityPlayer.dll 1")
        {
            WorkingDirectory = System.AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var player = Process.Start(start);
        player.StandardInput.Write("m\n1\n");
        var output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        Assert.Contains("== Terry Winter's office ==", output);
        Assert.Contains("I should interview my current witnesses first, before I do anything else.", output);
        Assert.Contains("[n] Notepad  [p] Phone  [t] Taxi  [m] Menu", output);
        // The output ends with the prompt followed by the last key sent.
        Assert.EndsWith("> 1\n", output);

        // another level, then a new game, in the same run
        Hints.Init(2);
        // Init is called twice in the same process before the hint lookups are checked.
        Hints.Init();
        Main.Cls();
        Assert.Null(Hints.Get("interview"));
        Assert.NotNull(Hints.Get("nosamples"));
    }

    // a trace of who on the evidence, matched to their sample
    static void Identify(Evidence e, Actor who)
    {
        // Adds a fingerprint of who and verifies the last trace from them against their sample.
        e.AddFingerprint(who);
        Case.VerifySample(e.traces.Last(t => t.from == who), who);
    }

    [Fact]
    public void ArrestNeedsThreeTracesAndEndsTheCase()
    {
        var killer = (Actor)EvidenceFactory.Murderer;
        var scene = EvidenceFactory.MurderScene;
        var weapon = EvidenceFactory.MurderWeapon;
        // A living, uncleared suspect other than the killer, with no identified trace on known
        // evidence.
        var suspect = Case.Actors.First(a => !a.dead && !a.cleared && a != killer
            && !Evidence.AllEvidence.Any(e => e.Known && e.traces.Any(t => t.identified && t.from == a)));
        suspect.Activate(World.CaseFile[0]);
        Bonus(suspect);
        game.Click("Arrest");
        Assert.EndsWith(" evidence traces found so far, 3 are required for an arrest. Murder Weapon is +2\n", game.Console);

        // the murder weapon found counts two, but only for the first arrest
        Identify(scene, suspect);
        // One identified trace at the scene, plus standing where the weapon lies at +2, makes
        // three. That is enough to arrest, but this is the wrong person.
        Case.Goto(weapon.location);
        Bonus(suspect);
        game.Click("Arrest");
        Assert.Equal("Nope, not our killer, but maybe there's still enough time...\n", game.Console);

        // A third visible piece of evidence, so the killer gets three identified traces. The
        // arrest then reveals every roster node that is not a Topic and adds an outro fact.
        var third = Evidence.AllEvidence.First(e => !e.invisible && e != scene && e != weapon);
        third.Known = true;
        foreach (var e in new[] { scene, weapon, third })
            Identify(e, killer);
        killer.Activate(World.CaseFile[0]);
        Bonus(killer);
        game.Click("Arrest");
        Assert.StartsWith("<b>Murderer Caught!</b>\n" + Case.TheStory, game.Console);
        Assert.All(World.Roster.Nodes.Where(n => !(n is Topic)), n => Assert.True(n.Known));
        Assert.Contains(World.CaseFile, s => s.all_flags.Contains("outro"));
    }
}
