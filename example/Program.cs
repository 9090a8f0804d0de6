// The start: does the host's part that ScriptHookVDotNet and GTA V do in the game, through the stand-in,
// and reads what the player does from standard input, one command a line:
//   goto X Y Z | prop MODEL X Y Z | press context | press wheel | frame [N]
// After frames it prints one line of what the game shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GTA;
using GTA.Math;
using GTA.Native;

static class Program
{
    static void Main()
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        // The directory is made current before anything loads, so the relative paths that the
        // mod's scripts use point into this folder. Host.Reset must run before Host.Load, because
        // Reset clears the script list and would drop scripts that were already loaded.
        Directory.SetCurrentDirectory(folder);
        Host.Reset();
        Host.Load(Assembly.LoadFrom(Path.Combine(folder, "TVRADIONEW.dll")));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Only "press" takes its second word into the command: "press wheel" becomes "press
            // wheel" and "goto 1 2 3" becomes "goto". A bare "press" stays "press" and ends at the
            // default branch.
            string command = words.Length > 0 ? words[0] + (words[0] == "press" && words.Length > 1 ? " " + words[1] : "") : "";
            switch (command)
            {
                case "":
                    break;
                case "goto":
                    Game.Player.Character.Position = At(words, 1);
                    break;
                case "prop":
                    Host.AddProp(words[1], At(words, 2));
                    break;
                // A press only adds the control to the pressed set, and Frame clears that set
                // after the ticks. A "press" therefore takes effect only at the next "frame".
                case "press context":
                    Host.Press(GTA.Control.Context);
                    break;
                case "press wheel":
                    Host.Press(GTA.Control.VehicleRadioWheel);
                    break;
                case "frame":
                    // With no count, one frame runs. A count of 0 or less runs no frame, but the
                    // state line is still printed.
                    for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--)
                    {
                        Host.Frame();
                    }
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the three words from index first onward as X, Y and Z, so "prop MODEL X Y Z" starts at
    /// 2 and "goto X Y Z" starts at 1.
    /// </summary>
    static Vector3 At(string[] words, int first)
    {
        return new Vector3(Number(words[first]), Number(words[first + 1]), Number(words[first + 2]));
    }

    static float Number(string word)
    {
        // The invariant culture makes "1.5" parse the same way whatever the machine's locale is.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Show()
    {
        // The format "0.###" keeps up to three decimals and drops trailing zeros, so 1.5 prints
        // "1.5". Null or empty values print "-". The TV sound names its model only while a channel
        // is set, that is, while TvChannel is not -1.
        Vector3 at = Game.Player.Character.Position;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "player {0:0.###} {1:0.###} {2:0.###} | help: {3} | tv channel {4} | render targets: {5} | tv sound: {6} | tv drawn: {7} | radio: {8} | mobile radio: {9} | radio wheel: {10}",
            at.X, at.Y, at.Z,
            NativeState.HelpText ?? "-",
            NativeState.TvChannel,
            NativeState.RenderTargets.Count > 0 ? string.Join(",", NativeState.RenderTargets.Keys) : "-",
            NativeState.TvAudioEntity != null && NativeState.TvChannel != -1 ? NativeState.TvAudioEntity.ModelName : "-",
            NativeState.TvDrawn ? "yes" : "no",
            NativeState.RadioStation ?? "-",
            NativeState.MobileRadio ? "on" : "off",
            NativeState.UserRadioControl ? "on" : "off"));
    }
}
