using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // One boot of the game through the example's phone, with its own save folder, and readers of
    // what it prints.
    sealed class Play
    {
        public readonly Phone Phone;
        public readonly string Save;

        public Play(string save = null)
        {
            Save = save ?? NewFolder();
            Phone = new Phone(Save);
            Phone.Boot();
        }

        static string NewFolder() => Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        // A save folder holding this progress, written by the game's own store.
        public static string Saved(int stageFlag, params int[] specialClears)
        {
            var folder = NewFolder();
            Engine.SetSaveFolder(folder);
            SaveData.SetInt(Data.KEY_STAGEFLAG, stageFlag);
            SaveData.SetList(Data.KEY_SPECIALCLEAR, Enumerable.Range(1, 22).Select(specialClears.Contains).ToList());
            SaveData.Save();
            return folder;
        }

        public List<string> Log => Phone.Log;
        public void Do(params string[] commands) { foreach (var c in commands) Phone.Do(c); }
        public List<string> Look() => Phone.Look();
        public string Line(string start) => Look().FirstOrDefault(l => l.StartsWith(start));
        public bool Shows(string button) => Look().First(l => l.StartsWith("buttons:")).Contains(" " + button);
        public static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        public int Mark => Log.Count;
        public IEnumerable<string> Since(int mark) => Log.Skip(mark);
        public string Scene => Line("scene").Split(' ')[2];

        // Runs the game until the condition holds, checking every step.
        public bool Until(Func<bool> condition, float seconds, float step = 0.1f)
        {
            for (float t = 0f; t < seconds; t += step)
            {
                if (condition()) return true;
                Do("wait " + step.ToString(CultureInfo.InvariantCulture));
            }
            return condition();
        }

        // Title, Start, the stage's button and Start: the stage is on screen and its fade is done.
        public void Enter(int stage) =>
            Do("wait 1", "tap start", "wait 1.5", stage == 23 ? "tap tutorial" : "tap stage " + stage, "tap start", "wait 1.5");

        public Hero Hero()
        {
            var m = Regex.Match(Line("hero x") ?? "", @"hero x (\S+) y (\S+) body (\S+) hearts (\d)( hidden)?");
            return m.Success ? new Hero(Num(m.Groups[1].Value), Num(m.Groups[2].Value), Num(m.Groups[3].Value), int.Parse(m.Groups[4].Value), m.Groups[5].Success) : null;
        }

        // Each watched part on screen now, and the boss with its HP bar.
        public List<Thing> Things(string kind = null) =>
            Look().Select(l => Regex.Match(l, @"^(\w+) (\S+) x (\S+) y (\S+)(?: scale (\S+) (\S+))?(?: alpha (\S+))?(?: hp (\S+))?$"))
                .Where(m => m.Success && (kind == null || m.Groups[1].Value == kind))
                .Select(m => new Thing(m.Groups[1].Value, m.Groups[2].Value, Num(m.Groups[3].Value), Num(m.Groups[4].Value),
                    m.Groups[5].Success ? Num(m.Groups[5].Value) : 1f, m.Groups[6].Success ? Num(m.Groups[6].Value) : 1f,
                    m.Groups[7].Success ? Num(m.Groups[7].Value) : 1f, m.Groups[8].Success ? Num(m.Groups[8].Value) : 0f))
                .ToList();

        public Thing Thing(string name) => Things().FirstOrDefault(t => t.Name == name);

        public void Walk(string side, float x)
        {
            Do("tap " + side);
            Until(() => side == "right" ? Hero().X >= x : Hero().X <= x, 5f, 1f / 60f);
            Do("tap release");
        }

        // A hero who stands at home and punches five times a second, and flies while standing is
        // dangerous and flying is not; a lost game is continued. Ends when the scene changes.
        // Returns the games lost.
        public int Fight(Func<Hero, List<Thing>, (bool low, bool high)> danger, float seconds, float home = -6.5f, Func<Hero, List<Thing>, bool> punch = null, Func<bool> until = null)
        {
            if (home > -6.5f) Walk("right", home);
            var scene = Scene;
            bool up = false;
            int lost = 0;
            for (int i = 0; i < seconds * 20f && Scene == scene && until?.Invoke() != true; i++)
            {
                var hero = Hero();
                if (Line("continue") == "continue 1.00") { lost++; Do("tap continue", "wait 1.2"); up = false; continue; }
                if (hero.Hearts > 0)
                {
                    var things = Things();
                    var (low, high) = danger(hero, things);
                    if ((low && !high) != up) { Do("tap fly"); if (Log[^1] == "> tap fly") up = !up; }
                    if (i % 4 == 0 && (hero.Body < 0.1f || hero.Body > 2.9f) && (punch == null || punch(hero, things))) Do("tap punch");
                }
                Do("wait 0.05");
            }
            return lost;
        }
    }

    static class Danger
    {
        public static (bool, bool) None(Hero hero, List<Thing> things) => (false, false);

        // An enemy within reach on the hero's line.
        public static bool EnemyNear(Hero hero, List<Thing> things) =>
            things.Any(t => t.Kind == "enemy" && Math.Abs(t.X - hero.X) < 3.5f && Math.Abs(t.X) < 8.3f && Math.Abs(t.Y - hero.Y - hero.Body) < 1f);
    }

    record Hero(float X, float Y, float Body, int Hearts, bool Hidden);

    record Thing(string Kind, string Name, float X, float Y, float ScaleX, float ScaleY, float Alpha, float Hp);
}
