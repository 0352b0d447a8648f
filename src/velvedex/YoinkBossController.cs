/*
 * Runs a fixed boss-fight script as one coroutine on a controller entity placed in the map. Once
 * woken, the controller waits a second and finds the player, then alternates attack patterns with
 * "damaged" and "recovered" beats until it raises a final reward flag. Each attack computes a
 * velocity aimed from the controller's Position toward the player and hands it, with a spawn
 * point, to YoinkBossAttack.SpawnAttack. The session flags it sets are the only state this class
 * exposes to the rest of the level; the shatter particles, sounds and displacement bursts are
 * feedback only. After the player check, the script never branches.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Monocle;
using Celeste;
using Celeste.Mod.Entities;
using Celeste.Mod;

namespace Celeste.Mod.YoinkB {
    /// <summary>
    /// Registers the entity under this name so map data with that entity name is built through the
    /// (EntityData, Vector2) constructor below.
    /// </summary>
    [CustomEntity("YoinkBossController")]
    public class YoinkBossController : Entity {
        /// <summary>
        /// Copies the stock refill shatter particle and overrides its two colors. The field is
        /// static, so every controller instance and every damage beat emits the same particle type.
        /// </summary>
        public static ParticleType P_YoinkBossShatter = new ParticleType(Refill.P_Shatter) {
            Color = "ffdfdf".HexToColor(),
            Color2 = "ffaeae".HexToColor()
        };

        /// <summary>
        /// Reads nothing from the entity data except its position, so placement is the only setting
        /// a map can give this controller.
        /// </summary>
        public YoinkBossController(EntityData data, Vector2 offset)
            : base(data.Position + offset) {
        }

        /// <summary>
        /// Starts the script from Awake rather than the constructor, so the coroutine only begins
        /// once the entity is in a scene and SceneAs&lt;Level&gt;() and Scene.Tracker can be used.
        /// </summary>
        public override void Awake(Scene scene) {
            base.Awake(scene);
            Add(new Coroutine(StartRoutine()));
        }

        /// <summary>
        /// Every yielded float is a wait in seconds before the coroutine resumes. The whole fight
        /// is this one linear method, so reordering blocks changes the timing of everything after
        /// them.
        /// </summary>
        private IEnumerator StartRoutine() {
            // Clears the damaged flag before anything else, so the level starts the fight in the
            // undamaged state even if the flag was left true earlier in the session.
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            yield return 1f;
            // The player is looked up once and the same reference is used for the rest of the
            // fight. If no player exists after the one-second wait, the coroutine ends here and
            // nothing but the flag reset has happened.
            Player player = Scene.Tracker.GetEntity<Player>();
            if (player == null) yield break;

            // First "wake" beat: sound plus a displacement ring. AddBurst takes position,
            // duration, start radius, end radius and alpha, so 60 to 16 is a ring that contracts
            // inward. The recovery beats later reuse the same call.
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            // The angle of the player's velocity at this one moment is stored and reused for every
            // shatter emission to the end. Particles go out at angle ± π/2, perpendicular to that
            // direction; if the player was standing still, the angle is 0 and the particles go
            // straight up and down.
            float angle = Calc.Angle(player.Speed);
            yield return 0.5f;

            // spawnPos is the point every attack is spawned from. It is captured here and
            // refreshed once later; directions are computed from the live Position instead.
            Vector2 spawnPos = Position;
            // playerPos is a snapshot taken at the start of each volley, so all shots in a volley
            // aim at where the player was when it began, not where the player moves to.
            Vector2 playerPos = player.Center;
            for (int i = 0; i < 10; i++) {
                // The aimed part always has length 128; the added term shifts only the horizontal
                // speed. i = 0 shoots straight at the player, and i = 9 adds 135, so a player
                // directly below yields (135, 128). Ten shots 0.05 s apart make a sweep that leans
                // further right over half a second.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 128f + new Vector2(15f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }
            yield return 0.3f;

            playerPos = player.Center;
            for (int i = 0; i < 10; i++) {
                // Mirror of the first sweep: the horizontal offset runs from 0 to -135, so the
                // sweep leans left.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 128f + new Vector2(-15f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }
            yield return 0.3f;

            playerPos = player.Center;
            for (int i = 0; i < 10; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 128f + new Vector2(15f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }
            yield return 0.3f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // Twelve shots whose horizontal offset runs -150 + 45i, from -150 (i = 0) to 345
                // (i = 11). This is a wider, faster sweep than the 15-per-step ones, and shots are
                // only 0.02 s apart.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 128f + new Vector2(-150 + 45 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }
            yield return 0.3f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // Reverse of the previous fan: the offset goes from 150 down to -345.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 128f + new Vector2(150 + -45 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }
            yield return 0.3f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // Same offsets as the fan above it, but the aimed component drops to 80. The
                // horizontal offset therefore dominates more: at i = 0 the shot moves 150 sideways
                // against only 80 toward the player.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(-150 + 45 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }
            yield return 0.1f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // Steeper fan: 180 - 60i runs from 180 to -480 across the twelve shots.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -60 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }
            yield return 0.05f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(-150 + 45 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }
            yield return 0.02f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // These fans run with no pause between them; only the per-shot 0.02 s waits
                // separate the last shot of one from the first of the next.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(150f + -45 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // Mirror of the 60-per-step fan: -180 + 60i runs from -180 to 480.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(-180f + 60 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }

            // First damage beat. It plays the burst sound and sets the damaged flag true, then
            // emits the perpendicular shatter pair and three expanding rings (12→36, 24→48,
            // 36→60). Every later damage beat repeats this same block.
            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 0.5f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            // Recovery beat: the damaged flag goes back to false, with the same sound and
            // contracting ring as the wake beat. Each damage beat is followed by one of these
            // before the next attack.
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            playerPos = player.Center;
            // No wait inside this loop, so all 13 shots spawn in one frame as a single fan. The
            // offsets 144 - 36i run from 144 to -288, so the fan is not centred on the player.
            for (int i = 0; i < 13; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 64f + new Vector2(144f + -36f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.6f;

            playerPos = player.Center;
            for (int i = 0; i < 9; i++) {
                // Nine simultaneous shots with offsets -64..64 in steps of 16. This fan is
                // symmetric, centred on the aimed direction at speed 96.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 96f + new Vector2(-64 + 16 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.6f;

            playerPos = player.Center;
            for (int i = 0; i < 5; i++) {
                // Five simultaneous shots with offsets -32..32, a tight symmetric fan at the full
                // 128 aimed speed.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 128f + new Vector2(-32 + 16 * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 1f;

            for (int i = 0; i < 35; i++) {
                // Unlike the snapshot volleys, this stream re-reads player.Center on every shot,
                // so it follows the player. A random offset of up to ±50 horizontally and ±10
                // vertically is added after normalising, so speed as well as direction varies from
                // shot to shot.
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 128f + new Vector2(
                    Calc.Range(Calc.Random, -50, 50), Calc.Range(Calc.Random, -10, 10));
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }

            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 0.6f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            for (int i = 0; i < 40; i++) {
                // Forty tracking shots 0.07 s apart, taking about 2.8 s. The horizontal jitter of
                // ±150 is large against the aimed speed of 100, so the spread is much wider than
                // the first stream.
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 100f + new Vector2(
                    Calc.Range(Calc.Random, -150, 150), Calc.Range(Calc.Random, -10, 10));
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.07f;
            }

            playerPos = player.Center;
            for (int i = 0; i < 10; i++) {
                // This random burst aims at the snapshot playerPos rather than the live position,
                // unlike the tracking streams around it.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 128f + new Vector2(
                    Calc.Range(Calc.Random, -150, 150), Calc.Range(Calc.Random, -10, 10));
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // Written as a vector sum but equal to 150 - 45i horizontally: 150 down to -345,
                // the same fan as earlier at aimed speed 80.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + (new Vector2(150f, 0) + new Vector2(-45f, 0) * i);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }

            playerPos = player.Center;
            for (int i = 0; i < 10; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 128f + new Vector2(
                    Calc.Range(Calc.Random, -150, 150), Calc.Range(Calc.Random, -10, 10));
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // The offsets 180 - 45i run from 180 to -315, and with no wait inside the loop all
                // twelve shots appear at once.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + (new Vector2(180f, 0) + new Vector2(-45f, 0) * i);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }

            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 0.8f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            // Sets the crumble flag partway through, before the ten-volley barrage, and nothing
            // here clears it again.
            SceneAs<Level>().Session.SetFlag("YoinkBossPhaseOneCrumble", true);
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                // First of ten identical volleys. Each fires twelve shots at once with offsets 180
                // to -315, re-snapshots the player between volleys, and leaves 0.2 s gaps.
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 0.2f;

            playerPos = player.Center;
            for (int i = 0; i < 12; i++) {
                Vector2 speed = Vector2.Normalize(playerPos - Position) * 80f + new Vector2(180f + -45f * i, 0);
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }

            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 2f;
            // Re-reads Position into spawnPos, so from here on attacks spawn wherever the
            // controller is now. That differs from the first capture only if its position was
            // changed elsewhere.
            spawnPos = Position;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            for (int i = 0; i < 150; i++) {
                // 150 shots aimed exactly at the live player position with no jitter, always at
                // speed 64, one every 0.05 s (about 7.5 s).
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }
            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 1.5f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            for (int i = 0; i < 75; i++) {
                // The jitter is added to the target offset before normalising, so the speed stays
                // exactly 64 and only the direction wobbles. With the player 100 units away, ±15
                // turns the shot by up to about 8.5°.
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(
                        Calc.Range(Calc.Random, -15, 15), Calc.Range(Calc.Random, -15, 15))) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }
            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 1.5f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            for (int i = 0; i < 75; i++) {
                // Same pattern with jitter widened to ±20. The following blocks widen it to ±30
                // and then ±35, so each round is less accurate than the last at the same speed.
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -20, 20), 
                    Calc.Range(Calc.Random, -20, 20))) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }

            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 2f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            for (int i = 0; i < 75; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -30, 30), 
                    Calc.Range(Calc.Random, -30, 30))) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }

            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 2.5f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            for (int i = 0; i < 75; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -35, 35), 
                    Calc.Range(Calc.Random, -35, 35))) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }

            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            yield return 3f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            // The enraged flag is set together with a recovery beat and never cleared here. The
            // two beats that follow set the damaged flag false again while it is already false, so
            // they add only sound and rings.
            SceneAs<Level>().Session.SetFlag("YoinkBBossEnraged", true);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 1f;

            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 1f;

            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            for (int i = 0; i < 100; i++) {
                // Jitter of ±300 before normalising usually outweighs the true offset to the
                // player, so shots leave in widely scattered directions at a slow speed of 32.
                // There are 100 of them over about 5 s.
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -300, 300), 
                    Calc.Range(Calc.Random, -300, 300))) * 32f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }

            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", true);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);

            // The longest pause between a damage beat and the next recovery, five seconds.
            yield return 5f;
            Audio.Play("event:/game/05_mirror_temple/seeker_aggro", Position);
            SceneAs<Level>().Session.SetFlag("YoinkBBossDamaged", false);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 6 * 10f, 16f, 0.50f);
            yield return 0.5f;

            for (int i = 0; i < 150; i++) {
                // With ±1000 jitter the aim toward the player barely matters and shots spray in
                // nearly any direction at speed 25; 150 shots at 0.04 s take about 6 s.
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -1000, 1000), 
                    Calc.Range(Calc.Random, -1000, 1000))) * 25f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.04f;
            }

            yield return 1.5f;
            // Five bursts of 20 simultaneous scattered shots, 1.5 s apart, using the same ±1000
            // jitter and speed 25.
            for (int i = 0; i < 20; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -1000, 1000), 
                    Calc.Range(Calc.Random, -1000, 1000))) * 25f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 1.5f;
            for (int i = 0; i < 20; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -1000, 1000), 
                    Calc.Range(Calc.Random, -1000, 1000))) * 25f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 1.5f;
            for (int i = 0; i < 20; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -1000, 1000), 
                    Calc.Range(Calc.Random, -1000, 1000))) * 25f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 1.5f;
            for (int i = 0; i < 20; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -1000, 1000), 
                    Calc.Range(Calc.Random, -1000, 1000))) * 25f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 1.5f;
            for (int i = 0; i < 20; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -1000, 1000), 
                    Calc.Range(Calc.Random, -1000, 1000))) * 25f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }
            yield return 2f;

            for (int i = 0; i < 150; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -1000, 1000), 
                    Calc.Range(Calc.Random, -1000, 1000))) * 25f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.04f;
            }

            yield return 3f;

            for (int i = 0; i < 25; i++) {
                // Seven trains of 25 precisely aimed, tracking shots at speed 64. Across the
                // trains the gap between shots grows from 0.01 s to 0.07 s, so each train is
                // sparser than the one before.
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.01f;
            }
            yield return 0.5f;
            for (int i = 0; i < 25; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.02f;
            }
            yield return 0.5f;
            for (int i = 0; i < 25; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.03f;
            }
            yield return 0.5f;
            for (int i = 0; i < 25; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.04f;
            }
            yield return 0.5f;
            for (int i = 0; i < 25; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.05f;
            }
            yield return 0.5f;
            for (int i = 0; i < 25; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.06f;
            }
            yield return 0.5f;
            for (int i = 0; i < 25; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position) * 64f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
                yield return 0.07f;
            }

            yield return 0.5f;
            // Final beat. Two sounds, shatter and rings play like a damage beat but the damaged
            // flag is not touched; the finale flag is set instead.
            Audio.Play("event:/new_content/game/10_farewell/puffer_splode", Position);
            Audio.Play("event:/game/09_core/iceblock_touch", Position);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle - MathHelper.PiOver2);
            SceneAs<Level>().ParticlesFG.Emit(YoinkBossController.P_YoinkBossShatter, 5, Position, Vector2.One * 4f, angle + MathHelper.PiOver2);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 12f, 36f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 24f, 48f, 0.50f);
            SceneAs<Level>().Displacement.AddBurst(Position, 0.4f, 36f, 60f, 0.50f);
            SceneAs<Level>().Session.SetFlag("YoinkBBossFinale", true);

            // Fifty scattered shots spawned at once at speed 10, the slowest in the fight.
            for (int i = 0; i < 50; i++) {
                Vector2 speed = Vector2.Normalize(player.Center - Position + new Vector2(Calc.Range(Calc.Random, -1000, 1000), 
                    Calc.Range(Calc.Random, -1000, 1000))) * 10f;
                YoinkBossAttack.SpawnAttack(spawnPos, speed);
            }

            // After ten seconds the reward flag is set and the coroutine ends. The enraged,
            // crumble and finale flags are left true.
            yield return 10f;
            SceneAs<Level>().Session.SetFlag("YoinkBBossMoonBerry", true);
        }
    }
}
