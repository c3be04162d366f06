using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: builds the first scene of the game named on the command line and hands it to
    /// the engine stand-in's loop, which reads player commands on standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string game = args.Length > 0 ? args[0] : "";
            Host.Reset();
            if (!Scenes.Build(game))
            {
                Console.Error.WriteLine("Usage: dotnet run --project example -- <game>; games: " + string.Join(", ", Scenes.Names));
                return 1;
            }
            Host.Run(Console.In, Console.Out);
            return 0;
        }
    }
}
