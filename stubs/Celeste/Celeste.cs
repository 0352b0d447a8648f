// A plain stand-in for the game Celeste: its level, session, player and what the mod takes from its art,
// particles, sound and entities, written from what the mod and its example call.
// Particles, displacement and sound belong to the renderer and the sound engine: here they only keep what they were asked.
using System.Reflection;
using Celeste.Mod;
using Celeste.Mod.Entities;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste {
    public class Level : Scene {
        public readonly Session Session = new();
        public readonly ParticleSystem ParticlesFG = new();
        public readonly DisplacementRenderer Displacement = new();

        // Everest's: places an entity of a map, by the class whose [CustomEntity] carries its name, in a level of one room
        public static Entity LoadCustomEntity(EntityData data, Level level) {
            Type type = Everest.Modules.SelectMany(module => module.GetType().Assembly.GetTypes())
                .FirstOrDefault(type => type.GetCustomAttribute<CustomEntityAttribute>()?.ID == data.Name);
            if (type == null) return null;
            // The offset is always zero here, as for a single room at the map's origin.
            var entity = (Entity) Activator.CreateInstance(type, data, Vector2.Zero);
            level.Add(entity);
            return entity;
        }
    }

    public class Session {
        public readonly HashSet<string> Flags = new();

        public void SetFlag(string flag, bool setTo = true) {
            if (setTo) Flags.Add(flag);
            else Flags.Remove(flag);
        }

        public bool GetFlag(string flag) => Flags.Contains(flag);
    }

    public class ParticleSystem {
        public int Emitted { get; private set; }

        public void Emit(ParticleType type, int amount, Vector2 position, Vector2 positionRange, float direction = 0f) => Emitted += amount;
    }

    public class DisplacementRenderer {
        public int Bursts { get; private set; }

        public void AddBurst(Vector2 position, float duration, float radiusFrom, float radiusTo, float alpha) => Bursts++;
    }

    public class Player : Entity {
        // its box, 8 by 11 pixels around its position
        private static readonly Vector2 HalfSize = new(4f, 5.5f);

        public Vector2 Speed;

        public Player(Vector2 position) : base(position) {
        }

        public bool Dead { get; private set; }

        /// <summary>
        /// This ignores direction and only marks the player dead. The game's player also spawns a
        /// dead body.
        /// </summary>
        public void Die(Vector2 direction) {
            Dead = true;
        }

        // as the game's player does, it meets the scene's PlayerColliders with its own box
        public override void Update() {
            base.Update();
            foreach (Entity entity in Scene.Entities)
                foreach (Component component in entity.Components)
                    if (!Dead && component is PlayerCollider collider
                        && entity.Collider?.Collide(entity.Position, Position - HalfSize, Position + HalfSize) == true)
                        collider.OnCollide(this);
        }
    }

    public class PlayerCollider : Component {
        public Action<Player> OnCollide;

        public PlayerCollider(Action<Player> onCollide) {
            OnCollide = onCollide;
        }
    }

    public class EntityData {
        public string Name;
        public Vector2 Position;
    }

    // the particles of the game's refill crystal
    public static class Refill {
        public static ParticleType P_Regen = new(), P_Shatter = new();
    }

    public static class Audio {
        public static readonly List<string> Played = new();

        public static void Play(string path, Vector2 position) => Played.Add(path);
    }

    public static class GFX {
        // the gameplay art, as Everest finds a mod's under Graphics/Atlases/Gameplay
        public static readonly Atlas Game = new(Path.Combine(AppContext.BaseDirectory, "Graphics", "Atlases", "Gameplay"));
    }
}
