/*
 * Maps words to a meta object and a grammatical function, and maps back from a meta and function
 * to the words that express it. Entries marked autogen never replace a hand-assigned word, and
 * hand-assigned entries replace autogen ones.
 */
using System.Collections.Generic;

namespace Drama {
  using Engine;

  internal class Lexicon {
    Dictionary<string, wordfunc> words = new Dictionary<string, wordfunc>();
    Dictionary<object, Dictionary<string, List<wordfunc>>> metas = new Dictionary<object, Dictionary<string, List<wordfunc>>>();
    RealityHash hash = new RealityHash();

    class wordfunc {
      public string word;
      public object meta;
      public string func;
      public bool autogen;

      public override string ToString() {
        return meta + "." + func;
      }
    }

    public Lexicon() { }

    public void Assign(string word, string func, object meta, bool autogen = false) {
      var wf = new wordfunc() { word = word, meta = meta, func = func, autogen = autogen };
      // An autogen entry takes the word only if the word is free or its current entry is also
      // autogen.
      if (!autogen || words.Get(word) == null || words.Get(word).autogen) words.Set(word, wf);
      var fd = metas.Set(meta, () => new Dictionary<string, List<wordfunc>>()).Set(func, () => new List<wordfunc>());
      // A hand-assigned entry removes the autogen ones for the same meta and function. An autogen
      // entry is stored only when the list is empty.
      if (!autogen) fd.RemoveAll(o => o.autogen);
      if (!autogen || fd.Count == 0) {
        fd.Add(wf);
      }
    }

    public void Assign(string word, object meta) {
      Assign(word, "word", meta);
    }

    public string Word(object meta, string func = "word") {
      var fd = metas.Get(meta);
      if (fd != null) {
        var wds = fd.Get(func);
        // If several words share the meta and function, one is picked at random through RndSafe.
        var wrd = Engine.Rand.RndSafe(wds);
        if (wrd != null) return wrd.word;
      }
      return null;
    }

    public object Meta(string word) {
      string f;
      return Meta(word, out f);
    }

    /// <summary>
    /// Returns the meta of the word's latest stored entry and reports its function, or null for
    /// both if the word is unknown.
    /// </summary>
    public object Meta(string word, out string func) {
      func = null;
      var fd = words.Get(word);
      if (fd != null) {
        func = fd.func;
        return fd.meta;
      }
      return null;
    }
  }
}
