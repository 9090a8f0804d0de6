// Stand-in for ScriptHookVDotNet's GTA.World: the entities of the game world, found by place and model.
using System;
using System.Collections.Generic;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public static class World
    {
        internal static readonly List<Entity> Entities = new List<Entity>();

        public static Prop CreateProp(string model, Vector3 position, Vector3 rotation, bool dynamic, bool placeOnGround)
        {
            // Rotation, dynamic and placeOnGround are ignored, unlike the real CreateProp, which
            // applies them.
            return Host.AddProp(model, position);
        }

        public static Prop[] GetNearbyProps(Vector3 position, float radius, string model)
        {
            return Entities.OfType<Prop>().Where(p => p.IsNear(position, radius) && string.Equals(p.ModelName, model, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public static Entity[] GetNearbyEntities(Vector3 position, float radius)
        {
            return Entities.Where(e => e.IsNear(position, radius)).ToArray();
        }
    }
}
