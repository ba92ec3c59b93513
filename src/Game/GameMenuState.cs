/*
 * Builds the game menu: Quit exits the application, and Continue reloads scene 0 when there is no
 * current location or otherwise resets to the current one. The entries after these carry empty
 * actions and styles such as print, link or face, so they show credits and logos without doing
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine;

namespace Game {
	class GameMenuState : GameState {
    bool inquit;

		public GameMenuState () {
		}
    
    public override List<Command> Begin() {
      var list = base.Begin();
      list.Add(CreateCommand("Quit the game").Cost("Quit").Style(Main.SAction).Icon("Skull").Action(c => {
        Application.Quit();
      }));
      list.Add(CreateCommand("Continue playing").Cost("Play").Style(Main.SAction).Icon("Gun").Action(c => {
        // A null Here means no adventure is in progress, so the first scene is loaded instead of
        // resuming.
        if (Adventure.Here == null)
          Application.LoadLevel(0);
        else
          Main.GlobalReset();
      }));
      list.Add(CreateCommand(string.Empty).Style(Main.SPrint).Action(c => { }));
      list.Add(CreateCommand("<b>The Casebook of Terry Winter</b>\n\nWritten and coded by\nJohn Doe").Icon("Bullet").Style(Main.SAction, true).Action(c => { }));
      list.Add(CreateCommand(string.Empty).Style(Main.SLink).Icon("Logo").Action(c => { }));
      list.Add(CreateCommand("(C) example studio\n\n\nwww.studio.example").Icon("Sample").Style(Main.SAction, true).Action(c => { }));
      list.Add(CreateCommand(string.Empty).Style(Main.SFace).Action(c => { }));
      list.Add(CreateCommand("Portrait icons (C) freepik.com").Icon("Key").Style(Main.SAction, true).Action(c => { }));
      return list;
    }
	}
}
