// Runs the game in a console: starts it, then takes typed lines (wait N, tap, key KEY, click OBJECT
// METHOD [ARG], type OBJECT [TEXT], load SCENE, show, quit) and prints what changed in the scene tree after each.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameHost.Start();
        Console.WriteLine(GameHost.Tree());
        string before = GameHost.Tree();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!GameHost.Execute(line, Console.WriteLine) || EngineHost.QuitRequested)
            {
                break;
            }
            string after = GameHost.Tree();
            if (line.Trim() != "show")
            {
                PrintChanges(before, after);
            }
            before = after;
        }
    }

    static void PrintChanges(string before, string after)
    {
        List<string> old = new List<string>(before.Split('\n'));
        List<string> now = new List<string>(after.Split('\n'));
        foreach (string l in old)
        {
            if (l.Length > 0 && !now.Contains(l))
            {
                Console.WriteLine("- " + l.Trim());
            }
        }
        foreach (string l in now)
        {
            if (l.Length > 0 && !old.Contains(l))
            {
                Console.WriteLine("+ " + l.Trim());
            }
        }
    }
}
