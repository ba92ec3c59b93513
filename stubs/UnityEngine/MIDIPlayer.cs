// Stand-in for the third-party MIDI player component behind Main.MusicPlayer: it says which file it plays.
using UnityEngine;

public class MIDIPlayer : MonoBehaviour
{
    public string midiFilePath;

    public void PlayMusic()
    {
        Debug.Log("♪ Playing " + midiFilePath);
    }
}
