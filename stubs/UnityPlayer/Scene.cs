// Stand-in for the Unity engine's scene of the game: the GameObjects and UI components that Main's fields point at.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

class Scene
{
    public readonly Main main;
    readonly Dictionary<string, Button> hud = new Dictionary<string, Button>();

    public Scene(int tutorial)
    {
        main = new GameObject("Main").AddComponent<Main>();
        main.tutorial = tutorial;
        main.console = Make<Text>("Console");
        main.status = Make<Text>("Status");
        main.locview = new GameObject("Location");
        main.loctitle = Make<Text>("Title", main.locview.transform);
        main.locpic = Make<Image>("Picture", main.locview.transform);
        main.drunk = Make<Image>("Drunk");
        main.drunk.enabled = false;
        main.health_0 = Make<Image>("Wound");
        main.health_1 = Make<Image>("Wound");
        main.health_2 = Make<Image>("Wound");
        main.rain = new GameObject("Rain").transform;
        main.buttons = new GameObject("Buttons").transform;
        main.linebreak = new GameObject("Break").transform;
        var style = new ButtonStyle { S = ButtonPrefab(), B = ButtonPrefab() };
        main.styles = new[] { style, style, style, style, style, style, style };
        main.AmbCity = Make<AudioSource>("City");
        main.AmbDocks = Make<AudioSource>("Docks");
        main.AmbRailwayStation = Make<AudioSource>("Railway Station");
        main.AmbWind = Make<AudioSource>("Wind");
        main.AmbRain = Make<AudioSource>("Rain");
        main.MusicPlayer = main.gameObject.AddComponent<MIDIPlayer>();
        main.hud = new GameObject("HUD");
        Hud("n", main.OpenNotepad);
        Hud("p", main.OpenPhone);
        Hud("t", main.OpenTaxi);
        Hud("m", main.OpenMenu);
    }

    static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static Transform ButtonPrefab()
    {
        var b = Make<IconButton>("Button");
        b.gameObject.AddComponent<Button>();
        b.Text = Make<Text>("Text", b.transform);
        b.Icon = Make<RawImage>("Icon", b.transform);
        b.Text1 = Make<Text>("Text1", b.transform);
        b.Icon1 = Make<RawImage>("Icon1", b.transform);
        return b.transform;
    }

    void Hud(string key, UnityEngine.Events.UnityAction call)
    {
        var b = Make<Button>(key, main.hud.transform);
        b.onClick.AddListener(call);
        hud.Add(key, b);
    }

    // as the engine does: Awake, then Start
    public void Start()
    {
        // Here Awake runs after every field of Main has been set in the constructor. Unity runs
        // Awake inside AddComponent, when these fields would still be unset.
        foreach (var name in new[] { "Awake", "Start" })
            Invoke(() => typeof(Main).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null));
    }

    // as the engine does, an exception is logged and the game goes on
    static void Invoke(Action call)
    {
        try { call(); }
        catch (Exception e) { Console.Error.WriteLine(e.InnerException ?? e); }
    }

    public List<Button> Buttons()
    {
        var list = new List<Button>();
        foreach (Transform t in main.buttons)
            if (t.GetComponent<Button>() is Button b) list.Add(b);
        return list;
    }

    public string Screen()
    {
        var s = new StringBuilder("\n");
        if (main.locview.activeSelf)
            s.Append("== " + main.loctitle.text + " == (" + main.locpic.sprite?.name + ")\n");
        s.Append(main.status.text.Replace("\n", "  "));
        var wounds = (main.health_0.enabled ? 1 : 0) + (main.health_1.enabled ? 1 : 0) + (main.health_2.enabled ? 1 : 0);
        if (wounds > 0) s.Append("  wounds: " + wounds);
        if (main.drunk.enabled) s.Append("  (drunk)");
        s.Append("\n" + main.console.text.TrimEnd() + "\n");
        int n = 0;
        foreach (Transform t in main.buttons)
        {
            var b = t.GetComponent<IconButton>();
            if (b == null) { s.Append("\n"); continue; }
            s.Append("  [" + ++n + "] " + b.Text.text.Replace("\n", " "));
            if (b.Text1.text.Length > 0) s.Append(" (" + b.Text1.text + ")");
            if (b.Icon.texture != null) s.Append(" <" + b.Icon.texture.name + ">");
            s.Append("\n");
        }
        if (main.hud.activeSelf) s.Append("  [n] Notepad  [p] Phone  [t] Taxi  [m] Menu\n");
        return s.ToString();
    }

    // a number clicks that button, a letter a HUD button
    public bool Click(string key)
    {
        Button b = null;
        var list = Buttons();
        if (int.TryParse(key, out var n) && n >= 1 && n <= list.Count) b = list[n - 1];
        else if (main.hud.activeSelf) hud.TryGetValue(key, out b);
        if (b == null) return false;
        Invoke(b.onClick.Invoke);
        return true;
    }
}
