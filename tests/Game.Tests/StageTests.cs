/*
 * Plays stages 1, 3, 6 and 7 to check the hero's moves, damage, losing and continuing, and the
 * three clear rules: a kill count, a survival time, or whichever comes first. Some tests use
 * scripted taps with exact timings that depend on the stage's enemy schedule. Others use
 * Play.Fight, which stands at home and punches at nearby enemies. Results are read from the hero
 * line, the positions of named parts, the log, and the shown and marked stages back at the select.
 */
using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class StageTests
    {
        /// <summary>
        /// True when the named enemy is on screen (|X| &lt; 8.3), within reach sideways and within
        /// 1 unit of the hero's Y; false when it is not shown. Unlike Danger.EnemyNear, it ignores
        /// the hero's Body height.
        /// </summary>
        internal static bool Near(Play play, string name, float reach)
        {
            var enemy = play.Thing(name);
            var hero = play.Hero();
            return enemy != null && Math.Abs(enemy.X - hero.X) < reach && Math.Abs(enemy.Y - hero.Y) < 1f && Math.Abs(enemy.X) < 8.3f;
        }

        [Fact]
        public void The_hero_punches_one_fist_a_side_walks_up_to_a_pedestal_and_flies_and_lands_with_smoke()
        {
            var play = new Play();
            play.Enter(1);
            play.Do("tap punch", "wait 0.1");
            var right = play.Thing("RightPunch");
            // From the hero's start at x -6.5, one tap sends the left fist further left and the
            // right fist further right at height 0.6.
            Assert.True(play.Thing("LeftPunch").X < -6.5f && right.X > -6.5f && right.Y == 0.6f);
            play.Do("tap punch", "wait 0.05");
            Assert.True(play.Thing("RightPunch").X > right.X);
            play.Do("wait 1");
            // A second later no part of kind punch is left.
            Assert.Empty(play.Things("punch"));

            play.Do("tap fly", "wait 0.2");
            // Flying gives visible smoke below the hero's raised top, Y plus Body.
            Assert.Contains(play.Things("smoke"), s => s.Alpha > 0f && s.Y < play.Hero().Y + play.Hero().Body);
            play.Do("wait 0.7");
            // Body reaches 3 when the rise ends; Fight treats Body above 2.9 or below 0.1 as
            // settled before it punches.
            Assert.Equal(3f, play.Hero().Body);
            play.Do("tap right", "wait 4");
            Assert.Equal(6.5f, play.Hero().X);
            Assert.False(play.Shows("left"));
            play.Do("tap release", "tap fly", "wait 0.8");
            Assert.Equal(0f, play.Hero().Body);
            play.Do("tap left", "wait 0.5", "tap release");
            // Half a second walking left from 6.5 ends near 4.5, checked to one decimal place,
            // about 4 units a second.
            Assert.Equal(4.5f, play.Hero().X, 1);
            Assert.Contains("se Walk", play.Log);
        }

        [Fact]
        public void A_touch_costs_a_heart_with_a_sound_a_camera_shake_and_blinking_and_the_last_costs_the_game()
        {
            var play = new Play();
            play.Enter(1);
            // Standing at the start, an enemy reaches the hero within 15 s; checked every 1/60 s.
            Assert.True(play.Until(() => play.Hero().Hearts == 2, 15f, 1f / 60f));
            Assert.Contains("se PlayerDamaged", play.Log);
            play.Do("wait 0.05");
            // The x after " at x " in the camera line is non-zero 0.05 s after the hit, which
            // shows the shake.
            Assert.NotEqual(0f, Play.Num(play.Line("camera").Split(" at x ")[1].Split(' ')[0]));
            // Sixty frame-length waits, about one second, see the hero both hidden and shown.
            var blinks = Enumerable.Range(0, 60).Select(_ => { play.Do("wait 0.0166"); return play.Hero().Hidden; }).ToList();
            Assert.Contains(true, blinks);
            Assert.Contains(false, blinks);

            Assert.True(play.Until(() => play.Hero().Hearts == 0, 30f, 0.05f));
            Assert.True(play.Until(() => play.Line("continue") == "continue 1.00", 5f));
            // After the last heart the hero is at x -11, and once the continue overlay is at full
            // alpha only continue and back are offered.
            Assert.Equal(-11f, play.Hero().X);
            Assert.Contains("bgm fade NormalStage", play.Log);
            Assert.True(play.Shows("continue") && play.Shows("back") && !play.Shows("punch") && !play.Shows("fly"));
        }

        [Fact]
        public void Continue_restarts_the_stage_with_three_hearts_and_back_returns_to_the_select()
        {
            var play = new Play();
            play.Enter(1);
            // The last heart goes while rising, just after a punch has taken an enemy.
            play.Do("wait 9.55", "tap fly", "wait 0.06667", "tap punch", "wait 1.38333");
            Assert.Equal(0, play.Hero().Hearts);
            // Since(mark) limits later checks to lines logged after the loss.
            var mark = play.Mark;
            play.Do("tap continue", "wait 1.2");
            Assert.Contains("bgm NormalStage 0.90", play.Since(mark));
            // Continue restores the start: x -6.5, y 0.6, on the ground, three hearts.
            Assert.StartsWith("hero x -6.50 y 0.60 body 0.00 hearts 3", play.Line("hero"));
            Assert.Equal("continue off", play.Line("continue"));
            Assert.True(play.Shows("punch"));
            // The first fly rises, and the enemy taken before the loss waits for its start time.
            play.Do("tap fly", "wait 1");
            Assert.Equal(3f, play.Hero().Body);
            play.Do("wait 1.3");
            // 2.3 s after continuing, that enemy is still held at x 10.
            Assert.Equal(10f, play.Thing("RudoruhanaMakka1").X);

            play.Do("tap back", "wait 1");
            Assert.Contains("bgm fade NormalStage", play.Since(mark));
            Assert.Contains("load 1 StageSelect", play.Since(mark));
        }

        [Fact]
        public void Exterminate_clears_at_its_count_sends_living_enemies_off_and_unlocks_without_a_mark_after_a_lost_heart()
        {
            var play = new Play();
            play.Enter(1);
            // A heart lost first means this clear cannot earn a full-health mark.
            Assert.True(play.Until(() => play.Hero().Hearts == 2, 15f, 0.05f));
            var mark = play.Mark;
            // Stops at the third kill counted since mark, which clears stage 1.
            play.Fight(Danger.None, 40f, punch: Danger.EnemyNear, until: () => play.Since(mark).Count(l => l == "se EnemyDied") == 3);
            play.Do("wait 0.05");
            Assert.Contains("bgm fade NormalStage", play.Since(mark));
            var living = play.Things("enemy").Where(e => Math.Abs(e.X) < 9.9f).ToList();
            play.Do("wait 1");
            // Every enemy inside |X| < 9.9 at the clear is further from the centre one second
            // later, so it is moving off.
            Assert.All(living, e => Assert.True(Math.Abs(play.Thing(e.Name).X) > Math.Abs(e.X)));
            Assert.True(play.Until(() => play.Scene == "StageSelect", 6f));
            play.Do("wait 0.5");
            Assert.Equal("stages shown: 1 2", play.Line("stages shown"));
            // Stage 2 unlocks, but nothing is marked because a heart was lost.
            Assert.Equal("stages marked: ", play.Line("stages marked"));
        }

        [Fact]
        public void Survive_clears_after_its_seconds_and_replaying_an_older_stage_keeps_progress()
        {
            // Flag 7 already unlocks stage 7, so clearing stage 6 keeps 1 to 7 shown and only adds
            // its mark.
            var play = new Play(Play.Saved(7));
            play.Enter(6);
            play.Do("wait 22");
            // After 22 s the stage is still running; the survival clear comes within the next 5 s.
            Assert.Equal("Stage6", play.Scene);
            Assert.True(play.Until(() => play.Log.Contains("bgm fade NormalStage"), 5f));
            Assert.True(play.Until(() => play.Scene == "StageSelect", 6f));
            play.Do("wait 0.5");
            Assert.Equal("stages shown: 1 2 3 4 5 6 7", play.Line("stages shown"));
            Assert.Equal("stages marked: 6", play.Line("stages marked"));
        }

        [Fact]
        public void Compound_clears_by_its_count_or_by_its_time_whichever_comes_first()
        {
            var byCount = new Play(Play.Saved(3));
            byCount.Enter(3);
            // Stops at the fourth kill, well before Fight's 38 s limit.
            byCount.Fight(Danger.None, 38f, punch: Danger.EnemyNear, until: () => byCount.Log.Count(l => l == "se EnemyDied") == 4);
            byCount.Do("wait 0.05");
            Assert.Contains("bgm fade NormalStage", byCount.Log);
            Assert.True(byCount.Until(() => byCount.Scene == "StageSelect", 6f));

            var byTime = new Play(Play.Saved(7));
            byTime.Enter(7);
            byTime.Do("tap fly", "wait 37");
            Assert.Equal("Stage7", byTime.Scene);
            Assert.True(byTime.Until(() => byTime.Log.Contains("bgm fade NormalStage"), 5f));
            // With no kill logged, the clear on stage 7 came from its time alone.
            Assert.DoesNotContain("se EnemyDied", byTime.Log);
        }
    }
}
