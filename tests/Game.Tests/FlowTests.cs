/*
 * Plays whole-game scenarios through Play, which boots the game against a save folder and reads
 * back what it logs and prints. Each test sends taps and waits as text commands, then checks log
 * lines (bgm, se, load) and the current screen lines. Fight steps the game in 0.05-second slices
 * until the scene changes, its time runs out or an until callback returns true. The tutorial test
 * also builds a TutorialText outside any scene and sets its private fields by reflection, so it
 * depends on those field names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FlowTests
    {
        [Fact]
        public void Scenes_play_their_bgm_a_kill_plays_its_sound_and_a_cleared_stage_fades_its_bgm_out()
        {
            var play = new Play(Play.Saved(2));
            play.Do("wait 0.1");
            Assert.Equal("bgm TitleAndStageSelect 0.90", play.Line("bgm"));
            play.Enter(2);
            Assert.Equal("bgm NormalStage 0.90", play.Line("bgm"));
            // Never flies (Danger.None) and punches only when an enemy is in reach; the until
            // callback ends the loop at the first kill sound.
            play.Fight(Danger.None, 15f, punch: Danger.EnemyNear, until: () => play.Log.Contains("se EnemyDied"));
            Assert.Contains("se EnemyDied", play.Log);

            play.Do("tap fly");
            // Polls every 0.05 s for up to 20 s until the clear starts fading the stage music.
            Assert.True(play.Until(() => play.Log.Contains("bgm fade NormalStage"), 20f, 0.05f));
            play.Do("wait 0.45");
            // The third field of the bgm line is the volume, which 0.45 s into the fade has fallen
            // from 0.90 into 0.3 to 0.6.
            Assert.InRange(Play.Num(play.Line("bgm").Split(' ')[2]), 0.3f, 0.6f);
            play.Do("wait 0.5");
            Assert.Equal("bgm none", play.Line("bgm"));
            Assert.Contains("bgm stop NormalStage", play.Log);
        }

        [Fact]
        public void Saved_progress_survives_a_restart()
        {
            var first = new Play();
            first.Enter(1);
            first.Fight(Danger.None, 40f, punch: Danger.EnemyNear);
            Assert.Equal("StageSelect", first.Scene);

            var again = new Play(first.Save);
            again.Do("wait 1", "tap start", "wait 1.5");
            Assert.Equal("stages shown: 1 2", again.Line("stages shown"));
            Assert.Equal("stages marked: 1", again.Line("stages marked"));
        }

        [Fact]
        public void The_tutorial_button_opens_the_tutorial_whose_texts_cycle_and_whose_enemies_can_be_beaten()
        {
            var play = new Play();
            play.Enter(23);
            Assert.Contains("load 24 Tutorial", play.Log);
            var texts = new List<string>();
            // The callback always returns false, so it only records each new text and the loop
            // runs its full 14 s unless the scene changes.
            play.Fight(Danger.None, 14f, punch: Danger.EnemyNear, until: () =>
            {
                var text = play.Line("text TutorialText");
                if (text != null && texts.LastOrDefault() != text) texts.Add(text);
                return false;
            });
            // The fifth text equals the first, so the texts wrap round after the fourth.
            Assert.Equal(new[]
            {
                "text TutorialText: ひだり と みぎ の ボタンで あるく",
                "text TutorialText: とぶ ボタンで とぶ、もういちど おすと おりる",
                "text TutorialText: パンチは ひだりと みぎへ とぶ",
                "text TutorialText: てきに さわると ハートが へる",
                "text TutorialText: ひだり と みぎ の ボタンで あるく",
            }, texts.Take(5));
            Assert.Contains("se EnemyDied", play.Log);
            Assert.Equal("Tutorial", play.Scene);

            // Two strings take turns as well.
            var two = new GameObject("TwoTexts").AddComponent<Text>();
            var cycle = two.gameObject.AddComponent<TutorialText>();
            // If a field name changes, GetField returns null and SetValue throws.
            foreach (var (field, value) in new (string, object)[] { ("secFadeInAndOut", 0.5f), ("intervalFadeOut", 2f), ("arrayTutorialString", new[] { "A", "B" }) })
                typeof(TutorialText).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cycle, value);
            play.Do("wait 3");
            Assert.Equal("B", two.text);
            play.Do("wait 3");
            Assert.Equal("A", two.text);
        }
    }
}
