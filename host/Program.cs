using System;
using UnityEngine;

/// <summary>
/// The start program: loads the saved settings and the scene, plays the intro, then runs one typed
/// command a line (tap NAME, swipe up|down|left|right, drag left|right) and prints the screen after each.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string prefsFile = args.Length == 2 && args[0] == "--prefs" ? args[1] : "playerprefs.txt";
        var game = new Game();
        PlayerPrefs.Load(prefsFile);
        game.Load();
        Console.Write(game.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Console.Write(game.Command(line) ? game.Screen() : "unknown command: " + line.Trim() + "\n");
            // Saved after every command, so progress outlives a program that is stopped.
            PlayerPrefs.Save();
        }
        PlayerPrefs.Save();
        return 0;
    }
}
