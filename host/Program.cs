using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does Unity's part: starts the game at scene "load", then runs one typed command a line:
    /// wait S, press Type.Method [arg], buy PRODUCT, show [NAME], quit.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var game = new Game(PlayerPrefs.DefaultPath);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "") continue;
                Console.WriteLine("> " + line.Trim());
                string result = game.Run(line);
                if (result == null) break;
                Console.WriteLine(result);
            }
        }
    }
}
