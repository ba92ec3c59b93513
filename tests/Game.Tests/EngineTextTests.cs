/*
 * Tests how Sentence and Paragraph render through Grammar: joining by subject, breaks, pronouns
 * for people already named, patterns whose bracketed kinds pick people from a cast, and flags
 * carried in patterns. The last test runs Pattern over a small local server of names, printing its
 * selections and matching text back into fields. john and mary share the kind "zz pair", and each
 * has one of "zz seer" and "zz seen", so a pattern can pick one of them or both.
 */
using System.Collections.Generic;
using System.Linq;
using Drama;
using Xunit;

// Sentences and paragraphs told through Grammar, the pattern marks and flags, and Pattern over a caller's server.
[Collection("game")]
public class EngineTextTests
{
    public EngineTextTests(GameFixture game) { }

    /// <summary>
    /// Makes a person whose kinds detail holds the comma list that patterns select by.
    /// </summary>
    static Person Cast(char gender, string name, string surname, string kinds)
    {
        var p = new Person(gender, name, surname);
        p.SetDetail("kinds", kinds);
        return p;
    }

    readonly Person john = Cast('m', "John", "Smith", "zz seer,zz pair");
    readonly Person mary = Cast('f', "Mary", "Jones", "zz seen,zz pair");

    /// <summary>
    /// Builds a paragraph from the sentences in the order given.
    /// </summary>
    Paragraph Tell(params Sentence[] sentences)
    {
        var p = new Paragraph();
        foreach (var s in sentences) p.AddSentence(s);
        return p;
    }

    [Fact]
    public void SentencesAboutTheSameSubjectJoin()
    {
        var saw = new Sentence(john).AddString(" saw ").AddField(mary, Role.Acc);
        var left = new Sentence(john).AddString(" left");
        var ran = new Sentence(john).AddString(" ran");

        // All three sentences have John as subject and no breaks, so they are listed as one
        // sentence.
        Assert.Equal("John Smith saw Mary Jones, left and ran.", Tell(saw, left, ran).Render(new Grammar()));
    }

    [Fact]
    public void ABreakOrAnotherSubjectStartsANewSentenceWithAPronoun()
    {
        var saw = new Sentence(john).AddString(" saw ").AddField(mary, Role.Acc);
        var sawThen = new Sentence(john) { break_after = true }.AddString(" saw ").AddField(mary, Role.Acc);
        var left = new Sentence(john).AddString(" left");
        var leftNow = new Sentence(john) { break_before = true }.AddString(" left");
        var cried = new Sentence(mary).AddString(" cried");

        // A break before the second sentence, a break after the first, or a new subject each
        // starts a new sentence. A person already named, John in the first two cases and Mary in
        // the third, is then told as a pronoun.
        Assert.Equal("John Smith saw Mary Jones. He left.", Tell(saw, leftNow).Render(new Grammar()));
        Assert.Equal("John Smith saw Mary Jones. He left.", Tell(sawThen, left).Render(new Grammar()));
        Assert.Equal("John Smith saw Mary Jones. She cried.", Tell(saw, cried).Render(new Grammar()));
    }

    [Fact]
    public void BreakAllBreaksEverySentence()
    {
        var saw = new Sentence(john).AddString(" saw ").AddField(mary, Role.Acc);
        var left = new Sentence(john).AddString(" left");

        // break_all splits even sentences that share a subject.
        Assert.Equal("John Smith saw Mary Jones. He left.", Tell(saw, left).Render(new Grammar { break_all = true }));
    }

    [Fact]
    public void APatternIsToldOverTheRolesOfItsKinds()
    {
        var cast = new List<Role> { john, mary };
        // "[zz seer]" picks John and "[^zz seen]" picks Mary. The "left" sentence, given john as
        // its subject, joins the first. "[>zz pair]" picks both people and turns {was} into
        // "were".
        var saw = new Sentence("[zz seer] saw [^zz seen]", cast, null, null, null);
        var left = new Sentence("left", cast, john, null, null);
        var both = new Sentence("[>zz pair] {was} there", cast, null, null, null);

        Assert.Equal("John Smith saw Mary Jones and left.", Tell(saw, left).Render(new Grammar()));
        Assert.Equal("John Smith and Mary Jones were there.", Tell(both).Render(new Grammar()));
        // A kind that no one in the cast has, or an empty pattern, makes a sentence invalid. Empty
        // brackets do not.
        Assert.False(new Sentence("[zz nobody] left", cast, null, null, null).valid);
        Assert.False(new Sentence("", cast, null, null, null).valid);
        Assert.True(new Sentence("[zz seer] saw []", cast, null, null, null).valid);
    }

    [Fact]
    public void AListAfterAnotherSubjectTakesThePlural()
    {
        var bob = Cast('m', "Bob", "Brown", "zz seen");
        var cast = new List<Role> { john, mary, bob };
        var left = new Sentence("[zz seer] left", cast, null, null, null);
        var there = new Sentence("[>zz seen] {was} there", cast, null, null, null);

        // Mary and Bob follow a different subject, so they start a new sentence and take the
        // plural "were".
        Assert.Equal("John Smith left. Mary Jones and Bob Brown were there.", Tell(left, there).Render(new Grammar()));
    }

    [Fact]
    public void AFlagMarksTheSentenceAndTheNextRole()
    {
        var cast = new List<Role> { john, mary };
        var s = new Sentence("[/$rumor][zz seer] paid [/$debt][^zz seen][/$cash]", cast, null, null, null);

        // rumor marks John and debt marks Mary, the role that follows each flag. cash has no role
        // after it, yet Collect with its default second argument still returns John. The flag
        // marks add no text.
        Assert.Equal(new Role[] { mary }, s.Collect("debt", false));
        Assert.Equal(new Role[] { john }, s.Collect("rumor", false));
        Assert.Equal(new Role[] { john }, s.Collect("cash"));
        Assert.True(s.IsAllFlags("rumor,debt,cash"));
        Assert.Equal("John Smith paid Mary Jones", s.ToString());

        // Clearing debt removes it from the roles and from the sentence's flags.
        s.ClearFlag("debt");
        Assert.Empty(s.Collect("debt", false));
        Assert.False(s.IsAnyFlags("debt"));
    }

    [Fact]
    public void UnwrapTakesOffTheMarks()
    {
        // All three marks are stripped and reported as set. A pattern without marks comes back
        // unchanged, with all three flags false.
        Assert.Equal("[killer] ran", Paragraph.Unwrap("~<[killer] ran>", out var before, out var after, out var notAbout));
        Assert.True(before && after && notAbout);

        Assert.Equal("[killer] ran", Paragraph.Unwrap("[killer] ran", out before, out after, out notAbout));
        Assert.False(before || after || notAbout);
    }

    [Fact]
    public void FlagsAreSplitUntrimmedAndTested()
    {
        // The parts stay untrimmed. An empty list of flags to test gives false for Any and true
        // for All.
        Assert.Equal(new[] { "a ", "A " }, Paragraph.MakeFlags("a ,A ", ','));
        Assert.Empty(Paragraph.MakeFlags(null));
        Assert.Empty(Paragraph.MakeFlags(""));

        var l = new List<string> { "official", "rumor" };
        Assert.True(Paragraph.TestFlagsAny(l, new List<string> { "bribe", "rumor" }));
        Assert.False(Paragraph.TestFlagsAll(l, new List<string> { "bribe", "rumor" }));
        Assert.True(Paragraph.TestFlagsAll(l, "rumor;official", ';'));
        Assert.False(Paragraph.TestFlagsAny(l, "bribe"));
        // Split on commas, "have no" is one whole flag, so it matches, while "has" matches
        // nothing.
        Assert.True(Paragraph.TestFlagsAny("are,have,have no", "have no", ','));
        Assert.False(Paragraph.TestFlagsAny("are,have,have no", "has", ','));
        Assert.False(Paragraph.TestFlagsAny(l, ""));
        Assert.True(Paragraph.TestFlagsAll(l, ""));
    }

    /// <summary>
    /// The condition is the script itself, and a selection is the names that start with it, limited
    /// to the one equal to tst when tst is given.
    /// </summary>
    class Names : IServer<string, string>
    {
        readonly string[] names = { "mark", "mike", "wendy" };
        public string Condition(string script) => script;
        public IEnumerable<string> Select(string cnd, string tst = null)
            => names.Where(n => n.StartsWith(cnd) && (tst == null || n == tst)).ToArray();
    }

    [Fact]
    public void APatternPrintsItsSelectionAndMatchesATextBack()
    {
        var server = new Names();
        // [m] selects mark and mike, and [w] selects wendy, and Print joins each selection with
        // commas. Match returns the matching name for each field. It gives null when a name falls
        // outside its field's selection, when the fixed text differs, or when text is left over
        // after the pattern.
        var pattern = new Pattern<string, string>(server, "I saw [m] with [w].", true);

        Assert.Equal("I saw mark,mike with wendy.", pattern.Print(server));
        var fields = pattern.Match("I saw mike with wendy.");
        Assert.Equal(new[] { "mike" }, fields[0]);
        Assert.Equal(new[] { "wendy" }, fields[1]);
        Assert.Null(pattern.Match("I saw wendy with wendy."));
        Assert.Null(pattern.Match("You saw mike with wendy."));
        Assert.Null(pattern.Match("I saw mike with wendy. Then"));
        // A pattern that ends in a field still matches up to the end of the text.
        Assert.Equal(new[] { "wendy" }, new Pattern<string, string>(server, "I saw [w]", true).Match("I saw wendy")[0]);
    }
}
