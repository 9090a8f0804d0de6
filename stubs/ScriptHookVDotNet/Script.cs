// Stand-in for ScriptHookVDotNet's GTA.Script: Host runs each script's Tick once a frame, as the game does.
using System;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;

        // The game goes on while a script waits; here no time passes.
        public static void Wait(int ms)
        {
        }

        internal void RunTick()
        {
            if (Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }
    }
}
