/*
 * In-game walkthroughs of the sketch gallery and the audio page, each handed to Run and started
 * after UntilTitle. They read private fields and enum state names through Field and reflection, so
 * renaming those members or enum values breaks these tests. The sketch run checks zooming into an
 * image, wrapping, dragging and the bloom preset swap. The audio run checks clip lengths, wrapped
 * selection, clicking a title and that leaving stops every clip.
 */
using System.Collections;
using System.Collections.Generic;
using artbook_fna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;
using static artbook_tests.GameRun;

namespace artbook_tests
{
    public class SketchAndAudioTests
    {
        [Fact]
        public void SketchesPanZoomIntoAClickedImageStepWrappingAndRestoreTheBloomOnLeaving()
        {
            Run(Sketches);
        }

        static string State(ImagePage page)
        {
            return Field<object>(page, "pageState").ToString();
        }

        static IEnumerable<int> Sketches(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            ImagePage page = new ImagePage();
            game.AddScreen(page);
            // Entering the gallery switches bloom to preset 7, and leaving restores preset 6.
            Assert.Same(BloomSettings.PresetSettings[7], game.getBloom.Settings);
            Assert.Equal(19, Field<IList>(page, "conceptImages").Count);
            yield return 60;
            Assert.Equal(Vector2.Zero, page.camera2D.Pos);

            // The first image, 682 wide at zoom 0.3, stands right of the centre.
            MoveTo(game, 742, 360);
            // The mouse sits at 640 + 341 × 0.3 ≈ 742, the first image's centre on a 1280-wide
            // screen. Pressing 1 picks that image, and the zoom pans the camera to 341, its centre
            // in world units.
            yield return 3;
            foreach (int f in Press("1")) yield return f;
            Assert.Equal("zooming", State(page));
            yield return 40;
            Assert.Equal("zoomed", State(page));
            Assert.Equal(new Vector2(341, 0), page.camera2D.Pos);

            foreach (int f in Press("Left")) yield return f;
            yield return 30;
            // Left from the first image wraps to the last of the 19, index 18. The private
            // closest-image lookup is invoked by reflection to confirm this.
            Assert.Equal(18, (int)typeof(ImagePage).GetMethod("GetClosestImageToCamera",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, null));
            foreach (int f in Press("Escape")) yield return f;
            Assert.Equal("zoomOut", State(page));
            yield return 40;
            Assert.Equal("normal", State(page));

            float x = page.camera2D.Pos.X;
            // Dragging the mouse 20 to the left moves the camera to the right, so a drag pulls the
            // view.
            foreach (int f in Drag(-20, 0, 3)) yield return f;
            Assert.True(page.camera2D.Pos.X > x);

            foreach (int f in Press("Escape")) yield return f;
            Assert.Same(BloomSettings.PresetSettings[6], game.getBloom.Settings);
            Assert.IsType<TitlePage>(Top(game));
        }

        [Fact]
        public void AudioListsTheClipsAndPlaysTheChosenOneWrappingAndStopsEveryClipOnLeaving()
        {
            Run(Audio);
        }

        static SoundState Playing(IList entries, int index)
        {
            return Field<SoundEffectInstance>(entries[index], "soundInstance").State;
        }

        static IEnumerable<int> Audio(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            SoundPage page = new SoundPage();
            game.AddScreen(page);
            IList entries = Field<IList>(page, "soundEntries");
            // Each length is shown with two decimals.
            Assert.Equal(new[] { "0.50", "1.25", "2.00" },
                new[] { Field<string>(entries[0], "displayLength"), Field<string>(entries[1], "displayLength"), Field<string>(entries[2], "displayLength") });
            yield return 20;
            // A clip that has never played keeps its reels still.
            Assert.Equal(0f, Field<float>(entries[0], "reelRotation1"));

            // Up from index 0 wraps to the last clip and starts it. Down from there wraps back to
            // 0, stopping clip 2 before clip 0 plays.
            foreach (int f in Press("Up")) yield return f;
            Assert.Equal(2, Field<int>(page, "selectedIndex"));
            Assert.Equal(SoundState.Playing, Playing(entries, 2));
            foreach (int f in Press("Down")) yield return f;
            Assert.Equal(0, Field<int>(page, "selectedIndex"));
            Assert.Equal(SoundState.Stopped, Playing(entries, 2));
            Assert.Equal(SoundState.Playing, Playing(entries, 0));
            yield return 30;

            // The second title ends 16 px left of a third of the width, 50 px below the middle.
            foreach (int f in Click(game, 400, 415)) yield return f;
            Assert.Equal(1, Field<int>(page, "selectedIndex"));
            Assert.Equal(SoundState.Playing, Playing(entries, 1));

            foreach (int f in Press("Escape")) yield return f;
            // Leaving stops every clip, not only the selected one.
            for (int i = 0; i < entries.Count; i++) Assert.Equal(SoundState.Stopped, Playing(entries, i));
            Assert.IsType<TitlePage>(Top(game));
        }
    }
}
