// Stand-in for the Unity engine's player, in a console: it builds the scene that Main's fields point at,
// starts Main as the engine does, shows the screen and takes clicks.
// A number clicks that button; n, p, t and m click the HUD's notepad, phone, taxi and menu; end of input quits.
using System;
using UnityEngine;

var scene = new Scene(args.Length > 0 ? int.Parse(args[0]) : 0);
var running = true;
Application.quitting += () => running = false;
scene.Start();
while (running)
{
    Console.Write(scene.Screen() + "> ");
    var line = Console.ReadLine();
    if (line == null) break;
    if (Console.IsInputRedirected) Console.WriteLine(line);
    if (!scene.Click(line.Trim())) Console.WriteLine("(no such button)");
}
