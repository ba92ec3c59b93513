/*
 * Stores one-line tutorial hints by key in a static dictionary that Init clears and refills for a
 * tutorial level. Level 0 or any value outside 1..3 gets only the three common hints, and levels 1
 * to 3 add their own sets. Get returns a hint's text only while the console text is empty and the
 * hint has not been shown. An unlocked hint is marked shown after that first return, while a
 * locked one repeats every time. Display prints whatever Get returns and reports whether anything
 * was printed.
 */
using System.Collections.Generic;

namespace Game {
  static class Hints {
    private class Hint {
      public bool displayed;
      /// <summary>
      /// A locked hint is never marked displayed, so it can be returned any number of times.
      /// </summary>
      public bool lck;
      public string text;
    }
    
    static Dictionary<string, Hint> hints = new Dictionary<string, Hint>();
    
    public static void AddHint(string hi, string t, bool l = false) {
      Hint nh = new Hint();
      nh.lck = l;
      nh.text = t;
      // Dictionary.Add throws on a duplicate key, so each key may be added only once between
      // clears.
      hints.Add(hi, nh);
    }
    
    public static bool Display(string hi) {
      string t = Get(hi);
      if (t != null)
        Main.PrintLine(t);
      return t != null;
    }
    
    public static string Get(string hi) {
      Hint h;
      string t = null;
      // While the console shows text, this returns null without marking the hint, so the hint
      // stays available for a later call.
      if (string.IsNullOrEmpty(Main.con.text) && hints.TryGetValue(hi, out h)) {
        if (!h.displayed)
          t = h.text;
        // An unlocked hint is marked on the first query that reaches this point, which means a
        // hint is shown once.
        if (!h.lck)
          h.displayed = true;
      }
      return t;
    }

    public static void Init(int tutlev = 0) {
      // Clearing first lets Init run again for another level without Add failing on keys it has
      // seen before.
      hints.Clear();
      AddHint("nosamples", "I haven't collected any samples yet to compare it to.", true);
      AddHint("allsamples", "I already compared that to all the samples I've got.", true);
      AddHint("address book", "The address book may reveal new suspects and witnesses.", true);
      switch(tutlev) {
      case 1:
        AddHint("interview", "I should interview my current witnesses first, before I do anything else.");
        AddHint("notepad", "This is my notepad, containing everything about the case. Click on any portrait or clue to find out more.", true);
        AddHint("bonus", "I can investigate a person here, either breaking into the places they own, ask around, or collect their samples.");
        AddHint("search", "Now that I'm here, I can seek out clues and forensic samples, up to three times.");
        break;
      case 2:
        AddHint("interview", "I get 10 rounds per day to investigate, and my grade as a detective depends on how many days I need to solve the case.");
        AddHint("minushours", "I spent more than 10 rounds yesterday, so I get that many less to spend today.");
        AddHint("witness", "This person is not a suspect yet, so I can't just go ahead and break into their property. I should dig up something on them first, or connect them to some evidence...");
        AddHint("breakin", "I have to decide on how to get inside. Bribing is the safest way, but I can also risk a different approach...");
        AddHint("searchbribe", "Having bribed my way in, I can spend as much time here as I need...");
        AddHint("search", "Okay, I got inside so I can search the place now, but spending too much time here could be risky...");
        break;
      case 3:
        AddHint("interview", "This is the final course. The murder weapon will now be wiped clean, I have to rely on my skills to arrest the murderer.");
        AddHint("suspect", "To arrest a suspect, I need to match their traces connecting them to at least three clues. But I can also follow them to check out their alibi.");
        AddHint("minushours", "I spent more than 10 rounds yesterday, so I get that many less to spend today.");
        AddHint("client", "Tsk... breaking into a client's place. Very indiscreet! Perhaps I should reconsider?");
        break;
      }
    }
  }
}
