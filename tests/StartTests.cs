/*
 * Start-up checks where Run's optional second argument is settings text. With valid text, the game
 * must apply the size and volume, load its assets and leave only the title page. With no file, or
 * with a malformed one, it must keep 1280×720, windowed, at full volume.
 */
using System.Collections.Generic;
using artbook_fna;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static artbook_tests.GameRun;

namespace artbook_tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsEverythingAppliesTheSettingsAndGivesWayToTheTitlePage()
        {
            Run(LoadsAndApplies, "screenwidth = 1024\nscreenheight = 600\nfullscreen = False\naudio = 0\n");
        }

        static IEnumerable<int> LoadsAndApplies(ScreenManager game)
        {
            Assert.Equal(Globals.WINDOWNAME, game.Window.Title);
            Assert.IsType<LoadScreen>(Top(game));
            foreach (int f in UntilTitle(game)) yield return f;
            // The load screen may stay a few rounds after the title appears, so this waits up to
            // 30 before requiring a single screen.
            for (int i = 0; i < 30 && Screens(game).Count > 1; i++) yield return 1;
            Assert.Single(Screens(game));
            Assert.Equal(19, Globals.conceptImage.Length);
            Assert.NotNull(Globals.ui_rollover);
            Assert.NotNull(game.Content.Load<Model>("models\\characters\\weevil\\weevil"));
            Assert.Equal(1024, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(600, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            // The setting audio = 0 mutes all sound through the master volume.
            Assert.Equal(0f, SoundEffect.MasterVolume);
        }

        [Fact]
        public void WithoutASettingsFileOrWithAMalformedOneTheDefaultsStand()
        {
            Run(Defaults);
            // A non-numeric height fails the whole read, so even the valid width of 1024 is not
            // applied.
            Run(Defaults, "screenwidth = 1024\nscreenheight = wide\nfullscreen = False\naudio = 0\n");
        }

        static IEnumerable<int> Defaults(ScreenManager game)
        {
            yield return 1;
            Assert.Equal(1280, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.False(game.getGraphicsDevice.IsFullScreen);
            Assert.Equal(1f, SoundEffect.MasterVolume);
        }
    }
}
