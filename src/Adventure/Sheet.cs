/*
 * Collects values into a list per key, so one key, such as a role's unique name, can hold many
 * facts; FactSheet fixes keys to strings and values to IFact.
 */
using System.Collections.Generic;
using Engine;
using Drama;

namespace Adventure
{ 
  internal class Sheet<I,F>: ISheet<I,F>
    { 
     private Dictionary<I,List<F>> table = new Dictionary<I,List<F>>();
    
     public Sheet(){}

     public IEnumerable<I> Keys => table.Keys;

     public void Add(I ndx, F info)
      => table.Set<I,List<F>>(ndx,()=>new List<F>()).Add(info);

     /// <summary>
     /// An unknown key yields a new empty list rather than null.
     /// </summary>
     public IEnumerable<F> Data(I ndx)
      { List<F> res = table.Get<I,List<F>>(ndx);
        if(res!=null) return res; else return new List<F>();
       }

    } //Sheet

    internal class FactSheet: Sheet<string,IFact>,IFactSheet {public FactSheet():base(){}}

}
