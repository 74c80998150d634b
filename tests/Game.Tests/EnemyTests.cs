/*
 * Enters stages through Play, moves time on with commands such as waits and punches, and checks
 * enemies by reading back their positions, scales and alphas and the sound lines logged since a
 * mark. The theory samples one enemy kind for ten seconds and tests its track against fixed
 * numbers; the facts punch single enemies, count their damage and follow a bullet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Within 0.02 either way: 9.99 counts as 10, but 9.97 does not.
        /// </summary>
        static bool Is(float value, float expected) => Math.Abs(value - expected) < 0.02f;

        // Each kind's track over ten seconds of its stage, a point every tenth of a second, while the
        // hero stands at the left pedestal.
        [Theory]
        [InlineData("RudoruhanaMakka", 2)]
        [InlineData("Oogumananoka", 2)]
        [InlineData("Togemodokin", 3)]
        [InlineData("Houdaitatsunoshin", 5)]
        [InlineData("Rakkauo", 5)]
        [InlineData("Rakkonchu", 6)]
        [InlineData("BatIce", 6)]
        [InlineData("Usamiminanoka", 7)]
        [InlineData("Usaminomushi", 7)]
        [InlineData("RudoruhanaMassao", 9)]
        [InlineData("BossWorld4NormalStage", 13)]
        public void Each_enemy_kind_moves_in_its_pattern(string kind, int stage)
        {
            var play = new Play(Play.Saved(stage));
            play.Enter(stage);
            var track = new List<Thing>();
            var backgrounds = new List<string>();
            for (int i = 0; i < 100; i++)
            {
                play.Do("wait 0.1");
                // Takes the first enemy whose name starts with the kind, e.g. RudoruhanaMakka0;
                // First throws if none is present.
                track.Add(play.Things("enemy").First(e => e.Name.StartsWith(kind)));
                // Keeps the camera line's text after " background "; indexing throws if that text
                // is missing.
                backgrounds.Add(play.Line("camera").Split(" background ")[1]);
            }
            var xs = track.Select(t => t.X).ToList();
            var ys = track.Select(t => t.Y).ToList();
            // True when ScaleX takes exactly two signs over the track, that is, the enemy faced
            // both ways; a zero scale would add a third value.
            bool turned = track.Select(t => Math.Sign(t.ScaleX)).Distinct().Count() == 2;
            switch (kind)
            {
                case "RudoruhanaMakka": // crosses from one edge to the other, then turns
                    Assert.All(ys, y => Assert.Equal(0.5f, y));
                    Assert.Contains(xs, x => Is(x, 10f));
                    Assert.Contains(xs, x => Is(x, -10f));
                    Assert.True(turned);
                    break;
                case "Oogumananoka": // walks in half-unit steps along the ground
                    Assert.All(ys, y => Assert.Equal(0.6f, y));
                    Assert.True(xs.Max() - xs.Min() > 5f);
                    break;
                case "Togemodokin": // runs underground to the middle, rises, sinks, runs on
                    Assert.Contains(track, t => Is(t.X, 0f) && Is(t.Y, 0.6f));
                    // Its lowest sampled point is exactly 0, below the 0.6 it rises to.
                    Assert.Equal(0f, ys.Min());
                    Assert.True(xs.Max() - xs.Min() > 9f);
                    break;
                case "Houdaitatsunoshin": // rises from its hole at one spot and sinks again
                    Assert.Single(xs.Distinct());
                    // The one x it keeps is 3 or -3.
                    Assert.Equal(3f, Math.Abs(xs[0]));
                    Assert.Equal(0.5f, ys.Max());
                    Assert.Equal(-1f, ys.Min());
                    break;
                case "Rakkauo": // drops onto the hero's x and rises back
                    Assert.Contains(track, t => Is(t.X, -6.5f) && Is(t.Y, 0.5f));
                    Assert.Equal(10f, ys.Max());
                    break;
                case "Rakkonchu": // falls at one of its spots to a random height and climbs back
                    // The first sample lies 0 or 4 from the middle.
                    Assert.Contains(Math.Abs(xs[0]), new[] { 0f, 4f });
                    Assert.InRange(ys.Min(), 0.6f, 2.5f);
                    Assert.True(ys.Max() > 9.5f);
                    break;
                case "BatIce": // flies at flying height to the middle and back out
                    Assert.All(ys, y => Assert.Equal(3.6f, y));
                    Assert.Contains(xs, x => Is(x, 0f));
                    Assert.Contains(xs, x => Is(Math.Abs(x), 10f));
                    break;
                case "Usamiminanoka": // hops two units at a time
                case "Usaminomushi": // hops a unit and a half at a time
                    float height = kind == "Usamiminanoka" ? 1.5f : 1f;
                    // Usamiminanoka's rise is checked against 1.5 and the other kind's against 1;
                    // the 70% lower bound leaves room for a peak that falls between samples, e.g.
                    // 0.7 to 1.01 for Usaminomushi.
                    Assert.InRange(ys.Max() - ys.Min(), height * 0.7f, height + 0.01f);
                    Assert.True(xs.Max() - xs.Min() > 4f);
                    break;
                case "RudoruhanaMassao": // walks in, jumps the middle three units high, walks out
                    Assert.InRange(ys.Max(), 3f, 3.61f);
                    Assert.Contains(xs, x => Is(Math.Abs(x), 3f));
                    break;
                case "BossWorld4NormalStage": // darkens the sky, then crosses at flying height
                    Assert.All(ys, y => Assert.Equal(3.6f, y));
                    Assert.Contains(xs, x => Is(x, -10f));
                    // At least one sample shows a fully black background with alpha 1.
                    Assert.Contains(backgrounds, b => b.StartsWith("0.00 0.00 0.00 1.00"));
                    break;
            }
        }

        [Fact]
        public void A_punch_kills_a_one_hp_enemy_with_its_death_effect_and_it_comes_back_after_its_reborn_time()
        {
            var play = new Play();
            play.Enter(1);
            // Waits until StageTests.Near holds for this enemy at 2.5.
            Assert.True(play.Until(() => StageTests.Near(play, "RudoruhanaMakka0", 2.5f), 10f, 0.05f));
            var enemy = play.Thing("RudoruhanaMakka0");
            // Mark is the current log position; Since(mark) returns only lines logged after it.
            var mark = play.Mark;
            play.Do("tap punch", "wait 0.2");
            Assert.Contains("se EnemyDied", play.Since(mark));
            var effect = play.Thing("RudoruhanaMakka0Death");
            // The death effect appears within 1 of where the enemy stood and is partly faded 0.2
            // after the punch.
            Assert.InRange(effect.X, enemy.X - 1f, enemy.X + 1f);
            Assert.InRange(effect.Alpha, 0.1f, 0.99f);
            play.Do("wait 1");
            // One second later it has faded out fully.
            Assert.Equal(0f, play.Thing("RudoruhanaMakka0Death").Alpha);

            var parked = play.Thing("RudoruhanaMakka0");
            // The dead enemy is parked 10 from the middle, at an edge.
            Assert.Equal(10f, Math.Abs(parked.X));
            play.Do("wait 0.6");
            Assert.Equal(parked.X, play.Thing("RudoruhanaMakka0").X);
            play.Do("wait 1.2");
            // It is unchanged 0.6 later but has moved 1.8 later, so it comes back between those
            // two times.
            Assert.NotEqual(parked.X, play.Thing("RudoruhanaMakka0").X);
        }

        [Fact]
        public void A_multi_hp_enemy_flashes_under_each_punch_and_dies_at_its_hp()
        {
            var play = new Play(Play.Saved(2));
            play.Enter(2);
            Assert.True(play.Until(() => StageTests.Near(play, "Oogumananoka0", 3f), 12f, 0.05f));
            var mark = play.Mark;
            play.Do("tap punch", "wait 0.25");
            // The first punch makes the damage overlay visible.
            Assert.True(play.Thing("Oogumananoka0Damage").Alpha > 0f);
            play.Do("tap punch", "wait 0.25");
            // Two punches give two damaged sounds and no death; the third punch kills it.
            Assert.Equal(new[] { "se EnemyDamaged", "se EnemyDamaged" }, play.Since(mark).Where(l => l.StartsWith("se Enemy")));
            play.Do("tap punch", "wait 0.25");
            Assert.Equal("se EnemyDied", play.Since(mark).Last(l => l.StartsWith("se Enemy")));
        }

        [Fact]
        public void Houdaitatsunoshins_bullet_flies_at_the_hero_and_a_punch_or_a_hit_cancels_it()
        {
            var play = new Play(Play.Saved(5));
            play.Enter(5);
            Thing bullet = null;
            // The lambda stores each reading in bullet, so once the scale is full bullet holds the
            // reading taken at that moment.
            Assert.True(play.Until(() => (bullet = play.Thing("Houdaitatsunoshin0Bullet")).ScaleX > 0.99f, 10f, 0.05f));
            play.Do("wait 0.2");
            var flying = play.Thing("Houdaitatsunoshin0Bullet");
            // After 0.2 more it is closer to x -6.5.
            Assert.True(Math.Abs(flying.X + 6.5f) < Math.Abs(bullet.X + 6.5f));
            play.Do("tap punch", "wait 0.5");
            // After the punch the bullet sits at y -20 and the enemy has sunk below 0.5.
            Assert.Equal(-20f, play.Thing("Houdaitatsunoshin0Bullet").Y);
            Assert.True(play.Thing("Houdaitatsunoshin0").Y < 0.5f);

            // Waits for the next full-size bullet, which this time is left to hit.
            Assert.True(play.Until(() => play.Thing("Houdaitatsunoshin0Bullet").ScaleX > 0.99f, 10f, 0.05f));
            var hearts = play.Hero().Hearts;
            Thing seen = null;
            Assert.True(play.Until(() =>
            {
                var b = play.Thing("Houdaitatsunoshin0Bullet");
                // A y of -20 ends the wait; until then seen keeps the latest flying reading.
                if (b.Y == -20f) return true;
                seen = b;
                return false;
            }, 8f, 0.05f));
            // The last flying reading was within 1.2 of x -6.5.
            Assert.InRange(seen.X, -7.7f, -5.3f);
            // The hit costs exactly one heart.
            Assert.Equal(hearts - 1, play.Hero().Hearts);
        }
    }
}
