// Stand-in for the third-party MIDI player component behind Main.MusicPlayer: it says which file it plays.
using System;
using UnityEngine;

public class MIDIPlayer : MonoBehaviour
{
    public string midiFilePath;

    public void PlayMusic()
    {
        Console.WriteLine("(the juke box plays " + midiFilePath + ")");
    }
}
