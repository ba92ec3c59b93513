/*
 * Checks, with the shared game fixture, that the story parser builds kinds with several parents
 * and with spaces in their names, stores quoted details and honours abstract kinds. It also checks
 * that the game's own story files and its generated case hold together. Tests that parse their own
 * text prefix each name with "zz", so their kinds sit in the shared type table apart from the
 * game's. Kinds made here stay in that table for the tests that follow.
 */
using System.Collections.Generic;
using System.Linq;
using Drama;
using Xunit;

// The story language, the kinds it makes, story generation, element selection and the lexicon.
[Collection("game")]
public class EngineLanguageTests
{
    /// <summary>
    /// The fixture is taken only so that xUnit sets up the game before these tests run; it is not
    /// used.
    /// </summary>
    public EngineLanguageTests(GameFixture game) { }

    /// <summary>
    /// Parses the text and compiles it into the global lexicon, after which the new kinds can be
    /// read from TypeElement.Types.
    /// </summary>
    static void Parse(string text)
    {
        var p = new Parser();
        p.Parse(text);
        p.Compile(Global.Lexicon);
    }

    [Fact]
    public void KindsWithTwoKindsAndWithSpacesAreMade()
    {
        Parse("A zz lang pair is a zz lang left and a zz lang right. A zz lang red box is a zz lang left.");

        var pair = TypeElement.Types["zz lang pair"];
        Assert.True(pair.IsKind("zz lang left"));
        Assert.True(pair.IsKind("zz lang right"));
        Assert.True(TypeElement.Types["zz lang red box"].IsKind("zz lang left"));
        Assert.False(TypeElement.Types["zz lang red box"].IsKind("zz lang right"));
    }

    [Fact]
    public void QuotedValuesAreAddedToDetailsAndDottedNamesStayWhole()
    {
        // The comment in parentheses is skipped even though it holds a dot. Two quoted values for
        // one detail are joined with a comma. A dotted name such as affair.lover stays one key, so
        // "affair" alone gives null.
        Parse("A zz lang plot is a zz lang story. (a comment. with a dot)"
            + "\"first one\" is zz lang plot's intro. \"second one\" is zz lang plot's intro."
            + "\"killer|victim\" is zz lang plot's \"affair.lover\".");

        var plot = TypeElement.Types["zz lang plot"];
        Assert.Equal("first one,second one", plot.Detail("intro"));
        Assert.Equal("killer|victim", plot.Detail("affair.lover"));
        Assert.Null(plot.Detail("affair"));
    }

    [Fact]
    public void AnAbstractKindIsNeverDrawnItself()
    {
        Parse("A zz lang cat is a zz lang beast. A zz lang dog is a zz lang beast. A zz lang beast is abstract.");

        Assert.True(TypeElement.Types["zz lang beast"].DetailBool("abstract"));
        Assert.False(TypeElement.Types["zz lang cat"].DetailBool("abstract"));
        var drawn = new HashSet<string>();
        // Thirty seeds each draw an instance of the abstract kind. Only the two concrete kinds may
        // come out, and over these seeds both are expected.
        for (int n = 0; n < 30; n++)
        {
            Engine.Rand.Seed(n);
            drawn.Add(TypeElement.NewInstance("zz lang beast").type);
        }
        Assert.Equal(new[] { "zz lang cat", "zz lang dog" }, drawn.OrderBy(t => t));
    }

    [Fact]
    public void TheGamesStoryFilesAreParsed()
    {
        var types = TypeElement.Types;
        Assert.True(types["murder"].IsKind("episode"));
        Assert.True(types["episode"].DetailBool("abstract"));
        Assert.True(types["false victim"].IsKind("story"));
        Assert.True(types["red herring"].IsKind("dirty") && types["red herring"].IsKind("support"));
        Assert.True(types["cold case"].IsKind("dead"));
        // The murder kind's affair matrix must have entries.
        Assert.NotEmpty(types["murder"].Matrix("affair"));
    }

    [Fact]
    public void TheCaseHasABackstoryAndItsPeople()
    {
        var story = Game.World.Story;
        Assert.True(story.max_depth >= 1);
        var backstories = TypeElement.Types["murder"].Detail("backstory").Split('|');
        // The generated story's past must be one of murder's backstory options, which are split on
        // '|'.
        Assert.Contains(story.past.type, backstories);
        foreach (var role in new[] { "client", "victim", "killer" })
            Assert.NotNull(story.Feature(role));
        // people of the backstory carry into the case
        Assert.Contains(story.features, f => f.past != null && story.past.features.Contains(f.past));
        var carried = story.features.First(f => f.past != null);
        // FindDepth gives 1 for a feature's own past and -1 for an unrelated feature.
        Assert.Equal(1, carried.FindDepth(carried.past));
        Assert.Equal(-1, carried.FindDepth(story.features.First(f => f != carried)));
    }

    [Fact]
    public void PropsAreMadeOnceUnlessNewOnesAreAsked()
    {
        var plot = new Adventure.TheatrePlot();
        var murder = TypeElement.Types["murder"];
        plot.CreateProps(murder);
        // The repeated call adds nothing. Each of the two calls that pass false adds one feature,
        // which makes three in all.
        plot.CreateProps(murder);
        Assert.Single(plot.features);

        plot.CreateProps(murder, null, false);
        var props = new Element();
        props.SetDetail("props.location", "location");
        plot.CreateProps(props, false);
        Assert.Equal(3, plot.features.Count);
    }

    [Fact]
    public void CollectSelectsByOrUnionAndNot()
    {
        var all = new List<Element>();
        foreach (var k in new[] { "zz a", "zz b", "zz a,zz b", "zz c" })
        {
            var e = new Element();
            e.SetDetail("kinds", k);
            e.name = (all.Count + 1).ToString();
            all.Add(e);
        }
        // Pick returns the names of the selected elements in order, for example "123".
        string Pick(string script) => string.Concat(Element.Collect(script, all).Select(e => e.name).OrderBy(n => n));

        // '|' and ',' both give the union, '+' the intersection and '!' the complement. Only
        // element 3 has both kinds, so "zz a+zz b" gives "3". An empty script selects all four
        // elements, and an unknown kind selects none.
        Assert.Equal("123", Pick("zz a|zz b"));
        Assert.Equal("123", Pick("zz a,zz b"));
        Assert.Equal("3", Pick("zz a+zz b"));
        Assert.Equal("1", Pick("zz a+!zz b"));
        Assert.Equal("24", Pick("!zz a"));
        Assert.Equal("1234", Pick(""));
        Assert.Equal("", Pick("zz d"));
    }

    [Fact]
    public void TheLexiconKnowsTheFormsOfBe()
    {
        // Meta maps the word "is" to the kind be and reports its form, singular, through func.
        var be = Global.Lexicon.Meta("is", out var func);
        Assert.Same(TypeElement.Types["be"], be);
        Assert.Equal("singular", func);
        Assert.Equal("are", Global.Lexicon.Word(be, "plural"));
        Assert.Equal("be", Global.Lexicon.Word(be));
    }
}
