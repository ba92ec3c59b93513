/*
 * Keeps a registry of named relations and a fluent builder for rules. NewRule opens a rule, each
 * Or adds an alternative clause over the variables a and b, and And, AndName and Const add
 * conditions to the latest clause.
 */
using System.Collections.Generic;

namespace Drama {
  internal class Rules {
    PrologRule current;
    Dictionary<string, IRelation> rules = new Dictionary<string, IRelation>();

    public Rules() {}

    public IRelation Rule(string r) {
      if (rules.ContainsKey(r)) return rules[r];
      return null;
    } 

    public Rules AddRelation(string name, IRelation r) {
      rules.Add(name, r);
      return this;
    }

    public Rules AddRelation(PrologElement r) {
      return AddRelation(r.name, r);
    }

    /// <summary>
    /// Later builder calls change this rule until the next NewRule. A duplicate name throws, as
    /// Dictionary.Add does.
    /// </summary>
    public Rules NewRule(string rule) {
      current = new PrologRule();
      rules.Add(rule, current);
      return this;
    }

    public Rules Or(string va = "a", string vb = "b") {
      var o = new PrologRule.orrule();
      current.or.Add(o);
      o.vars.Add(va);
      o.vars.Add(vb);
      return this;
    }

    public Rules OrAB(string rule) {
      return Or().AndName(rule, "a", "b");
    }

    /// <summary>
    /// Passes the name on as a string without looking it up, and swaps the variables.
    /// </summary>
    public Rules OrBA(string rule) {
      return Or().And(rule, "b", "a");
    }

    /// <summary>
    /// This call and And index the last clause, so they need a prior NewRule and Or.
    /// </summary>
    public Rules Const(string nam, object val) {
      current.or[current.or.Count - 1].addconst(nam, val);
      return this;
    }

    /// <summary>
    /// A registered rule is resolved now; an unregistered name is passed on as the plain string.
    /// </summary>
    public Rules AndName(string rule, string va = "a", string vb = "b") {
      object or = Rule(rule);
      if (or == null) {
        or = rule;
      }
      return And(or, va, vb);
    }

    public Rules And(object rule, string va = "a", string vb = "b") {
      current.or[current.or.Count - 1].addrule(rule, va, vb);
      return this;
    }
  }
}
