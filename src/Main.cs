/*
 * Holds the scene's UI references and fills its static fields in Awake. Start then initializes
 * hints, the world and the adventure, shows the office screen and has the adventure look around.
 * Each screen is a GameState: SetState gives it this Main, lays out buttons from the commands its
 * Begin returns, and shows or hides the HUD and the location view by its flags. The static print
 * helpers write to the console text that Awake stored, so they need Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game;

// The MonoBehaviour that the engine starts: it runs the screens (game states) as buttons, with the console, the location and the HUD.
class Main : MonoBehaviour {
  /// <summary>
  /// The static main and con are null until Awake runs, and GlobalReset and the print helpers
  /// depend on them.
  /// </summary>
  public static Main main;
  public static Text con;
  public static ButtonStyle SAction, SButton, SLink, SMenu, SIcon, SPrint, SFace;

  // the scene
  public int tutorial;
  public Text console, status, loctitle;
  public Image locpic, drunk, health_0, health_1, health_2;
  public Transform rain, buttons, linebreak;
  public GameObject hud, locview;
  // in the order of SAction, SButton, SLink, SMenu, SIcon, SPrint, SFace
  public ButtonStyle[] styles;
  public AudioSource AmbCity, AmbDocks, AmbRailwayStation, AmbWind, AmbRain;
  public float AmbVolume = 1, AmbInterier = 0.3f, AmbVolumeWind = 0.2f, AmbVolumeRain = 0.2f;
  public MIDIPlayer MusicPlayer;

  public GameState gamestate;
  readonly ChoiceState office = new ChoiceState();

  void Awake() {
    main = this;
    con = console;
    // styles needs at least seven entries in this order, or indexing throws.
    SAction = styles[0]; SButton = styles[1]; SLink = styles[2]; SMenu = styles[3];
    SIcon = styles[4]; SPrint = styles[5]; SFace = styles[6];
  }

  void Start() {
    // Hints, the world and the adventure are set up before GlobalReset builds the first screen,
    // and Look runs after it.
    Hints.Init(tutorial);
    World.Init();
    Game.Adventure.InitAdventure();
    GlobalReset();
    Game.Adventure.Look();
  }

  public void SetState(GameState state) {
    state.game = this;
    gamestate = state;
    // The buttons from Begin are laid out first. Then exit decides whether the HUD shows and
    // locview whether the location view shows.
    CreateMenu(state.Begin());
    hud.SetActive(state.exit);
    locview.SetActive(state.locview);
  }

  public void Reset() {
    SetState(office);
  }

  public void CreateMenu(List<Command> cmds) {
    // The old buttons are destroyed first, so each screen replaces the whole list.
    buttons.DestroyChildren();
    foreach (var cmd in cmds) {
      // A command with null text gets no button, and the text "####" places a line break instead
      // of a button.
      if (cmd.text == null) continue;
      if (cmd.text == "####") {
        Instantiate(linebreak, buttons);
        continue;
      }
      // A cost is generated only when none was given.
      if (cmd.cost == null) cmd.GenCost();
      var style = cmd.style ?? SButton;
      // xxl picks the style's big prefab B, otherwise the small S. A command without a style uses
      // SButton.
      var b = Instantiate(cmd.xxl ? style.B : style.S, buttons).GetComponent<IconButton>();
      // Empty text is replaced by the command's Picture.
      b.Text.text = cmd.text.Length > 0 ? cmd.text : Picture(cmd);
      b.Text1.text = cmd.cost ?? string.Empty;
      // Icons are loaded by name from Resources under Icons. The second icon is shown only when
      // there is a cost.
      b.Icon.texture = cmd.icon == null ? null : Resources.Load<Texture>("Icons/" + cmd.icon);
      b.Icon1.enabled = !string.IsNullOrEmpty(cmd.cost);
      b.GetComponent<Button>().onClick.AddListener(cmd.DoClick);
    }
  }

  // what the picture of a button without text shows: a trace or sample by its pattern, else its icon
  static string Picture(Command cmd) {
    // Only a trace left by an Actor is described. Any other data shows the command's icon name, or
    // empty text. For example, a trace tagged "fingerprint" shows "fingerprint " followed by the
    // actor's fingerprint, and an unlisted tag shows just the tag.
    var t = cmd.data as Evidence.Trace;
    var a = t == null ? null : t.from as Actor;
    if (a == null) return cmd.icon ?? string.Empty;
    switch (t.tag) {
      case "fingerprint": return t.tag + " " + a.fingerprint;
      case "footprint": return t.tag + " " + a.footprint;
      case "cigarette butts": return t.tag + " " + a.cigbutt;
      case "button": return t.tag + " " + a.button;
      case "face": return t.tag + " " + a.face;
    }
    return t.tag;
  }

  public Command CreateCommand(string text, object data = null, string cost = null) {
    return new Command { game = this, text = text, data = data, cost = cost };
  }

  public static void Print(string text) {
    // Print appends without a newline, PrintLine appends a newline, and Cls empties the console.
    con.text += text;
  }

  public static void PrintLine(string text) {
    con.text += text + "\n";
  }

  public static void Cls() {
    con.text = string.Empty;
  }

  public static void GlobalReset() {
    main.Reset();
  }

  // the case is over: the message, the solution, and everything laid open
  public static void EndGame(string message) {
    PrintLine(message);
    PrintLine(Game.Adventure.TheStory);
    World.MakeArrest(Game.Adventure.killer);
  }

  // the HUD buttons
  public void OpenNotepad() { Open(Game.Adventure.notepadstate); }
  public void OpenPhone() { Open(Game.Adventure.phonestate); }
  public void OpenTaxi() { Open(Game.Adventure.taxistate); }
  public void OpenMenu() { Open(Game.Adventure.gamemenustate); }

  void Open(GameState state) {
    // The console is cleared before the switch, so each HUD screen starts with empty text.
    Cls();
    SetState(state);
  }
}
