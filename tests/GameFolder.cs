/*
 * Makes the copied INI files the current directory before the scripts load, so the mod reads and
 * writes only this test's copies. Dispose undoes both the directory change and the copy. The
 * helpers move the player, or run one frame with a control held.
 */
using System;
using System.IO;
using GTA;
using GTA.Math;

namespace TVRADIONEW.Tests
{
    // Each test plays in a game folder of its own, holding the shipped INI files, with a fresh world and the mod's scripts loaded as the host loads them.
    public abstract class GameFolder : IDisposable
    {
        readonly string before = Directory.GetCurrentDirectory();
        /// <summary>
        /// A new GUID for each instance keeps tests apart, so the INI writes of one test never
        /// reach another.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "TVRADIONEW-" + Guid.NewGuid().ToString("N"));

        protected GameFolder()
        {
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts");
            foreach (string file in Directory.GetFiles(shipped, "*.ini", SearchOption.AllDirectories))
            {
                // The substring keeps the path below "scripts". A file at scripts\TVRADIONEW\X.ini
                // is copied to folder\scripts\TVRADIONEW\X.ini.
                string copy = Path.Combine(folder, "scripts", file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Directory.SetCurrentDirectory(folder);
            Host.Reset();
            Host.Load(typeof(TV.IniTV).Assembly);
        }

        public void Dispose()
        {
            // The old directory is restored first, so the temporary folder is no longer current
            // when it is deleted.
            Directory.SetCurrentDirectory(before);
            Directory.Delete(folder, true);
        }

        protected static void GoTo(Vector3 place)
        {
            Game.Player.Character.Position = place;
        }

        protected static Vector3 Beside(Vector3 place, float metres)
        {
            // Shifts the place along X only. Beside(p, 2) keeps Y and Z.
            return new Vector3(place.X + metres, place.Y, place.Z);
        }

        protected static void Press(GTA.Control control)
        {
            // The frame sees the control, and Frame then clears it, so each call is exactly one
            // press in one frame.
            Host.Press(control);
            Host.Frame();
        }
    }
}
