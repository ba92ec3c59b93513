/*
 * Base for game screens. Begin supplies the menu commands, Exec handles a command's data and by
 * default resets the game, and Time advances the clock and every actor. TestState prints the data
 * before resetting.
 */
using System;
using System.Collections.Generic;
using Drama;

class GameState {
  public Main game;
  public bool exit = true;

  public bool locview = true;
  public GameState() {
  }

  public Command Break() {
    // With null data, clicking this entry only clears the screen and shows the location again.
    return CreateCommand("####", null);
  }
  
  public virtual List<Command>Begin() {
    return new List<Command>();
  }

  public virtual void Exec(object data) {
    game.Reset();
  }

  public Command CreateCommand(string nam, object data = null, string c = null) {
    return game.CreateCommand(nam, data, c);
  }

  public void Select() {
    Main.main.SetState(this);
  }

  public void Time(int time) {
    Game.Player.time = Game.Player.time.AddMinutes(time);
    foreach (var a in Game.Adventure.Actors) a.Progress(time);
  }
  
}

class TestState : GameState {
  public TestState() {
  }
  
  public override List<Command> Begin() {
    var lst = base.Begin();
    lst.Add(CreateCommand("Hey!", "hey hey hey"));
    return lst;
  }
  
  public override void Exec(object data) {
    Main.Cls();
    Main.PrintLine("" + data);
    base.Exec(data);
  }
}
