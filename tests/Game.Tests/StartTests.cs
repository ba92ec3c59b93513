using Xunit;

[Collection("game")]
public class StartTests
{
    readonly GameFixture game;

    public StartTests(GameFixture game) { this.game = game; }

    [Fact]
    public void NewCaseOpensOnTheOffice()
    {
        Main.GlobalReset();
        Assert.Equal("Terry Winter's office", Main.main.loctitle.text);
        Assert.Equal("1/10\n$1000", Main.main.status.text.Replace(System.Environment.NewLine, "\n"));
        Assert.Contains(Game.Adventure.client.name, game.Texts);
        Assert.Contains(Game.Adventure.victim.name, game.Texts);
        Assert.Contains("Murder Scene", game.Texts);
    }
}
