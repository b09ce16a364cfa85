using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using artbook_fna;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace artbook_tests
{
    /// <summary>
    /// Runs the program as Main does, under Xvfb, one game to a process (MonoGame can't start a
    /// second game in a process): each test starts this assembly again with the name of a
    /// script, which the game steps once a drawn frame. Each number the script yields is a count of
    /// frames to wait. Input goes through the X server with xdotool.
    /// </summary>
    public static class GameRun
    {
        [ModuleInitializer]
        internal static void Setup()
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "base", "data")))
                dir = Path.GetDirectoryName(dir);
            Directory.SetCurrentDirectory(dir);
            if (Environment.GetEnvironmentVariable("ARTBOOK_SCRIPT") == null)
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
        }

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "artbook-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>The settings file's path, as SettingsManager chose it under this process's
        /// $XDG_DATA_HOME.</summary>
        public static string SettingsPath
        {
            get
            {
                return (string)typeof(SettingsManager).GetField("SETTINGS_FILEPATH",
                    BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            }
        }

        /// <summary>
        /// Steps once a drawn frame, after that frame's updates, so that the input sent in one
        /// step has been through the window's events before the next.
        /// </summary>
        class Script : DrawableGameComponent
        {
            readonly IEnumerator<int> steps;
            int wait;
            public Script(Game game, IEnumerator<int> steps) : base(game) { this.steps = steps; }
            public override void Draw(GameTime gameTime)
            {
                if (wait-- > 0) return;
                if (steps.MoveNext()) wait = steps.Current - 1;
                else Game.Exit();
            }
        }

        /// <summary>The child process: runs the named script in a new ScreenManager.</summary>
        public static int Main(string[] args)
        {
            string name = Environment.GetEnvironmentVariable("ARTBOOK_SCRIPT");
            int dot = name.LastIndexOf('.');
            MethodInfo method = Type.GetType(name.Substring(0, dot)).GetMethod(name.Substring(dot + 1),
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                string settings = Environment.GetEnvironmentVariable("ARTBOOK_SETTINGS");
                if (settings != null) File.WriteAllText(SettingsPath, settings);
                using (ScreenManager game = new ScreenManager())
                {
                    IEnumerable<int> steps = (IEnumerable<int>)method.Invoke(null, new object[] { game });
                    game.Components.Add(new Script(game, steps.GetEnumerator()));
                    game.Run();
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return 1;
            }
        }

        /// <summary>
        /// Runs the script in a new process with its own settings folder, where that process
        /// writes the given settings file if any; returns that folder. Fails the test if the
        /// script fails.
        /// </summary>
        public static string Run(Func<ScreenManager, IEnumerable<int>> script, string settings = null)
        {
            string data = NewFolder();
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add("exec");
            info.ArgumentList.Add(typeof(GameRun).Assembly.Location);
            info.Environment["ARTBOOK_SCRIPT"] = script.Method.DeclaringType.FullName + "." + script.Method.Name;
            info.Environment["XDG_DATA_HOME"] = data;
            if (settings != null) info.Environment["ARTBOOK_SETTINGS"] = settings;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process p = Process.Start(info))
            {
                var errors = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(120000), "the game did not end");
                Assert.True(p.ExitCode == 0, output + errors.Result);
            }
            return data;
        }

        /// <summary>Waits, a frame at a time, until the title page is on top.</summary>
        public static IEnumerable<int> UntilTitle(ScreenManager game)
        {
            for (int i = 0; i < 600 && !(Top(game) is TitlePage); i++) yield return 1;
            Assert.IsType<TitlePage>(Top(game));
        }

        public static List<Screen> Screens(ScreenManager game)
        {
            return Field<List<Screen>>(game, "screens");
        }

        public static Screen Top(ScreenManager game)
        {
            return Screens(game).FindLast(s => game.GetIsTopScreen(s));
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Runs xdotool. While a button is held, move with mousemove_relative: the game
        /// does not see an absolute move until the pointer moves again.</summary>
        public static void Xdo(params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdotool");
            foreach (string a in args) info.ArgumentList.Add(a);
            using (Process p = Process.Start(info)) p.WaitForExit();
        }

        public static void MoveTo(ScreenManager game, int x, int y)
        {
            Rectangle bounds = game.Window.ClientBounds;
            Xdo("mousemove", (bounds.X + x).ToString(), (bounds.Y + y).ToString());
        }

        /// <summary>Presses a key or mouse button (1 left, 2 middle, 3 right), holds it for a
        /// few frames and lets it go; a key goes to the game's window.</summary>
        public static IEnumerable<int> Press(string key)
        {
            bool mouse = key.Length == 1 && char.IsDigit(key[0]);
            if (!mouse) Xdo("search", "--name", Globals.WINDOWNAME, "windowfocus");
            Xdo(mouse ? "mousedown" : "keydown", key);
            yield return 3;
            Xdo(mouse ? "mouseup" : "keyup", key);
            yield return 3;
        }

        /// <summary>Holds the left button for some frames, moves by dx, dy and lets go.</summary>
        public static IEnumerable<int> Drag(int dx, int dy, int holdFrames)
        {
            Xdo("mousedown", "1");
            yield return holdFrames;
            Xdo("mousemove_relative", "--", dx.ToString(), dy.ToString());
            yield return 3;
            Xdo("mouseup", "1");
            yield return 2;
        }

        public static IEnumerable<int> Click(ScreenManager game, int x, int y)
        {
            MoveTo(game, x, y);
            yield return 2;
            foreach (int f in Press("1")) yield return f;
        }
    }
}
