/*
 * Runs pause-menu scripts, each in its own child game started through Run. Every script waits for
 * the title page, pushes a PausePage, and calls its button handlers directly. It then checks the
 * master volume, the button icons, the saved settings file, fullscreen, the back buffer size and
 * the layout. Any failed assertion or exception in a script makes the child exit with 1, which
 * fails the test here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using artbook_fna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;
using static artbook_tests.GameRun;

namespace artbook_tests
{
    public class MenuTests
    {
        [Fact]
        public void ThePauseMenuMutesAndSavesOpensItsPagesClosesOnEscapeAndQuits()
        {
            // After the child exits, its settings folder must hold exactly one settings.txt. The
            // audio toggle runs three times (off, on, off), so the file ends with audio at 0.
            string data = Run(PauseMenu);
            string file = Assert.Single(Directory.GetFiles(data, "settings.txt", SearchOption.AllDirectories));
            string saved = File.ReadAllText(file);
            Assert.Contains("audio = 0", saved);
        }

        static IEnumerable<int> PauseMenu(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            PausePage pause = new PausePage();
            game.AddScreen(pause);
            // The first button is the audio toggle; its texture is checked after each press.
            Button audio = Field<Button[]>(pause, "buttons")[0];
            // Gives the menu frames to come on before its handlers run.
            yield return 20;

            pause.ButtonAudio(null, null);
            Assert.Equal(0f, SoundEffect.MasterVolume);
            Assert.Same(Globals.icon_audio_no, Field<object>(audio, "texture"));
            Assert.Contains("audio = 0", File.ReadAllText(SettingsPath));
            pause.ButtonAudio(null, null);
            Assert.Equal(1f, SoundEffect.MasterVolume);
            Assert.Same(Globals.icon_audio, Field<object>(audio, "texture"));
            // The third press leaves sound off. The outer test checks the saved file for this.
            pause.ButtonAudio(null, null);

            pause.ButtonCredits(null, null);
            Assert.IsType<CreditsPage>(Top(game));
            yield return 20;
            // Only the top page takes the key: the menu below stays open.
            foreach (int f in Press("Escape")) yield return f;
            Assert.Same(pause, Top(game));
            yield return 20;
            pause.ButtonResolution(null, null);
            Assert.IsType<ResolutionPage>(Top(game));
            yield return 20;
            foreach (int f in Press("Escape")) yield return f;
            Assert.Same(pause, Top(game));
            yield return 20;

            // Escape on the menu starts its exit. Title is on top at once, because a leaving page
            // is never the top, but the menu stays in the list until its transition reaches 0.
            foreach (int f in Press("Escape")) yield return f;
            Assert.IsType<TitlePage>(Top(game));
            Assert.Contains(pause, Screens(game));
            yield return 20;
            Assert.DoesNotContain(pause, Screens(game));

            pause = new PausePage();
            game.AddScreen(pause);
            yield return 20;
            // If Quit does not end the run, the script goes on and throws, and the child then
            // exits with 1.
            pause.ButtonQuit(null, null);
            yield return 20;
            throw new Exception("Quit did not end the program");
        }

        [Fact]
        public void FullscreenTogglesAndIsSaved()
        {
            Run(Fullscreen);
        }

        /// <summary>
        /// Turns fullscreen on and then off. Each time it checks both the device manager's flag and
        /// the saved file.
        /// </summary>
        static IEnumerable<int> Fullscreen(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            PausePage pause = new PausePage();
            game.AddScreen(pause);
            yield return 5;
            pause.ButtonFullscreen(null, null);
            Assert.True(game.getGraphicsDevice.IsFullScreen);
            Assert.Contains("fullscreen = True", File.ReadAllText(SettingsPath));
            yield return 5;
            pause.ButtonFullscreen(null, null);
            Assert.False(game.getGraphicsDevice.IsFullScreen);
            Assert.Contains("fullscreen = False", File.ReadAllText(SettingsPath));
        }

        [Fact]
        public void AChosenResolutionIsAppliedLaysEveryScreenOutAgainKeepsTheBloomAndIsSaved()
        {
            Run(Resolution);
        }

        /// <summary>
        /// Opens the resolution page over the menu. With no settings file the game starts at 1280 x
        /// 720, so the one offered mode is not active.
        /// </summary>
        static IEnumerable<int> Resolution(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            PausePage pause = new PausePage();
            game.AddScreen(pause);
            ResolutionPage page = new ResolutionPage();
            game.AddScreen(page);
            IList dots = Field<IList>(page, "resolutions");
            Assert.Single(dots);
            Assert.Equal("1920 x 1080", Field<string>(dots[0], "displayString"));
            Assert.False(Field<bool>(dots[0], "active"));
            // The component is kept so the test can check later that a new one replaced it while
            // keeping the preset.
            BloomComponent bloom = game.getBloom;
            yield return 20;

            // The one mode that Xvfb offers: a click on its dot applies it.
            foreach (int f in Click(game, 240, 328)) yield return f;
            Assert.Equal(1920, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(1080, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            dots = Field<IList>(page, "resolutions");
            Assert.True(Field<bool>(dots[0], "active"));
            Assert.NotSame(bloom, game.getBloom);
            Assert.Same(bloom.Settings, game.getBloom.Settings);
            Rectangle audio = Field<Rectangle>(Field<Button[]>(pause, "buttons")[0], "displayRect");
            // The audio button sits at half the width minus 400: 960 - 400 = 560 at 1920.
            Assert.Equal(1920 / 2 - 400, audio.X);
            Assert.Contains("screenwidth = 1920", File.ReadAllText(SettingsPath));

            // Calls the handler directly with a size that the page does not list. At 1024 the same
            // button moves to 512 - 400 = 112.
            page.ButtonApply(null, new ResolutionEventArgs { resX = 1024, resY = 768 });
            Assert.Equal(1024, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(1024 / 2 - 400, Field<Rectangle>(Field<Button[]>(pause, "buttons")[0], "displayRect").X);
            Assert.Contains("screenheight = 768", File.ReadAllText(SettingsPath));
            yield return 5;
            // Cancel takes the resolution page off and leaves the menu on top.
            page.ButtonCancel(null, null);
            yield return 20;
            Assert.Same(pause, Top(game));
        }
    }
}
