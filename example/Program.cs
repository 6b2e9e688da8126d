using System;
using System.IO;

/// <summary>
/// Starts the game and reads the player's commands from standard input, one a line. The save folder
/// is the first argument, else the variable GAME_SAVE_DIR, else save/ under the current folder.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var saveFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save";
        var player = new Player(Console.Out);
        player.Start(Path.GetFullPath(saveFolder));
        Console.WriteLine("Commands: " + Player.Commands + ".");
        player.Show();
        string line;
        while ((line = Console.ReadLine()) != null && player.Execute(line))
        {
        }
    }
}
