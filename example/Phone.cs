/*
 * Hud holds what the current scene's builder registered: buttons, texts, watched parts, stage
 * buttons, and single objects such as the black panel, hero and boss. Phone boots the engine on a
 * fixed screen and platform, then runs typed commands. tap presses a shown button, wait steps the
 * engine in 1/60-second frames, key escape presses Escape, and look prints what Hud and the scene
 * show. Printed lines and audio reports go into Log and, when given, to the echo writer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // What the current scene shows, as its builder registered it.
    static class Hud
    {
        public static readonly List<(string name, Func<bool> shown, Action press)> buttons = new List<(string, Func<bool>, Action)>();
        public static readonly List<Text> texts = new List<Text>();
        public static readonly List<(string kind, Transform part)> watched = new List<(string, Transform)>();
        public static readonly List<(int stage, GameObject button, Func<bool> marked)> stageButtons = new List<(int, GameObject, Func<bool>)>();
        public static Image black;
        public static CanvasGroup continuePanel;
        public static Player hero;
        public static Transform heroBody;
        public static Boss boss;
        public static RectTransform hpBar;
        public static ScrollRect scroll;

        public static void Clear()
        {
            buttons.Clear(); texts.Clear(); watched.Clear(); stageButtons.Clear();
            // Clear empties every list and nulls every single object, so Look and Tap never read
            // entries left from the previous scene.
            black = null; continuePanel = null; hero = null; heroBody = null; boss = null; hpBar = null; scroll = null;
        }

        /// <summary>
        /// shown is re-evaluated from activeInHierarchy at each check, not stored once.
        /// </summary>
        public static void Button(string name, GameObject go, Action press) => buttons.Add((name, () => go.activeInHierarchy, press));
        public static void Watch(string kind, Component part) => watched.Add((kind, part.transform));
    }

    // The phone the game runs on: screen 2400x1080, Android, saved progress in a folder; it plays the
    // game at 60 frames a second and takes typed commands.
    public sealed class Phone
    {
        const float Frame = 1f / 60f;
        static Phone current;
        public readonly List<string> Log = new List<string>();
        readonly TextWriter echo;
        readonly string saveFolder;
        bool bgmPlaying, bgmFading;
        float bgmVolume;

        /// <summary>
        /// The subscription is made once for the type. Reports go to whichever phone booted last
        /// and are dropped before any Boot.
        /// </summary>
        static Phone() => AudioSource.Reported += (source, clip, what) => current?.Heard(source, clip, what);

        public Phone(string saveFolder, TextWriter echo = null)
        {
            this.saveFolder = saveFolder;
            this.echo = echo;
        }

        public bool Quit => Engine.QuitRequested;

        public void Boot()
        {
            // current is set first so that Say and audio reports made during the boot reach this
            // phone.
            current = this;
            Engine.SetScreen(2400, 1080);
            Engine.SetPlatform(RuntimePlatform.Android);
            Engine.SetSaveFolder(saveFolder);
            Scenes.Register();
            Engine.Boot(typeof(TitleManager).Assembly);
        }

        internal static void Say(string line) => current?.Print(line);

        void Print(string line)
        {
            Log.Add(line);
            echo?.WriteLine(line);
        }

        void Heard(AudioSource source, AudioClip clip, string what)
        {
            if (clip == null) return;
            // One-shots print as se. Of the remaining reports, only looping sources count: play
            // records the volume and clears fading, and stop prints only while playing.
            if (what == "oneshot") Print("se " + clip.name);
            else if (!source.loop) return;
            else if (what == "play") { bgmPlaying = true; bgmFading = false; bgmVolume = source.volume; Print($"bgm {clip.name} {F(source.volume)}"); }
            else if (what == "stop" && bgmPlaying) { bgmPlaying = false; Print("bgm stop " + clip.name); }
            else if (what == "volume" && bgmPlaying)
            {
                // A drop below the last volume prints fade once, and bgmVolume keeps tracking.
                // Fading stays set until the next play, so volumes 1.00, 0.80, 0.60 give a single
                // fade line.
                if (source.volume < bgmVolume && !bgmFading) { bgmFading = true; Print("bgm fade " + clip.name); }
                bgmVolume = source.volume;
            }
        }

        public void Do(string command)
        {
            Print("> " + command);
            // The command splits into at most two words, so "tap a b" gives arg "a b". An empty
            // command reaches the default case.
            var words = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words.Length > 0 ? words[0] : "")
            {
                case "tap": Tap(arg); break;
                // float.Parse throws on an empty or malformed argument. Invariant culture keeps
                // the decimal point a dot.
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                // Only "key escape" is recognised, and other keys fall to the default case. One
                // frame is stepped after the press.
                case "key" when arg == "escape": Engine.PressKey(KeyCode.Escape); Wait(Frame); break;
                case "look": Look().ForEach(Print); break;
                default: Print("unknown command: " + command); break;
            }
        }

        void Tap(string name)
        {
            // When no shown button has that name, FirstOrDefault yields a default tuple whose name
            // is null, which the next line tests.
            var button = Hud.buttons.FirstOrDefault(b => b.name == name && b.shown());
            if (button.name == null) Print("no button " + name + " on screen");
            else if (Hud.black != null && Hud.black.gameObject.activeInHierarchy) Print("the screen is covered: " + name + " can't be tapped");
            else button.press();
        }

        void Wait(float seconds)
        {
            // The frame count is seconds divided by 1/60, rounded: wait 0.5 steps 30 frames and
            // wait 0.005 steps none. Stepping stops early once the engine asks to quit.
            for (int i = (int)Math.Round(seconds / Frame); i > 0 && !Quit; i--) Engine.Step(Frame);
            if (Quit) Print("quit");
        }

        static string F(float v) => v.ToString("0.00", CultureInfo.InvariantCulture);
        static string At(Transform t) => $"x {F(t.position.x)} y {F(t.position.y)}";

        public List<string> Look()
        {
            var lines = new List<string>();
            var scene = SceneManager.GetActiveScene();
            lines.Add($"scene {scene.buildIndex} {scene.name} time {F(Time.time)}");
            var bgm = AudioManager.Instance?.GetComponent<AudioSource>();
            lines.Add(bgm != null && bgm.isPlaying ? $"bgm {bgm.clip.name} {F(bgm.volume)}" : "bgm none");
            if (Camera.main is Camera cam)
                lines.Add($"camera {F(cam.rect.x)} {F(cam.rect.y)} {F(cam.rect.width)} {F(cam.rect.height)} background {cam.backgroundColor} at {At(cam.transform)}");
            if (Hud.black != null) lines.Add("black " + (Hud.black.gameObject.activeInHierarchy ? F(Hud.black.color.a) : "off"));
            if (Hud.continuePanel != null) lines.Add("continue " + (Hud.continuePanel.gameObject.activeInHierarchy ? F(Hud.continuePanel.alpha) : "off"));
            lines.Add("buttons: " + string.Join(" ", Hud.buttons.Where(b => b.shown()).Select(b => b.name)));
            foreach (var text in Hud.texts.Where(t => t.gameObject.activeInHierarchy && t.text.Length > 0 && t.color.a > 0f))
                lines.Add($"text {text.name}: {text.text}");
            // heroBody and hpBar are dereferenced whenever hero and boss are set, so builders set
            // each pair together. The boss hp shown is the bar's x scale.
            if (Hud.hero != null)
                lines.Add($"hero {At(Hud.hero.transform)} body {F(Hud.heroBody.localPosition.y)} hearts {Hud.hero.ReturnPlayerHP()}" + (Hud.heroBody.gameObject.activeSelf ? "" : " hidden"));
            if (Hud.boss != null)
                lines.Add($"boss {Hud.boss.name} {At(Hud.boss.transform)} hp {F(Hud.hpBar.localScale.x)}");
            // Only active watched parts are listed, and alpha is added for parts that have a
            // SpriteRenderer.
            foreach (var (kind, part) in Hud.watched.Where(w => w.part.gameObject.activeInHierarchy))
                lines.Add($"{kind} {part.name} {At(part)} scale {F(part.localScale.x)} {F(part.localScale.y)}" +
                    (part.GetComponent<SpriteRenderer>() is SpriteRenderer r ? " alpha " + F(r.color.a) : ""));
            // The stage lines appear only on scenes that registered a scroll view.
            if (Hud.scroll != null)
            {
                lines.Add("stages shown: " + string.Join(" ", Hud.stageButtons.Where(s => s.button.activeInHierarchy).Select(s => s.stage)));
                lines.Add("stages marked: " + string.Join(" ", Hud.stageButtons.Where(s => s.marked()).Select(s => s.stage)));
                lines.Add("scroll " + F(Hud.scroll.horizontalNormalizedPosition));
            }
            return lines;
        }
    }
}
