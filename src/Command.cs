/*
 * A clickable menu entry: clicking it runs a delegate, opens a submenu, switches game state or
 * passes its data to the current state. Chained setters fill its fields and return the same
 * instance, and GenCost builds the cost label from them.
 */
using System;
using System.Collections.Generic;
using Drama;

class Command {
  public string text;
  public string cost; 
  public Main game;
  public object data;
  public int cash;
  public int prob;
  public int time;
  public int buy;
  public ButtonStyle style;
  public string icon;
  public bool xxl;
  public bool lbreak;
  public Click action;
  public Game.Room room;
  
  /// <summary>
  /// The checks run in order: an action comes before a Command list in data, which comes before a
  /// GameState; any other non-null data goes to the current state's Exec. After every branch the
  /// current location is shown again if one is set.
  /// </summary>
  public void DoClick() {
    Main.Cls();
    var lst = data as List<Command>;
    if (action != null) {
      PayOut();
      action(this);
    } else if (lst != null) {
      game.CreateMenu(lst);
    } else {
      var sta = data as GameState;
      if (sta != null) {
        game.SetState(sta);
      } else if (game.gamestate != null && data != null) {
        var err = PayOut();
        if (err == null)
          game.gamestate.Exec(data);
        else
          Main.PrintLine(err);
      }
    }
    if (Game.Adventure.Here != null)
      Game.Adventure.Look();
  }

  public Command Time(int t) { time = t; return this; }
  public Command Cost(string c) { cost = c; return this; }
  public Command Cash(int c) { cash = c; return this; }
  public Command Prob(int p) { prob = p; return this; }
  public Command Icon(string i) { icon = i; return this; }
  public Command Style(ButtonStyle s, bool x = false) { style = s; xxl = x; return this; }
  public Command Room(Game.Room r) { room = r; return this; }
  public Command Action(Click a) { action = a; return this; }

  public string PayOut() {
    if (Game.Adventure.Here == null) return null;
    Game.Player.cash -= cash;
    Game.Adventure.Here.buy -= buy;
    return null;
  }
  
  /// <summary>
  /// Only the first positive value is used. Example: cash 0 and prob 30 gives "30%". When all three
  /// are zero, cost keeps its previous value.
  /// </summary>
  public void GenCost() {
    if (cash > 0) cost = "$" + cash;
    else if (prob > 0) cost = prob + "%";
    else if (time > 0) cost = "" + time;
  }
  
  public delegate void Click(Command cmd);
}
