// Stand-in for the host's part of ScriptHookVDotNet and GTA V: it loads the scripts of an assembly,
// runs their frames, and holds the world that the example and the tests set up and read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public static class Host
    {
        static readonly List<Script> scripts = new List<Script>();

        // A fresh world: no scripts, no props, the player on foot at the origin, every native's state as the game starts.
        public static void Reset()
        {
            scripts.Clear();
            World.Entities.Clear();
            Game.Player = new Player(new Ped(new Vector3(0f, 0f, 0f)));
            World.Entities.Add(Game.Player.Character);
            Game.Pressed.Clear();
            NativeState.Reset();
        }

        // Creates once every non-abstract Script of the assembly, as ScriptHookVDotNet does with a scripts .dll.
        public static void Load(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract))
            {
                scripts.Add((Script)Activator.CreateInstance(type));
            }
        }

        // One frame: each script's Tick once; a control pressed before it is just pressed in it only.
        public static void Frame()
        {
            NativeState.HelpText = null;
            NativeState.TvDrawn = false;
            foreach (Script script in scripts)
            {
                script.RunTick();
            }
            Game.Pressed.Clear();
        }

        public static void Press(Control control)
        {
            Game.Pressed.Add(control);
        }

        // A prop that the interior holds, as the game's interiors hold their TVs and radios.
        public static Prop AddProp(string model, Vector3 position)
        {
            Prop prop = new Prop(model, position);
            World.Entities.Add(prop);
            return prop;
        }

        public static IEnumerable<Prop> Props
        {
            get { return World.Entities.OfType<Prop>(); }
        }
    }
}
