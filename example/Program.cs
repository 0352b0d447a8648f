// Does the host's part: loads the mod as Everest does, places its boss (and a player) in a level
// and runs the level at 60 frames a second until the boss's routine is over.
// Usage: BOSS_X BOSS_Y [PLAYER_X PLAYER_Y]
using System.Globalization;
using Celeste;
using Celeste.Mod;
using Celeste.Mod.YoinkB;
using Microsoft.Xna.Framework;
using Monocle;

// Parsing with the invariant culture reads "1.5" the same under any locale; an argument that is
// not a number throws here.
float[] at = args.Select(arg => float.Parse(arg, CultureInfo.InvariantCulture)).ToArray();
if (at.Length < 2) {
    Console.Error.WriteLine("usage: BOSS_X BOSS_Y [PLAYER_X PLAYER_Y]");
    return 1;
}

Everest.Register(new YoinkBModule());
var level = new Level();
Engine.Scene = level;
Entity boss = Level.LoadCustomEntity(new EntityData { Name = "YoinkBossController", Position = new Vector2(at[0], at[1]) }, level);
Player player = at.Length >= 4 ? new Player(new Vector2(at[2], at[3])) : null;
if (player != null) level.Add(player);

var flags = new HashSet<string>();
float time = 0f;
bool dead = false;
// A do-while runs at least one frame before the check. The boss only joins the level at its first
// Update.
do {
    level.Update();
    time += Engine.DeltaTime;
    // Only changes since the last frame are printed. A flag set and cleared within one frame never
    // shows.
    foreach (string flag in level.Session.Flags.Except(flags)) Console.WriteLine($"{time,7:F2}s  {flag} set");
    foreach (string flag in flags.Except(level.Session.Flags)) Console.WriteLine($"{time,7:F2}s  {flag} cleared");
    // This is a copy, because Session.Flags is changed in place.
    flags = new HashSet<string>(level.Session.Flags);
    // The latch reports a death once, not on every later frame.
    if (player is { Dead: true } && !dead) {
        dead = true;
        Console.WriteLine($"{time,7:F2}s  the player died");
    }
} while (boss.Components.OfType<Coroutine>().Any(routine => !routine.Finished));

int fired = level.Entities.OfType<YoinkBossAttack>().Count();
Console.WriteLine(fired == 0 ? $"{time,7:F2}s  over: nothing was fired" : $"{time,7:F2}s  over: {fired} projectiles fired");
return 0;
