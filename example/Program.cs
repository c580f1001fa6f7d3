// The console host: plays the engine's part for the game scripts on the stand-in engine. It loads
// a scene, then turns each command read from standard input into touches, button presses and
// frames, and prints what a player would see and hear.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Start(args.Length > 0 ? args[0] : "NumStart", args.Length > 1 ? int.Parse(args[1]) : (int?)null);
            string line;
            while ((line = Console.ReadLine()) != null)
                Host.Run(line);
        }
    }
}
