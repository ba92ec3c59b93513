/*
 * Forwards every ITheatre member to writer, which has to be set before any of them is used. Reveal
 * wraps the caller's verifier so each fact the writer accepts is also added to this object's own
 * factsheet.
 */
using System.Collections.Generic;
using System;
using Engine;
using Drama;

namespace Adventure
{
  internal class Theatre: ITheatre
   { public TheatrePlot plot;
     public ITheatre writer;
     public string done,title;
     public IEnumerable<Paragraph> story;
     public FactSheet factsheet = new FactSheet();

     public int Depth {get {return writer.Depth;} set{writer.Depth = value;}}
     public int MaxDepth {get{return writer.MaxDepth;}}
     public IRole Plot {get {return writer.Plot;}}
     public string Bits {get {return writer.Bits;} set {writer.Bits = value;}}
     public string Report {get {return writer.Report;} set {writer.Report = value;}}
     public int MaxBits {get {return writer.MaxBits;} set {writer.MaxBits = value;}}
     public Predicate<IRole> Exclude
      {get {return writer.Exclude;} set {writer.Exclude = value;}}
     public IEnumerable<Paragraph> Story {get{return story;}}

     public Theatre(TheatrePlot p) {plot = p;}

     /// <summary>
     /// Facts rejected by ver are never recorded, so factsheet only gains facts that passed it.
     /// </summary>
     public IEnumerable<IFact> Reveal(int cnt, bool rnd = false, Predicate<object> about = null, Predicate<IFact> ver = null)
      => writer.Reveal(cnt,rnd,about,v =>
         { if(ver!=null && !ver(v)) return false;
           factsheet.Add(v);
           return true;
          });

     /// <summary>
     /// Reads the keys detail of the plot type, defaulting to 0.
     /// </summary>
     public int keys_required {get {return plot.element_type.DetailAsInt("keys",0);}}

     public void RevealLayer() {}
   }
}
