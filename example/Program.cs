using System;
using UnityEngine;

/// <summary>
/// Starts the game at a scene (default "Main Menu") and plays the commands read from standard
/// input, one a line, at a fixed step of 1/60 s. The end of input or Application.Quit ends the run.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "Main Menu");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Host.Execute(line);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
        return 0;
    }
}
