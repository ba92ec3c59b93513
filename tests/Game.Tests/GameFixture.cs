using System.Linq;
using Xunit;

// The game keeps its state in statics: it is started once, through Main as the player starts it, and shared by every test.
public class GameFixture
{
    internal readonly Scene Scene;

    public GameFixture()
    {
        // Seeding before the start draws the same case every run, and the tests' expectations
        // depend on it.
        Engine.Rand.Seed(7);
        Scene = new Scene(0);
        Scene.Start();
    }

    // clicks the first button whose text starts with the given text, or the one after it
    public void Click(string text, int after = 0)
    {
        var texts = Texts;
        // When no text matches, FindIndex gives -1. With after 0 the index stays -1, and the list
        // indexer throws ArgumentOutOfRangeException.
        Scene.Buttons()[System.Array.FindIndex(texts, t => t.StartsWith(text)) + after].onClick.Invoke();
    }

    public string[] Texts => Scene.Buttons().Select(b => b.GetComponent<IconButton>().Text.text).ToArray();

    public string Console => Main.con.text;
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
