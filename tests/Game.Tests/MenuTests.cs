/*
 * Checks the menu path (boot, title, stage select and stage start) plus the back key, the camera
 * letterbox and background motion. Most tests start from a save written by Play.Saved(stageFlag,
 * clears), whose first number is how many stages are unlocked and whose rest are the stages with a
 * full-health clear. Each test reaches the select with the same wait 1, tap start, wait 1.5
 * sequence. It then reads printed lines such as stages shown, stages marked and scroll.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void Launch_loads_the_manager_scene_then_the_title_with_its_music_and_reads_saved_progress()
        {
            var play = new Play(Play.Saved(3, 2));
            // Take(2) makes the order part of the check: the manager scene at build index 26 loads
            // before the title at index 0.
            Assert.Equal(new[] { "load 26 ManagerScene", "load 0 Title" }, play.Log.Take(2));
            play.Do("wait 0.1");
            Assert.Equal("bgm TitleAndStageSelect 0.90", play.Line("bgm"));
            play.Do("wait 1", "tap start", "wait 1.5");
            Assert.Equal("stages shown: 1 2 3", play.Line("stages shown"));
            // Only stage 2 was saved with a full-health clear, so it alone is marked.
            Assert.Equal("stages marked: 2", play.Line("stages marked"));
            Assert.Equal("scroll 0.00", play.Line("scroll"));
        }

        [Fact]
        public void Title_start_fades_to_black_and_opens_the_stage_select()
        {
            var play = new Play();
            play.Do("wait 1", "tap start", "wait 0.25");
            // 0.25 s after the tap the black overlay's alpha, its second field, is partway between
            // 0.2 and 0.8, and the select has not loaded yet.
            Assert.InRange(Play.Num(play.Line("black").Split(' ')[1]), 0.2f, 0.8f);
            Assert.DoesNotContain("load 1 StageSelect", play.Log);
            play.Do("wait 0.5");
            Assert.Contains("load 1 StageSelect", play.Log);
        }

        [Fact]
        public void Stage_select_shows_unlocked_stages_marks_full_health_clears_and_scrolls_to_progress()
        {
            // Ten stages unlocked, with full-health clears on stages 1 and 4.
            var play = new Play(Play.Saved(10, 1, 4));
            play.Do("wait 1", "tap start", "wait 1.5");
            Assert.Equal("stages shown: 1 2 3 4 5 6 7 8 9 10", play.Line("stages shown"));
            Assert.Equal("stages marked: 1 4", play.Line("stages marked"));
            // Button 10 sits at x 2100 in a 1600-wide view over 3000 of scrolling.
            Assert.Equal("scroll 0.43", play.Line("scroll"));
            play.Do("tap stage 11");
            // Stage 11 is beyond the ten unlocked, so no button exists and the phone logs the
            // refused tap.
            Assert.Equal("no button stage 11 on screen", play.Log.Last());
        }

        [Fact]
        public void Stage_22_shows_only_once_stages_1_to_21_all_have_a_full_health_clear()
        {
            // Clears on stages 1 to 20 only, so stage 22 stays hidden even though the flag reaches
            // it, and the scroll sits at its end, 1.00.
            var almost = new Play(Play.Saved(22, Enumerable.Range(1, 20).ToArray()));
            almost.Do("wait 1", "tap start", "wait 1.5");
            Assert.DoesNotContain("22", almost.Line("stages shown").Split(' '));
            Assert.Equal("scroll 1.00", almost.Line("scroll"));

            // A clear on stage 21 completes 1 to 21, and 22 then appears as the last button.
            var all = new Play(Play.Saved(22, Enumerable.Range(1, 21).ToArray()));
            all.Do("wait 1", "tap start", "wait 1.5");
            Assert.EndsWith(" 21 22", all.Line("stages shown"));
            Assert.Equal("stages marked: " + string.Join(" ", Enumerable.Range(1, 21)), all.Line("stages marked"));
        }

        [Fact]
        public void A_stage_button_shows_its_subtitle_and_start_which_loads_that_stage()
        {
            var play = new Play(Play.Saved(3));
            play.Do("wait 1", "tap start", "wait 1.5");
            // Start is hidden until a stage button has been chosen.
            Assert.False(play.Shows("start"));
            play.Do("tap stage 3");
            Assert.Equal("text SubTitle: ステージ3 4たい たおすか 40びょう いきのこれ", play.Line("text SubTitle"));
            play.Do("tap start", "wait 0.25");
            // Start first fades the select music; the load is only logged after a further 0.5 s.
            Assert.Contains("bgm fade TitleAndStageSelect", play.Log);
            play.Do("wait 0.5");
            // Stage 3 loads as build index 4.
            Assert.Contains("load 4 Stage3", play.Log);
        }

        [Fact]
        public void The_phone_back_key_quits_the_game()
        {
            var play = new Play();
            play.Do("wait 0.5", "key escape");
            // Escape stands for the phone back key, and the quit shows up both as a flag and as
            // the last log line.
            Assert.True(play.Phone.Quit);
            Assert.Equal("quit", play.Log.Last());
        }

        [Fact]
        public void The_camera_is_letterboxed_to_16_by_9_on_the_2400_by_1080_screen()
        {
            var play = new Play();
            // 1080 × 16 / 9 = 1920 and 1920 / 2400 = 0.80, so the view is 0.80 wide with a 0.10
            // bar at each side.
            Assert.StartsWith("camera 0.10 0.00 0.80 1.00", play.Line("camera"));
        }

        [Fact]
        public void Background_clouds_drift_left_at_their_scale_and_wrap_round_and_crystals_bob()
        {
            var play = new Play(Play.Saved(3));
            play.Do("wait 0.1");
            var before = play.Things("cloud");
            play.Do("wait 1");
            var after = play.Things("cloud");
            Assert.Equal(3, before.Count);
            foreach (var (a, b) in before.Zip(after))
            {
                // Over one second each cloud moves left by its own X scale, within 0.02, and keeps
                // its height.
                Assert.InRange(a.X - b.X, a.ScaleX - 0.02f, a.ScaleX + 0.02f);
                Assert.Equal(a.Y, b.Y);
            }
            // The fastest cloud crosses the 20-unit span within 40 seconds and comes back at the right.
            var fastest = after.OrderBy(c => -c.ScaleX).First();
            // Drift only lowers X, so a larger X shows the cloud has wrapped round.
            Assert.True(play.Until(() => play.Thing(fastest.Name).X > fastest.X, 40f));
            Assert.InRange(play.Thing(fastest.Name).X, 8.9f, 12f);

            play.Do("tap start", "wait 1.5", "tap stage 3", "tap start", "wait 1");
            var heights = Enumerable.Range(0, 7).Select(_ => { play.Do("wait 1"); return play.Thing("Crystal").Y; }).ToList();
            // Sampled once a second for seven seconds, the crystal stays between 6.5 and 6.625 but
            // varies by more than 0.1, so it moves.
            Assert.All(heights, y => Assert.InRange(y, 6.5f, 6.625f));
            Assert.True(heights.Max() - heights.Min() > 0.1f);
        }
    }
}
