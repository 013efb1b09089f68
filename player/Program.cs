/*
 * Parses the startup flags, hands them to Game.Setup, then passes each line of standard input to
 * one Commands instance until Run returns false, input ends or Host.QuitRequested is set
 * (Application.Quit sets it). A bad --vr value exits with 2 before any setup is done; every other
 * exit returns 0.
 */
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// dotnet run --project player -- [--vr vive|oculus] [--data DIR], then one command a line on standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string vr = null, data = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
            // Flags are read in pairs, so an unknown flag also skips the value after it, and a
            // lone last argument is ignored.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--vr") vr = args[i + 1];
                else if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
            }
            if (vr != null && vr != "vive" && vr != "oculus")
            {
                Console.Error.WriteLine("--vr takes vive or oculus");
                return 2;
            }
            Game.Setup(data, vr != null, vr == "oculus");
            Console.WriteLine("Started" + (vr != null ? " in VR (" + vr + ")" : "") + ", data in " + data + ". Commands:\n" + Commands.Help);
            var commands = new Commands(Console.Out);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
                if (!commands.Run(line)) break;
            return 0;
        }
    }
}
