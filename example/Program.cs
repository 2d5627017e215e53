using System;
using UnityEngine;

// dotnet run --project example -- LEVEL MODE: builds the scene and plays it from the commands read,
// one a line, printing the HUD after each.
int level = args.Length > 0 ? int.Parse(args[0]) : 1;
int mode = args.Length > 1 ? int.Parse(args[1]) : 0;
GameScene scene = new GameScene(level, mode);
Console.WriteLine(scene.Hud());
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        if (!scene.Command(line))
        {
            Console.WriteLine(GameScene.Usage);
        }
    }
    catch (Exception e)
    {
        // As the engine does, a script's exception is logged and the game goes on.
        Console.WriteLine("exception: " + e.Message);
    }
    Console.WriteLine(scene.Hud());
}
