/*
 * Spawns an attack moving right at 120 pixels a second, toward or past a player, and steps the
 * level for one second.
 */
using Celeste;
using Celeste.Mod.YoinkB;
using Microsoft.Xna.Framework;
using Monocle;
using Xunit;

public class YoinkBossAttackTests {
    [Theory]
    [InlineData(0f, true)] // flies into the player
    [InlineData(12f, false)] // passes it by
    public void ShowsOneOfItsSpritesFliesAtItsSpeedAndKillsThePlayerItTouches(float playerY, bool dies) {
        var level = new Level();
        Engine.Scene = level;
        var player = new Player(new Vector2(60f, playerY));
        level.Add(player);
        var speed = new Vector2(120f, 0f);
        YoinkBossAttack attack = YoinkBossAttack.SpawnAttack(Vector2.Zero, speed);

        level.Update();

        Assert.Contains(attack.Sprite.Texture, new[] {
            "objects/YoinkB/BossAttacks/attackblue00", "objects/YoinkB/BossAttacks/attackred00",
            "objects/YoinkB/BossAttacks/attackgreen00", "objects/YoinkB/BossAttacks/attackpurple00"
        });
        // 120 pixels a second over one frame of 1/60 s moves it from the origin to (2, 0).
        Assert.Equal(speed * Engine.DeltaTime, attack.Position);
        // Over 60 frames it reaches x 120, passing x 60, where the player's box spans y -5.5 to
        // 5.5, or 6.5 to 17.5.
        for (int frame = 1; frame < 60; frame++) level.Update();
        Assert.Equal(dies, player.Dead);
    }
}
