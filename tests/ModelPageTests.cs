/*
 * Drives the model pages through a child game. One script opens a list of props and checks hover,
 * keyboard and drag scrolling, and that a short click opens the viewer. The other opens the viewer
 * from the character list and checks that a drag turns the model, that the wheel zooms and that a
 * key resets the view. It also checks the wireframe and texture views, and stepping through models
 * with keys and buttons.
 */
using System.Collections.Generic;
using artbook_fna;
using Microsoft.Xna.Framework;
using Xunit;
using static artbook_tests.GameRun;

namespace artbook_tests
{
    public class ModelPageTests
    {
        [Fact]
        public void AModelListScrollsHighlightsOpensAModelOnAShortClickAndLeavesOnEscape()
        {
            Run(BrowseList);
        }

        static IEnumerable<int> BrowseList(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            // The path is written with backslashes, as the pages write them.
            ListPage list = new ListPage("base\\data\\props.txt");
            game.AddScreen(list);
            ListEntry[] entries = Field<ListEntry[]>(list, "entries");
            // Entries are laid out along Z. The first sits at 0 and the second at -4000.
            Assert.Equal(4, entries.Length);
            Assert.Equal(0f, entries[0].getModelPosition.Z);
            Assert.Equal(-4000f, entries[1].getModelPosition.Z);
            yield return 40;

            // The middle of the default 1280 x 720 window is over the first entry only.
            MoveTo(game, 640, 360);
            yield return 3;
            Assert.True(entries[0].getHover);
            Assert.False(entries[1].getHover);
            foreach (int f in Press("w")) yield return f;
            foreach (int f in Press("Right")) yield return f;
            Assert.True(entries[0].getModelPosition.Z > 0);
            // Prior is xdotool's name for Page Up.
            foreach (int f in Press("Prior")) yield return f;
            MoveTo(game, 640, 360);
            yield return 3;

            // Reopening the list puts the first entry back at Z 0 before the click.
            list.OnListPageOpen(null, null);
            Assert.Equal(0f, entries[0].getModelPosition.Z);
            // Button 1 is the left button. A press of three frames counts as a short click and
            // opens the hovered entry in the viewer.
            foreach (int f in Press("1")) yield return f;
            TestPage viewer = Assert.IsType<TestPage>(Top(game));
            Assert.Same(entries[0], Field<ListEntry>(viewer, "listEntry"));
            viewer.ButtonExitScreen(null, null);
            yield return 30;

            // A press held past the click time is a drag: it scrolls and opens nothing.
            foreach (int f in Drag(-40, 0, 30)) yield return f;
            // The drag of 30 frames leaves the list on top, and the first entry has moved forward.
            Assert.Same(list, Top(game));
            Assert.True(entries[0].getModelPosition.Z > 0);

            foreach (int f in Press("Escape")) yield return f;
            Assert.IsType<TitlePage>(Top(game));
        }

        [Fact]
        public void TheViewerTurnsZoomsShowsWireframeAndTextureAndStepsThroughTheListWrapping()
        {
            Run(ViewModels);
        }

        static IEnumerable<int> ViewModels(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            ListPage list = new ListPage("base\\data\\characters.txt");
            game.AddScreen(list);
            yield return 40;
            // From the list, the next-model handler opens the first character, Robot, whose
            // polycount reads 12.
            list.OnNextModel(null, null);
            TestPage viewer = Assert.IsType<TestPage>(Top(game));
            Assert.Equal("Robot", Field<ListEntry>(viewer, "listEntry").getTitle);
            Assert.Equal(12, Field<int>(viewer, "polycount"));
            yield return 30;

            object modelViewer = Field<object>(viewer, "modelViewer");
            MoveTo(game, 640, 300);
            yield return 2;
            // A press of two frames with a move turns the model.
            foreach (int f in Drag(60, 20, 2)) yield return f;
            Assert.NotEqual(Matrix.Identity, Field<Matrix>(modelViewer, "modelRotation"));
            Camera camera = Field<Camera>(modelViewer, "camera");
            Assert.Equal(5000f, camera.cameraPosition.X);
            // A single digit is sent as a mouse button, and button 4 is the wheel scrolling up. It
            // brings the camera from 5000 to 4400 on X.
            foreach (int f in Press("4")) yield return f;
            yield return 10;
            Assert.Equal(4400f, camera.cameraPosition.X);
            // After r and 30 frames, both the rotation and the camera are back at their starting
            // values.
            foreach (int f in Press("r")) yield return f;
            yield return 30;
            Assert.Equal(Matrix.Identity, Field<Matrix>(modelViewer, "modelRotation"));
            Assert.Equal(5000f, camera.cameraPosition.X);

            foreach (int f in Press("w")) yield return f;
            Assert.True(Field<bool>(viewer, "wireFrameActive"));
            TextureViewer texture = Field<TextureViewer>(viewer, "textureViewer");
            foreach (int f in Press("t")) yield return f;
            Assert.True(texture.GetActive);
            Assert.Equal("32 x 32", Field<string>(texture, "displaySizeString"));
            // Escape closes only the texture view; the viewer stays on top.
            foreach (int f in Press("Escape")) yield return f;
            Assert.False(texture.GetActive);
            Assert.Same(viewer, Top(game));

            // Right steps to the next entry. The order seen is Robot, Weevil and then Poncho, and
            // the previous-model button goes back to Weevil.
            foreach (int f in Press("Right")) yield return f;
            viewer = Assert.IsType<TestPage>(Top(game));
            Assert.Equal("Weevil", Field<ListEntry>(viewer, "listEntry").getTitle);
            yield return 30;
            viewer.ButtonNextModel(null, null);
            viewer = (TestPage)Top(game);
            Assert.Equal("Poncho", Field<ListEntry>(viewer, "listEntry").getTitle);
            yield return 30;
            viewer.ButtonPrevModel(null, null);
            viewer = (TestPage)Top(game);
            Assert.Equal("Weevil", Field<ListEntry>(viewer, "listEntry").getTitle);
            yield return 30;

            foreach (int f in Press("Escape")) yield return f;
            Assert.Same(list, Top(game));
            // After the viewer closes, the list is on top, and its third entry sits at Z 0, where
            // the first one started.
            Assert.Equal(0f, Field<ListEntry[]>(list, "entries")[2].getModelPosition.Z);
        }
    }
}
