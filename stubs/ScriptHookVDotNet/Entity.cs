// Stand-in for ScriptHookVDotNet's GTA.Entity, GTA.Prop, GTA.Ped and GTA.Player: things placed in the world.
using GTA.Math;

namespace GTA
{
    public abstract class Entity
    {
        protected Entity(string modelName, Vector3 position)
        {
            ModelName = modelName;
            Position = position;
        }

        public string ModelName { get; private set; }

        public Vector3 Position { get; set; }

        /// <summary>
        /// Only drops it from World.Entities; the real Delete removes the entity from the game.
        /// </summary>
        public void Delete()
        {
            World.Entities.Remove(this);
        }

        internal bool IsNear(Vector3 position, float range)
        {
            float dx = Position.X - position.X, dy = Position.Y - position.Y, dz = Position.Z - position.Z;
            return dx * dx + dy * dy + dz * dz < range * range;
        }
    }

    public sealed class Prop : Entity
    {
        internal Prop(string modelName, Vector3 position) : base(modelName, position)
        {
        }
    }

    public sealed class Ped : Entity
    {
        internal Ped(Vector3 position) : base("player", position)
        {
            IsOnFoot = true;
        }

        public bool IsOnFoot { get; set; }

        public bool IsInRangeOf(Vector3 position, float range)
        {
            return IsNear(position, range);
        }
    }

    public sealed class Player
    {
        internal Player(Ped character)
        {
            Character = character;
        }

        public Ped Character { get; private set; }
    }
}
