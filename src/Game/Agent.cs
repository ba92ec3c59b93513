/*
 * Declares an agent type with no state and an environment that holds lists of locations, agents
 * and actions. Of the environment's methods, only AddAgent changes any state, and it appends to
 * the agents list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Drama;
using Adventure;
using Engine;

namespace Game {
  class Agent {
    public Agent() {
    }
  }

  class DynamicEnvironment : IEnvironment {
    public List<Location> locations = new List<Location>();
    public List<Agent> agents = new List<Agent>();
    public List<Action> actions = new List<Action>();
    
    public DynamicEnvironment() {
    }

    public void Progress() {
    }

    public IEnumerable<object> Locations(Predicate<object> cnd = null) {
      return null;
    }

    public IEnumerable<object> Agents(Predicate<object> cnd = null) {
      return null;
    }

    public void AddLocation(Location loc) {}

    public void AddAgent(Agent agent) {
      agents.Add(agent);
    }

  }

}
