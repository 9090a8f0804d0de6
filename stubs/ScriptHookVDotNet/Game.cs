// Stand-in for ScriptHookVDotNet's GTA.Game and GTA.Control: the player and the controls pressed this frame.
using System.Collections.Generic;

namespace GTA
{
    public enum Control
    {
        Context,
        VehicleRadioWheel
    }

    public static class Game
    {
        internal static readonly HashSet<Control> Pressed = new HashSet<Control>();

        public static Player Player { get; internal set; }

        public static bool IsControlJustPressed(int index, Control control)
        {
            return Pressed.Contains(control);
        }
    }
}
