/*
 * Drives each boss stage to its end through Play: Enter loads a save and the stage, FightToZero
 * hands Play.Fight one of the Bosses danger functions and samples the boss's HP bar on every
 * check, and Defeated waits for the defeat and the return to the select. Each danger function maps
 * the hero and the things on screen to a pair: danger while standing, danger while flying. Speed
 * keeps each thing's previous X in a static dictionary shared across functions and tests, so each
 * thing is read once per check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    // When standing and when flying is dangerous, boss by boss, for the hero of Play.Fight.
    static class Bosses
    {
        /// <summary>
        /// Half is scaled by the thing's absolute x scale, so facing does not matter, plus 0.7;
        /// half 1 with ScaleX -2 reaches 2.7 either side. Y must lie strictly between low and high.
        /// </summary>
        static bool Near(Hero h, Thing x, float half, float low, float high) =>
            Math.Abs(x.X - h.X) < half * Math.Abs(x.ScaleX) + 0.7f && x.Y > low && x.Y < high;

        static readonly Dictionary<string, float> last = new Dictionary<string, float>();

        static float Speed(Thing x)
        {
            // A name's first reading gives 0; after that it is the X change since the last call,
            // e.g. 4.0 then 3.8 gives -0.2. The new X is stored before returning, so a second call
            // in the same check gives 0.
            float speed = last.TryGetValue(x.Name, out var before) ? x.X - before : 0f;
            last[x.Name] = x.X;
            return speed;
        }

        static bool Coming(Hero h, Thing x, float reach)
        {
            float dx = x.X - h.X, speed = Speed(x);
            // Being within 1.6 always counts; farther off it counts only while closing in, when dx
            // and speed have opposite signs. Example: dx 3 and speed -0.1 give -0.3 < 0, and 3 <
            // reach 4, so it is coming.
            return Math.Abs(dx) < 1.6f || (dx * speed < 0f && Math.Abs(dx) < reach);
        }

        /// <summary>
        /// First throws when no thing has kind boss.
        /// </summary>
        static Thing Boss(List<Thing> t) => t.First(x => x.Kind == "boss");

        /// <summary>
        /// Standing is dangerous within 3.5 of the boss; flying never is.
        /// </summary>
        public static (bool, bool) World1(Hero h, List<Thing> t) => (Math.Abs(Boss(t).X - h.X) < 3.5f, false);

        public static (bool, bool) World2(Hero h, List<Thing> t) =>
            (t.Any(x => x.Name.Contains("Shadow") && Near(h, x, x.Name.StartsWith("Minus") ? 1f : 0.8f, -1f, 4.5f)), false);

        /// <summary>
        /// Standing danger comes from the boss or a DigParts piece near the hero; flying danger
        /// comes only from BottomParts between heights 2.4 and 4.8.
        /// </summary>
        public static (bool, bool) World3(Hero h, List<Thing> t) =>
            (Near(h, Boss(t), 2.8f, -1f, 3f) || t.Any(x => x.Name.StartsWith("DigParts") && Near(h, x, 0.4f, -1.3f, 3f)),
             t.Any(x => x.Name == "BottomParts" && Near(h, x, 1f, 2.4f, 4.8f)));

        // The boss crosses at the hero's height when it sets off: be up when it sets off, down while
        // it crosses high, and down to punch its weak point.
        public static (bool, bool) World4(Hero h, List<Thing> t)
        {
            var b = Boss(t);
            float speed = Speed(b);
            bool low = b.Y < 1.2f;
            // Still and beyond 9.5 means parked at an edge: a low boss makes standing dangerous, a
            // high one flying.
            if (Math.Abs(speed) < 0.001f && Math.Abs(b.X) > 9.5f) return (low, !low);
            if (Math.Abs(b.X) < 0.05f && !low) return (false, true);
            // Heading outward past 6.5, e.g. speed 0.1 at X 7 gives 7 > 6.5; only standing is
            // dangerous.
            if (Math.Abs(speed) > 0.001f && Math.Sign(speed) * b.X > 6.5f) return (true, false);
            // Otherwise a low boss threatens standing within 4 of the hero, and a high boss
            // threatens flying.
            return low ? (Math.Abs(b.X - h.X) < 4f, false) : (false, true);
        }

        public static (bool, bool) World5(Hero h, List<Thing> t)
        {
            bool low = false, high = false;
            // Only hands that Coming accepts with reach 4 count.
            foreach (var hand in t.Where(x => x.Name.EndsWith("Hand")).Where(x => Coming(h, x, 4f)))
            {
                // Below 2.2 threatens standing and from 2.2 up to 5 flying; a hand at 5 or above
                // threatens neither.
                if (hand.Y < 2.2f) low = true;
                else if (hand.Y < 5f) high = true;
            }
            return (low, high);
        }

        public static (bool, bool) World6(Hero h, List<Thing> t)
        {
            var b = Boss(t);
            var beam = t.First(x => x.Name == "Beam");
            // The boss counts as jumping when it is off-centre by more than 3 or moving, yet
            // within 13 of the middle and below 4.
            bool jumping = (Math.Abs(b.X) > 3f || Math.Abs(Speed(b)) > 0.001f) && Math.Abs(b.X) < 13f && b.Y < 4f;
            // The beam threatens when shown (ScaleY above 0.01), low and within half its width
            // plus 0.8; arms threaten within 1.3 between heights -2.9 and 4. Flying is never
            // dangerous here.
            return (jumping || beam.ScaleY > 0.01f && Math.Abs(beam.X - h.X) < Math.Abs(beam.ScaleX) * 0.5f + 0.8f && beam.Y < 2.5f
                || t.Any(x => (x.Name.StartsWith("Arm") || x.Name == "AnchorArms") && x.Y > -2.9f && x.Y < 4f && Math.Abs(x.X - h.X) < 1.3f), false);
        }

        public static (bool, bool) World7(Hero h, List<Thing> t)
        {
            var b = Boss(t);
            bool near = Math.Abs(b.X - h.X) < 3.5f && b.Y < 5f && b.Y > -1f;
            bool arms = t.Where(x => x.Name.EndsWith("Arm")).Any(x => Coming(h, x, 9f) && x.Y > -0.5f && x.Y < 2.6f);
            // A near boss below 1.7 endangers standing and at 1.7 or above flying; arms coming
            // within reach 9 at low heights endanger standing.
            return (near && b.Y < 1.7f || arms, near && b.Y >= 1.7f);
        }
    }

    public class BossTests
    {
        static Play Enter(int stage)
        {
            // Stage 22 takes a save that also lists stages 1 to 21; every other stage takes
            // Play.Saved of that stage alone.
            var play = new Play(stage == 22 ? Play.Saved(22, Enumerable.Range(1, 21).ToArray()) : Play.Saved(stage));
            play.Enter(stage);
            return play;
        }

        // Fights until the boss's HP bar is empty; each reading of the bar is passed on. The bar
        // starts full and falls in steps; only a continue fills it again.
        static void FightToZero(Play play, Func<Hero, List<Thing>, (bool, bool)> danger, float home = -6.5f, Action<Thing, List<Thing>> seen = null)
        {
            var bar = new List<float>();
            play.Fight(danger, 240f, home, until: () =>
            {
                var things = play.Things();
                var boss = things.Single(t => t.Kind == "boss");
                seen?.Invoke(boss, things);
                bar.Add(boss.Hp);
                return boss.Hp == 0f;
            });
            Assert.Equal(1f, bar[0]);
            Assert.Equal(0f, bar[^1]);
            // Each reading is at most the one before or a refill to 1: 1, 0.8, 1, 0.6 passes, but
            // 0.6 then 0.8 fails.
            Assert.True(bar.Zip(bar.Skip(1)).All(p => p.Second <= p.First || p.Second == 1f));
            // More than three distinct values means at least two steps between 1 and 0.
            Assert.True(bar.Distinct().Count() > 3);
        }

        // At zero the boss or these parts play the defeat, then the stage returns to the select.
        static void Defeated(Play play, params string[] parts)
        {
            // The boss's name joins the given parts; Single throws unless exactly one thing is a
            // boss.
            var names = parts.Append(play.Things("boss").Single().Name).ToList();
            var before = names.Select(play.Thing).ToList();
            // First waits for any of them to differ from the snapshot, then for the StageSelect
            // scene.
            Assert.True(play.Until(() => !names.Select(play.Thing).SequenceEqual(before), 9f));
            Assert.True(play.Until(() => play.Scene == "StageSelect", 11f));
        }

        [Fact]
        public void Boss_1_takes_punches_on_its_weak_point_and_falls()
        {
            var play = Enter(4);
            Assert.Equal("bgm BossStage 0.90", play.Line("bgm"));
            FightToZero(play, Bosses.World1);
            Assert.Contains("se BossWeakDamaged", play.Log);
            Defeated(play);
        }

        [Fact]
        public void Boss_2_shows_its_true_body_after_two_punches_on_its_shadow_and_breaks_apart()
        {
            var play = Enter(8);
            float firstDamageAt = 0f;
            // Records boss Y at the first reading below a full bar; 0 means not yet seen.
            FightToZero(play, Bosses.World2, -3f, (boss, _) => { if (boss.Hp < 1f && firstDamageAt == 0f) firstDamageAt = boss.Y; });
            Assert.InRange(firstDamageAt, 1.2f, 2f);
            Assert.Contains("se BossDamaged", play.Log);
            Defeated(play, "LeftBottomParts", "RightBottomParts");
        }

        [Fact]
        public void Boss_3_sweeps_swings_its_parts_and_raises_spikes_below_its_hp_threshold()
        {
            var play = Enter(12);
            bool spikes = false, swing = false;
            FightToZero(play, Bosses.World3, seen: (boss, things) =>
            {
                spikes |= things.Any(t => t.Name.StartsWith("DigParts") && t.Y > 0f);
                swing |= things.Any(t => t.Name == "BottomParts" && Math.Abs(t.X) > 4f && t.Y > 3f);
            });
            Assert.True(spikes && swing);
            Defeated(play, "LeftEye", "RightEye");
        }

        [Fact]
        public void Boss_4_opens_its_weak_point_only_after_sixteen_lights_on_its_pedestals()
        {
            var play = Enter(16);
            Assert.StartsWith("0.00 0.00 0.00", play.Line("camera").Split(" background ")[1]);
            string lit = null;
            // Keeps the background as it was at the first damage.
            FightToZero(play, Bosses.World4, 0f, (boss, _) => { if (boss.Hp < 1f && lit == null) lit = play.Line("camera").Split(" background ")[1]; });
            // Its first field, the red part, must lie between 0.7 and 0.75.
            Assert.InRange(Play.Num(lit.Split(' ')[0]), 0.7f, 0.75f);
            Defeated(play);
        }

        [Fact]
        public void Boss_5_drops_its_head_when_both_hands_are_beaten()
        {
            var play = Enter(20);
            float headAt = 0f;
            FightToZero(play, Bosses.World5, -5.25f, (boss, _) => { if (boss.Hp < 1f && headAt == 0f) headAt = boss.Y; });
            Assert.InRange(headAt, 0.5f, 1.5f);
            Assert.Contains("se EnemyDamaged", play.Log);
            Defeated(play);
        }

        [Fact]
        public void Boss_6_fires_its_beam_and_lets_the_next_boss_fly_off_when_beaten()
        {
            var play = Enter(21);
            Assert.Equal("bgm LastBossStage 0.90", play.Line("bgm"));
            bool beam = false;
            FightToZero(play, Bosses.World6, seen: (boss, things) => beam |= things.Single(t => t.Name == "Beam").ScaleY > 0.5f);
            Assert.True(beam);
            Defeated(play, "SmallBoss");
        }

        [Fact]
        public void Beating_stage_22_walks_the_hero_into_the_ending_which_types_its_captions_and_returns_to_the_select()
        {
            var play = Enter(22);
            Assert.Equal("bgm UraBossStage 0.90", play.Line("bgm"));
            // The boss seeds the random numbers from the clock; this seed's attacks include the beam.
            UnityEngine.Random.InitState(6);
            // -1 means the boss has not yet been seen above 11.9.
            float beamAtTop = -1f;
            FightToZero(play, Bosses.World7, -5.25f, (boss, things) =>
            {
                if (boss.Y > 11.9f && beamAtTop < 0f) beamAtTop = things.Single(t => t.Name == "Beam").ScaleY;
            });
            // Only the beam attack lifts the boss off the top; its beam waits there at y scale 0.
            Assert.Equal(0f, beamAtTop);
            // After the fight the hero walks to X 11 before the Ending scene loads.
            Assert.True(play.Until(() => play.Hero().X == 11f, 30f));
            Assert.True(play.Until(() => play.Scene == "Ending", 4f));
            play.Do("wait 0.1");
            Assert.Equal("bgm Ending 0.90", play.Line("bgm"));
            play.Do("wait 3");
            var typing = play.Line("text SubTitle: ");
            // Part of the caption is typed: at least one character, but fewer than all.
            Assert.InRange(typing.Length, "text SubTitle: ".Length + 1, "text SubTitle: ぼうけんのおわり".Length - 1);
            Assert.InRange(play.Thing("Hero").X, -10f, -7f);
            Assert.True(play.Until(() => play.Line("text Finish") == "text Finish: おしまい", 30f));
            // When the finish text shows, the hero stands at X 11 again.
            Assert.Equal(11f, play.Thing("Hero").X);
            Assert.Contains("bgm fade Ending", play.Log);
            Assert.True(play.Until(() => play.Scene == "StageSelect", 9f));
        }
    }
}
