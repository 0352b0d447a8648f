using System;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod.YoinkB;

// we need a lot of these sprites for the boss' projectiles, and it's easier to individualise them this way
public class YoinkBossAttack : Entity {
    /// <summary>
    /// Each instance draws one of these four base paths at random, uniformly, through Calc.Choose.
    /// </summary>
    private string[] fireballSprite = {
        "objects/YoinkB/BossAttacks/attackblue", "objects/YoinkB/BossAttacks/attackred",
        "objects/YoinkB/BossAttacks/attackgreen",
        "objects/YoinkB/BossAttacks/attackpurple"
    };

    public Sprite Sprite;
    public Vector2 speed = Vector2.Zero;

    public YoinkBossAttack(Vector2 position, Vector2 fireballSpeed) : base(position) {
        // we're randomly selecting from a table containing the four possible sprites to use.
        Add(Sprite = new Sprite(GFX.Game, Calc.Choose(Calc.Random, fireballSprite)));

        // 0.08 s per frame, so the idle loop runs at 12.5 frames per second.
        Sprite.AddLoop("idle", "", 0.08f);
        Sprite.Play("idle");
        // Centring the sprite lines it up with the Circle collider, which sits on Position.
        Sprite.CenterOrigin();
        // A radius of 4 gives an 8-pixel-wide hitbox.
        Collider = new Circle(4f);
        Add(new PlayerCollider(OnPlayer));

        // our movement
        speed = fireballSpeed;

        Audio.Play("event:/new_content/game/10_farewell/puffer_reform", Position);
    }
    
    public static YoinkBossAttack SpawnAttack(Vector2 spawnPosition, Vector2 fireballSpeed) {
        YoinkBossAttack attack = new YoinkBossAttack(spawnPosition, fireballSpeed);
        // Engine.Scene must be a Level, because Added() reaches ParticlesFG through
        // SceneAs<Level>().
        Engine.Scene.Add(attack);
        return attack;
    }

    public override void Added(Scene scene) {
        base.Added(scene);
        // Emits 4 particles, spread up to 2 pixels each way around the spawn point.
        SceneAs<Level>().ParticlesFG.Emit(P_YoinkBAttack, 4, Position, Vector2.One * 2f);
    }

    // always move in the specified direction
    public override void Update() {
        base.Update();
        // Speed is in pixels per second, so (120, 0) moves 2 pixels per frame at 60 fps.
        Position += speed * Engine.DeltaTime;
    }

    // you dead
    private void OnPlayer(Player player) {
        // The death direction points from the attack's centre to the player.
        player.Die(Calc.SafeNormalize(player.Position - Position));
    }

    // main attack particles
    public static ParticleType P_YoinkBAttack = new(Refill.P_Regen) {
        SpeedMin = 40.0f,
        SpeedMax = 60.0f,
        ColorMode = ParticleType.ColorModes.Fade,
        Color = Calc.HexToColor("ffffff"),
        Color2 = Calc.HexToColor("ffaeae")
    };
}
