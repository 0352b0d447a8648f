/*
 * Places the boss as the example does and steps the level frame by frame. With a player, it checks
 * that nothing is fired in the first second, the first shot's speed and the order in which flags
 * first appear. With no player, it checks that the routine ends within five seconds with nothing
 * fired.
 */
using System.Collections.Generic;
using System.Linq;
using Celeste;
using Celeste.Mod;
using Celeste.Mod.YoinkB;
using Microsoft.Xna.Framework;
using Monocle;
using Xunit;

public class YoinkBossControllerTests {
    // as the example does: the mod loaded, the boss placed from a map's entity, and the player, if any
    private static (Level, Entity) PlaceBoss(Player player) {
        Everest.Register(new YoinkBModule());
        var level = new Level();
        Engine.Scene = level;
        Entity boss = Level.LoadCustomEntity(new EntityData { Name = "YoinkBossController", Position = new Vector2(160f, 90f) }, level);
        if (player != null) level.Add(player);
        return (level, boss);
    }

    /// <summary>
    /// All is true on an empty list, so a boss with no Coroutine counts as over.
    /// </summary>
    private static bool RoutineOver(Entity boss) => boss.Components.OfType<Coroutine>().All(routine => routine.Finished);

    [Fact]
    public void FiresAtThePlayerAfterItsFirstSecondAndSetsItsFlagsInOrderUpToTheMoonBerry() {
        var player = new Player(new Vector2(240f, 120f));
        (Level level, Entity boss) = PlaceBoss(player);
        for (int frame = 0; frame < 60; frame++) level.Update();
        Assert.Empty(level.Entities.OfType<YoinkBossAttack>());

        var flagsInOrder = new List<string>();
        // This runs 200 seconds at most, so a routine that never ends fails instead of hanging.
        for (int frame = 0; frame < 200 * 60 && !RoutineOver(boss); frame++) {
            level.Update();
            // Only flags not seen before are appended, so the list keeps each flag once, at its
            // first appearance.
            flagsInOrder.AddRange(level.Session.Flags.Except(flagsInOrder));
        }

        Assert.True(RoutineOver(boss));
        // Center is the player's position, (240, 120); from a boss at (160, 90) the offset (80,
        // 30) scales to about (119.8, 44.9).
        Assert.Equal(Vector2.Normalize(player.Center - boss.Position) * 128f, level.Entities.OfType<YoinkBossAttack>().First().speed);
        Assert.Equal(new[] { "YoinkBBossDamaged", "YoinkBossPhaseOneCrumble", "YoinkBBossEnraged", "YoinkBBossFinale", "YoinkBBossMoonBerry" },
            flagsInOrder);
    }

    [Fact]
    public void WithNoPlayerFiresNothing() {
        (Level level, Entity boss) = PlaceBoss(null);
        for (int frame = 0; frame < 5 * 60; frame++) level.Update();

        Assert.True(RoutineOver(boss));
        Assert.Empty(level.Entities.OfType<YoinkBossAttack>());
    }
}
