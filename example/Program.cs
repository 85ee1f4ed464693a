using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does Unity's part for the game's scripts: registers the scenes in build order, loads the
    /// first, then turns each line typed at the prompt into input and frames.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scenes.Start();
            while (EngineHost.Running)
            {
                Console.Write("> ");
                Commands.Run(Console.ReadLine() ?? "quit");
            }
        }
    }
}
