/*
 * Reads an English-like script into words, phrases and relations, then turns it into lexicon
 * entries and engine types. Parse, or ParseResource, which loads a TextAsset from Resources, must
 * run before Compile. Parse swaps quoted text for @n@ literal ids, cuts each sentence at its first
 * keyword and stores a Phrase of left-hand Names and right-hand Terms. Compile resolves those
 * texts into chains of Word objects and records kinds, components and relations on the Words or on
 * their per-ratio Limit entries. Last, it creates a type for each new kind once all its parent
 * kinds have one.
 */
using Engine;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Drama {

internal class Parser {
	/// <summary>
	/// Current "ira out of ifa" ratio, set per sentence by Parse and copied into each Phrase; both
	/// are 1 when a sentence has no such prefix.
	/// </summary>
	int ifa, ira;
	List<Phrase> phrases					=new List<Phrase>();
	Dictionary<string,string>literals = new Dictionary<string,string>();
	Dictionary<string,Word>words   = new Dictionary<string,Word>();
	/// <summary>
	/// Of these, kind, inst and patt are filled by Compile; kind is later narrowed to kinds still
	/// lacking a type.
	/// </summary>
	HashSet<Word>noun    = new HashSet<Word>(),	
							 patt    = new HashSet<Word>(),
							 kind    = new HashSet<Word>(),
							 inst    = new HashSet<Word>();
	Dictionary<string,Word>compounds=new  Dictionary<string,Word>();

	/// <summary>
	/// Seeds the vocabulary: each Keyword call creates the word and sets its kinds, creating any
	/// kind word it names on the way. word, syntax and clsfr are kept for the checks in
	/// ParseSyntax.
	/// </summary>
	public Parser() {
		word    = Keyword("word", null);
		syntax  = Keyword("syntax form", "word");
		clsfr   = Keyword("kind classifier", "word");
		Keyword("preposition", "word class");Keyword("conjunction", "word class");
									 Keyword("preposition", "word class");
		Keyword("noun", "word class");     Keyword("adnoun", "word class");
		Keyword("verb", "word class");     Keyword("adjective", "word class");
		Keyword("pronoun", "word class"); Keyword("pattern", "word class");
		Keyword("is", "word");	         Keyword("of", "preposition");
		Keyword("is of",null);           Keyword("and", "conjunction");

		Keyword("plural", "syntax form"); Keyword("singular", "syntax form");
		Keyword("past", "syntax form");	  Keyword("abstract","kind classifier");
		Keyword("defining", "kind classifier");
		Keyword("explicit", "kind classifier");
	}
	Word word, syntax, clsfr;
	/// <summary>
	/// Parse takes the first of these found, in list order, so "is of" must come before "is" and
	/// "has no" before "has".
	/// </summary>
	static List<string>keywords		 = Paragraph.MakeFlags("is of,are of,is,are,has no,have no,has,have", ',');
	static string Escape(string sen) {
		return sen;
	}
	/// <summary>
	/// Turns possessive phrasing into a dotted chain that starts from the owner: "colour of the
	/// car" becomes "the car.colour", and "car's colour" becomes "car.colour".
	/// </summary>
	static string UnEscape(string sen) {
		sen = sen.Replace(" of ", "~").Replace("'s ", ".");
		var whole = sen.Splitter('~');
		var names = whole[whole.Length-1].Splitter('.');
		whole = whole.Take(whole.Length-1).ToArray();
		whole = whole.Concat(names.Reverse()).ToArray();
		return string.Join(".",whole.Reverse().ToArray());
	}
	/// <summary>
	/// Tries each comma-separated prefix in turn; on the first match it strips it, trims the rest
	/// and returns true, else str is left untouched.
	/// </summary>
	static bool Prefix(ref string str, string flg) {
		foreach (var flag in Paragraph.MakeFlags(flg, ',')) 
			if (str.StartsWith(flag)) { str=str.Substring(flag.Length).Trim();return true; }
		return false;
	}
	/// <summary>
	/// Reads a leading count ended by a space: "3 wheels" returns 3 and leaves " wheels" in str. If
	/// a non-digit comes before any space, as in "3rd", the default is returned and str is
	/// unchanged; an all-digit string is read whole.
	/// </summary>
	static int Number(ref string str, int def=1) {
		int ix;
		for (ix=0;ix<str.Length;ix++) {
			if (!"0123456789".Contains(str[ix])) {
				if (str[ix]==' ') break;
				return def;
			}
		}
		if (ix>0) {
			def = str.Substring(0,ix).ToInt(def);
			str = str.Substring(ix);
		}
		return def;
	}
	class Name {
		public string    a, the, text;
		public List<Word>terms;
		public int       mincnt=1, maxcnt=1;
		public Phrase phrase;
	}
	class TermBase {
		public string        quant;
		public int        mincnt=1, maxcnt=1;
	}
	class Phrase : TermBase {
		public string        keyword;
		public Word       key;
		public int 					 ira=1, ifa=1;
		public List<Name>		names =new List<Name>();
		public List<Term>		terms =new List<Term>();
		public string Limiter() { return (ira==ifa)?"1":(ira+"/"+ifa); }
		public override string ToString() {
			string o = keyword;
			if (ira!=ifa) {
				o += "{"+ira+"/"+ifa+"}";
			}
			o += "(";
			foreach (var n in names) {
				o += n.text+";";
			}
			o += ")(";
			foreach (var t in terms) {
				o += (t.comp?(t.mincnt+"-"+t.maxcnt):"")+t.term+";";
			}
			o += ")";
			return o;
		}
		public static implicit operator string(Phrase phr) { return phr.Limiter(); }
	}
	/// <summary>
	/// Splits a list joined by commas or " and " and unescapes each item; with trm set, "an "
	/// becomes "a ", and the added spaces let a leading "an" match. Example: "an apple and a pear"
	/// gives "a apple" and "a pear".
	/// </summary>
	static List<string>ParseList(string l, bool trm=true) {
		var res				  =new List<string>();
		l = l.Replace(" and ", ",");
		foreach (string spl in l.Splitter(',')) {
			string s = " "+UnEscape(spl)+" ";
			if (trm) s = s.Replace(" an ", " a ");
			s = s.Trim();
			if (s.Length>0) res.Add(s);
		}
		return res;
	}
	/// <summary>
	/// Returns whether str is in chk and removes every copy of it.
	/// </summary>
	static bool ParseCheck(List<string>chk, string str) {
		if (chk.Contains(str)) {
			chk.RemoveAll(o => o==str);
			return true;
		}
		return false;
	}
	/// <summary>
	/// The right side is always split into a list; each item may start with "a " and a count, which
	/// becomes the Term's min and max, or 0 when absent. The left side is split only when
	/// TestFlagsAny matches key against are, have and have no; each Name records its article and a
	/// count that defaults to 1.
	/// </summary>
	void ParseCommand(string key, string left, string right) {
		var phr = new Phrase();
		phr.keyword = key;
		phr.key		  = ParseWord(key);
		phr.ifa		  = ifa;
		phr.ira		  = ira;
		var terms   = phr.terms;
		var names   = phr.names;
		var rights  = ParseList(right);
		var lefts   = Paragraph.TestFlagsAny("are,have,have no", key, ',') ?ParseList(left) :new List<string> {UnEscape(left)};
		foreach (var rght in rights) {
			string rg = rght;
			var  a  = Prefix(ref rg, "a ");
			var  q  = Number(ref rg, 0);
			terms.Add(new Term(rg, q) { a=a });
		}
		foreach (var lft in lefts) {
			var  nam  = new Name();
			nam.phrase = phr;
			names.Add(nam);
			string lf = lft;
			if (Prefix(ref lf, "a ,A ")) nam.a   = "a";
			else if (Prefix(ref lf, "an ,An ")) nam.a   = "an";
			else if (Prefix(ref lf, "the ,The ")) nam.the = "the";
			else nam.the = string.Empty;
			nam.mincnt = nam.maxcnt = Number(ref lf, 1);
			nam.text = lf;
		}
		phrases.Add(phr);
	}
	string ParseLiteral(string s) {
		if (s.Length>0) s = UnparseLiteral(s);
		string l = literals.Get(s);
		if (l==null) {
			l = "@"+words.Count+"@";
			words.Add(l, new Word(this) { text=s,id=l });
			literals.Add(s,l);
		}
		return l;
	}
	string UnparseLiteral(string s) { return Sentence.Parse(s, '@', '@', (o) => words["@"+o+"@"].text, true); }
	public void ParseResource(string resname) {
		var str = Resources.Load("_Script/"+resname) as TextAsset;
		Parse(str.text);
	}
	public void Parse(string line) {
		ira = ifa = 1;
		line = Sentence.Parse(line, '"', '"', ParseLiteral);
		line = Sentence.Parse(line, '(', ')', (s)=>string.Empty);
		foreach (var sen in line.Splitter('.')) {
			string str = sen.Trim();
			if (str.Length==0) continue;
			str			 = Escape(str);
			int  i		 = str.IndexOf(" out of ");
			ira = 1; ifa = 1;
			if (i>=0) {
				ira				 = str.Substring(0,i).ToInt();
				str			   = str.Substring(i+8);
				i						= str.IndexOf(",");
				if (i<0) continue;
				ifa				 = str.Substring(0,i).ToInt();
				str			   = str.Substring(i+1);
			}
			// Only the first keyword in list order that appears with spaces around it is used; a
			// sentence with none is ignored.
			foreach (var key in keywords) {
				string spaced = key.SurroundWith(" ");
				i						= str.IndexOf(spaced);
				if (i<0) continue;
				ParseCommand(key, str.Substring(0,i).Trim(), str.Substring(i+spaced.Length).Trim());
				break;
			}
		}
	}
	Word ParseWord(string w) { w = ParseLiteral(w); return words[w]; }
	Word Compound(Word w) { return w; }
	/// <summary>
	/// Joins a chain of two or more words into one cached compound Word keyed by the dotted text; a
	/// single word is returned as it is.
	/// </summary>
	Word Compound(List<Word> cmp) { if (cmp.Count==1) return cmp[0];
		var text = cmp.ToListing(".",".");
		var w = compounds.Get(text);
		if (w==null) {
			w = new Word(this);
			w.text = text;
			w.compound = true;
			compounds.Set(text, w);
		}
		return w;
	}
	Word Keyword(string kwd, string kinds=null) {
		Word w = words[ParseLiteral(kwd)] ;
		w.kinds = new HashSet<Word>(Paragraph.MakeFlags(kinds, ',').Select(ww=>ParseWord(ww)));
		return w;
	}
	/// <summary>
	/// Handles two "is" forms and returns true when it consumed the name, so Compile then skips
	/// linking it. In "mice is mouse's plural" the chain mouse.plural ends in a syntax form, so the
	/// lexicon entry for mouse, or the Word itself if none exists yet, is assigned to mice under
	/// "plural". "dog is abstract" sets that classifier flag on dog.
	/// </summary>
	bool ParseSyntax(Lexicon lex, Phrase p, Name n) {
		if (p.keyword=="is" && n.terms.Count==1 && p.terms.Count==1
				&& p.terms[0].terms.Count==2 && p.terms[0].terms[1].Is(syntax)) {
			var rg = n.terms[0];
			var cc = p.terms[0].terms[0];
			var co = p.terms[0].terms[1];
			object el = lex.Meta(cc.text);
			if (el==null) { el = cc; lex.Assign(cc.text, cc); }
			lex.Assign(rg.text,co.text,el,false);
			return true;
		} else if (p.keyword=="is" && n.terms.Count==1 && p.terms.Count==1 && p.terms[0].terms.Count==1
			&& p.terms[0].terms[0].Is(clsfr)) {
			var rg = n.terms[0];
			var cc = p.terms[0].terms[0];
			if (cc.text=="abstract") rg.kabs=true;
			if (cc.text=="defining") rg.kdef=true;
			if (cc.text=="explicit") rg.kexp=true;
			return true;
		}
		return false;
	}
	class WConnector : Connector<Word, Word> {
		public WConnector(Connector<Word, Word>.Exits e=null): base(e) {
		}
	}
	/// <summary>
	/// A Word is itself the Limit used for ratio "1"; other ratios keep their own Limit in limits.
	/// left holds the Names whose chain includes this word.
	/// </summary>
	class Word : Limit {
		public Word(Parser p) { parser = p; }
		public Parser        parser;
		public string        text;
		public string        id;
		public IMeta          meta;
		public List<Name>    left   = new List<Name>();
		public Dictionary<string,Limit>limits = new Dictionary<string,Limit>();
		public HashSet<Word> rev    = new HashSet<Word>();
		public bool plain { get { return text!=null && !text.Contains(' '); } }
		public bool compound;
		public bool kind,inst;
		public TypeElement kobj;
		public bool kabs,kdef,kexp;
		public override string ToString() { return text; }
		public bool Is(Word k) { return kinds.Contains(k); }
		/// <summary>
		/// Phrase converts to its Limiter string, so phrases from "2 out of 3, ..." store into the
		/// "2/3" entry, while all others, including "3 out of 3", use the word itself.
		/// </summary>
		public Limit Limit(string lim="1") { return (lim=="1")?this:(limits.Set(lim, () => new Limit())); }
		public void AddKind     (string lim, Word knd ) { Limit(lim).kinds.Add(knd); }
		public void AddComponent(string lim, Term knd ) { Limit(lim).comps.Add(knd); }
		public void AddRelation (string lim, Word rel, Word b) {
			// A plain is/are link to a single word makes that word a kind of this one and marks it
			// as a kind; anything else goes into the list kept for rel.
			if ((rel.text=="is" || rel.text=="are") && !b.compound) {
				Limit(lim).kinds.Add(b);
				b.kind=true;
			} else Limit(lim).relations
				.Set(rel, () => new List<Word>())
				.SetAdd(b);
		}
		/// <summary>
		/// For is/are with a chain, the last word becomes the relation and the rest its target:
		/// "Bob is owner of car" gives car.owner, so owner is recorded on Bob pointing at car.
		/// </summary>
		public void AddRelation (string lim, Word rel, List<Word> terms) { 
			var k = terms.Count-1;
			if ((rel.text=="is" || rel.text=="are") && k>0) {
				AddRelation(lim, terms[k], parser.Compound(terms.GetRange(0, k)));
			} else AddRelation(lim, rel, parser.Compound(terms));
		}
	}
	class Limit {
		public HashSet<Word>	  								kinds		  = new HashSet<Word>();
		public List<Term>  												comps	  = new List<Term>();
		public Dictionary<Word,List<Word>>								relations = new Dictionary<Word,List<Word>>();
	}
	class Term : TermBase {
		public Term(string kind=null, int i=0) { term=kind; mincnt=maxcnt=i; }
		public Term(int i) : this(null,i) {}
		public bool				a;
		public string			term;
		public List<Word>	terms;
		/// <summary>
		/// Only a count that Number read gives a nonzero value here.
		/// </summary>
		public bool         comp { get { return mincnt!=0 || maxcnt!=0; } }
	}
	string[] CompileChain(string term) {
		return term.Splitter('.');
	}
	bool CompilePhrase(Phrase pha) {
		return true;
	}
		
	/// <summary>
	/// Runs in passes, each needing the one before: name chains, term chains, syntax forms or
	/// back-links from words to names, then kinds, components and relations, then lexicon entries,
	/// and last the types.
	/// </summary>
	public bool Compile(Lexicon lex) {
		foreach (var pha in phrases)
			foreach (var nam in pha.names) {
				nam.terms = CompileChain(nam.text).Select(ww=>ParseWord(ww)).ToList();
			}
		foreach (var pha in phrases)
			foreach (var trm in pha.terms) {
				trm.terms = CompileChain(trm.term).Select(ww=>ParseWord(ww)).ToList();
			}
		foreach (var pha in phrases)
			foreach (var nam in pha.names) {
				if (!ParseSyntax(lex, pha, nam))
					foreach (var trm in nam.terms) trm.left.Add(nam);
			}
		foreach (var wd in words.Values) {
			// Text holding brackets, or empty text, is a pattern: it goes into patt and its
			// phrases attach to the word itself rather than to the name's compound.
			var isp = wd.text.Contains("[") || wd.text.Contains("]") || wd.text.Length==0;
			if (isp) patt.Add(wd);
			foreach (var nam in wd.left) {
				var pha = nam.phrase;
				var wl = wd;
				if (!isp) { 
					// An a/an article marks a kind; "the" or no article marks an instance.
					if (nam.a!=null)   wd.kind = true;
					if (nam.the!=null) wd.inst = true;
					wl = Compound(nam.terms);
				}
				foreach (var trm in pha.terms) {
					// A counted term or a has/have phrase becomes a component; everything else
					// becomes a relation named by the keyword, so "has no" lands as a relation.
					if (trm.comp || pha.keyword=="has" || pha.keyword=="have") wl.AddComponent(pha, trm);
					else wl.AddRelation(pha, pha.key, trm.terms);
				}
			}
		}
		foreach (Word wd in words.Values) {
			// Kinds whose text already names an engine type reuse that type.
			if (wd.kind) { if (TypeElement.Types.ContainsKey(wd.text)) wd.kobj = TypeElement.Types[wd.text]; kind.Add(wd); }
			if (wd.inst)  inst.Add(wd);
			// Only single-token kinds and instances not yet in the lexicon are added to it.
			if (wd.plain) {
				if (lex.Meta(wd.text)==null) {
					if (wd.kind || wd.inst) lex.Assign(wd.text, wd);
				}
			}
		}
		// Creates types parent-first: each round drops kinds that already have a type, then
		// creates one for each kind whose parent kinds all have types, which includes kinds with
		// no parents. The loop ends when none are left or a round creates nothing, so kinds whose
		// parents never get a type get none.
		var cont = true;
		while (cont) {
			cont = false;
			kind = new HashSet<Word>(kind.Where(o=>o.kobj==null));
			if (kind.Count==0) break;
			foreach (Word w in kind) {
				if (w.kinds.All(k => k.kobj!=null)) {
					cont = true;
					var rl = w.kinds.Select(k => k.kobj.type).ToListing(",",",");
					var newtype = rl.Length>0 ? Adventure.Mythos.NewType(w.text, rl, false) : Adventure.Mythos.NewType(w.text, null, false);
					w.kobj = newtype;
					if (w.kabs) newtype.Abstract();
					if (w.kdef) newtype.Defining();
					if (w.kexp) newtype.SetDetailBool("explicit",true,' ',false);
					// Details come from "is" phrases whose right chain is this kind then a detail
					// name: in '"woof" is a dog's sound' the chain is dog.sound, so the dog type
					// gets detail sound = woof, after ", " is closed up and '#' becomes '@'.
					foreach (var pha in phrases.Where(o => o.keyword=="is" && o.terms.Count==1
						 && o.terms[0].terms.Count==2 && o.terms[0].terms[0] == w)) {
						var det = pha.terms[0].terms[1];
						foreach (var nam in pha.names) newtype.AddDetail(det.text, UnparseLiteral(nam.text).Replace(", ", ",").Replace("#","@"),' ');
					}
				}
			}
		}
		return true;
	}
}

}
