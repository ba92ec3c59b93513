/*
 * Exercises the relation store through Prolog. It covers relations derived from others, such as
 * knows from friend and contains from in, details read as "is" relations, and paths that the exit
 * connector builds over opening relations. It also checks Sequencer's ids for permutations and
 * CaseGrid's slot search. Each test relates fresh objects, so facts that earlier tests left in the
 * shared store cannot match.
 */
using System.Collections.Generic;
using Adventure;
using Drama;
using Xunit;

// Relation reasoning over Global.Meta, paths over relations, Sequencer and the case grid.
[Collection("game")]
public class EngineRealityTests
{
    public EngineRealityTests(GameFixture game) { }

    [Fact]
    public void AFriendIsKnownOneWay()
    {
        object a = new object(), b = new object();
        // friend gives knows only from a to b, and removing the friend fact removes the derived
        // knows as well.
        Prolog.Relate(a, b, "friend");

        Assert.True(Prolog.Related(a, b, "knows").True);
        Assert.False(Prolog.Related(b, a, "knows").True);

        Prolog.Unrelate(a, b, "friend");
        Assert.False(Prolog.Related(a, b, "knows").True);
    }

    [Fact]
    public void WhatIsInABoxIsContainedAndFound()
    {
        object key = new object(), box = new object();
        // in is read backwards as contains, so SolveB from the box finds the key as its only
        // result.
        Prolog.Relate(key, box, "in");

        Assert.True(Prolog.Related(box, key, "contains").True);
        Assert.False(Prolog.Related(key, box, "contains").True);
        var found = Prolog.SolveB(box, "contains");
        Assert.Equal(1, found.Count);
        Assert.Same(key, found.First.B);
    }

    [Fact]
    public void AThingIsWhatItsDetailsSay()
    {
        var thing = (Element)TypeElement.Types["thing"].NewInstance();
        // A detail value such as tall, and a bool detail such as dead once it is set, both answer
        // the "is" relation.
        thing.SetDetail("height", "tall");

        Assert.True(Prolog.Related(thing, "tall", "is").True);
        Assert.False(Prolog.Related(thing, "short", "is").True);
        Assert.False(Prolog.Related(thing, "dead", "is").True);
        thing.SetDetailBool("dead");
        Assert.True(Prolog.Related(thing, "dead", "is").True);
    }

    [Fact]
    public void OpeningsMakeAPathBetweenRooms()
    {
        object r1 = new object(), r2 = new object(), r3 = new object();
        var opening = TypeElement.Types["opening"];
        Prolog.Relate(r1, r2, opening.NewInstance());
        Prolog.Relate(r2, r3, opening.NewInstance());

        // The path is read backwards through from. Each opening costs one, so two hops cost 2 and
        // the chain ends at r1, whose from is null.
        var end = Global.RuleConnector("exit").Path(r1, r3);

        Assert.Same(r3, end.loc);
        Assert.Equal(2, end.cost);
        Assert.Same(r2, end.from.loc);
        Assert.Same(r1, end.from.from.loc);
        Assert.Null(end.from.from.from);
    }

    [Fact]
    public void OtherRelationsMakeNoPath()
    {
        object r1 = new object(), r2 = new object(), r3 = new object();
        Prolog.Relate(r1, r2, "friend");
        Prolog.Relate(r2, r3, TypeElement.Types["thing"].NewInstance());

        // Neither friend nor a plain thing counts as an opening, so neither pair is joined by a
        // path.
        Assert.Null(Global.RuleConnector("exit").Path(r1, r2));
        Assert.Null(Global.RuleConnector("exit").Path(r2, r3));
    }

    [Fact]
    public void APermutationIsANewSequenceOfTheSameSet()
    {
        var seq = new Sequencer<string>();
        var first = seq.Set(new[] { "gun", "knife" });

        // The same items in the same order give the same id. A reordering gets a new id whose
        // entry's parent is the original, and a set with a different item has no parent.
        Assert.Equal(first, seq.Set(new List<string> { "gun", "knife" }));
        var swapped = seq.Set(new[] { "knife", "gun" });
        Assert.NotEqual(first, swapped);
        Assert.Same(seq.Get(first), seq.Get(swapped).parent);
        Assert.Null(seq.Get(seq.Set(new[] { "gun", "rope" })).parent);
    }

    [Fact]
    public void FindSlotGivesTheFirstFreeSlotThatFits()
    {
        var grid = new CaseGrid();
        // On a 4 by 3 grid with (0,0) and (2,0) taken, the first free 1x1 slot is (1,0). A 2x1
        // slot does not fit anywhere in row 0, so it goes to (0,1). Once the whole grid is filled,
        // FindSlot returns 0.
        grid.InitGrid(4, 3);
        grid.AddVisualGrid(new Visual(), 0, 0);
        grid.AddVisualGrid(new Visual(), 2, 0);
        int x = -1, y = -1;

        Assert.Equal(1, grid.FindSlot(null, ref x, ref y));
        Assert.Equal((1, 0), (x, y));
        Assert.Equal(1, grid.FindSlot(null, ref x, ref y, 2, 1));
        Assert.Equal((0, 1), (x, y));

        grid.AddVisualGrid(new Visual(), 0, 0, 4, 3);
        Assert.Equal(0, grid.FindSlot(null, ref x, ref y));
    }
}
