// A plain stand-in for Monocle, the engine of Celeste: its entities, components, scene and helpers,
// written from what the mod and its example call. Drawing belongs to the renderer and is left out.
using System.Collections;
using Microsoft.Xna.Framework;

namespace Monocle;

public class Entity {
    public Vector2 Position;
    public Collider Collider;
    public readonly List<Component> Components = new();

    public Entity(Vector2 position) {
        Position = position;
    }

    public Scene Scene { get; private set; }

    // colliders here are centred on their entity
    public Vector2 Center => Position;

    /// <summary>
    /// Components here get no reference to their entity, unlike Monocle's.
    /// </summary>
    public void Add(Component component) => Components.Add(component);

    public T SceneAs<T>() where T : Scene => (T) Scene;

    public virtual void Added(Scene scene) {
        Scene = scene;
    }

    public virtual void Awake(Scene scene) {
    }

    public virtual void Update() {
        foreach (Component component in Components) component.Update();
    }
}

public class Component {
    public virtual void Update() {
    }
}

public class Scene {
    public readonly List<Entity> Entities = new();
    private readonly List<Entity> toAdd = new();

    public Scene() {
        Tracker = new Tracker(Entities);
    }

    public Tracker Tracker { get; }

    // as in the engine, an entity joins the scene at the start of its next Update
    public void Add(Entity entity) => toAdd.Add(entity);

    public void Update() {
        Entity[] added = toAdd.ToArray();
        toAdd.Clear();
        Entities.AddRange(added);
        foreach (Entity entity in added) entity.Added(this);
        foreach (Entity entity in added) entity.Awake(this);
        foreach (Entity entity in Entities) entity.Update();
    }
}

public class Tracker {
    private readonly List<Entity> entities;

    public Tracker(List<Entity> entities) {
        this.entities = entities;
    }

    /// <summary>
    /// This finds any entity type. Monocle's tracker only knows types marked [Tracked].
    /// </summary>
    public T GetEntity<T>() where T : Entity => entities.OfType<T>().FirstOrDefault();
}

public static class Engine {
    public static Scene Scene { get; set; }
    /// <summary>
    /// This is fixed at one sixtieth of a second, where the engine's varies with real time and its
    /// time rate.
    /// </summary>
    public static float DeltaTime => 1f / 60f;
}

// runs its routine a step a frame; a float that the routine yields is a wait of that many seconds
public class Coroutine : Component {
    private readonly IEnumerator routine;
    private float wait;

    public Coroutine(IEnumerator routine) {
        this.routine = routine;
    }

    public bool Finished { get; private set; }

    public override void Update() {
        if (Finished) return;
        if (wait > 0f) {
            wait -= Engine.DeltaTime;
            return;
        }
        if (!routine.MoveNext()) Finished = true;
        else if (routine.Current is float seconds) wait = seconds;
    }
}

public static class Calc {
    public static Random Random = new();

    public static T Choose<T>(this Random random, params T[] choices) => choices[random.Next(choices.Length)];

    public static float Range(this Random random, float min, float max) => min + random.NextSingle() * (max - min);

    public static float Angle(Vector2 vector) => MathF.Atan2(vector.Y, vector.X);

    public static Vector2 SafeNormalize(Vector2 vector) => vector == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(vector);

    public static Color HexToColor(this string hex) =>
        new(Convert.ToByte(hex[..2], 16), Convert.ToByte(hex[2..4], 16), Convert.ToByte(hex[4..6], 16));
}

public abstract class Collider {
    // whether this collider, on an entity at the given position, meets the box from min to max
    public abstract bool Collide(Vector2 position, Vector2 min, Vector2 max);
}

public class Circle : Collider {
    public float Radius;

    public Circle(float radius) {
        Radius = radius;
    }

    public override bool Collide(Vector2 position, Vector2 min, Vector2 max) =>
        Vector2.Distance(position, Vector2.Clamp(position, min, max)) < Radius;
}

// the images of a folder, each by its path in it less the extension
public class Atlas {
    private readonly string[] names = Array.Empty<string>();

    public Atlas(string directory) {
        if (Directory.Exists(directory))
            names = Directory.GetFiles(directory, "*.png", SearchOption.AllDirectories)
                .Select(file => Path.ChangeExtension(Path.GetRelativePath(directory, file), null).Replace('\\', '/'))
                .ToArray();
    }

    // the frames of an animation: the images named path and a number, in order
    public List<string> GetAtlasSubtextures(string path) =>
        names.Where(name => name.Length > path.Length && name.StartsWith(path) && name[path.Length..].All(char.IsDigit))
            .Order().ToList();
}

public class Sprite : Component {
    private readonly Atlas atlas;
    private readonly string path;
    private readonly Dictionary<string, List<string>> animations = new();

    public Sprite(Atlas atlas, string path) {
        this.atlas = atlas;
        this.path = path;
    }

    // the atlas image that it shows
    public string Texture { get; private set; }

    public void AddLoop(string id, string path, float delay) => animations[id] = atlas.GetAtlasSubtextures(this.path + path);

    // as in the game, playing a loop with no frames fails
    public void Play(string id) => Texture = animations[id][0];

    // the origin only matters to drawing
    public void CenterOrigin() {
    }
}

public class ParticleType {
    public enum ColorModes { Static, Fade }

    public float SpeedMin, SpeedMax;
    public ColorModes ColorMode;
    public Color Color, Color2;

    public ParticleType() {
    }

    public ParticleType(ParticleType copy) {
        SpeedMin = copy.SpeedMin;
        SpeedMax = copy.SpeedMax;
        ColorMode = copy.ColorMode;
        Color = copy.Color;
        Color2 = copy.Color2;
    }
}
