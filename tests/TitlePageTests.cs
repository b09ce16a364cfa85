/*
 * Title page walkthroughs driven by simulated keys and mouse: skipping the intro, hovering and
 * clicking category boxes, and opening the pause menu. The page state and hover index are read
 * from private fields by name, so renaming those fields or enum values breaks these checks.
 */
using System.Collections.Generic;
using artbook_fna;
using Xunit;
using static artbook_tests.GameRun;

namespace artbook_tests
{
    public class TitlePageTests
    {
        [Fact]
        public void EnterSkipsTheIntroAHoveredCategoryLightsAndAClickOpensItsPage()
        {
            Run(SkipHoverAndOpen);
        }

        static IEnumerable<int> SkipHoverAndOpen(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            TitlePage title = (TitlePage)Top(game);
            yield return 40;
            // Enter during the intro starts the move to idle. After 130 more yields the page is
            // idle and answers the mouse.
            foreach (int f in Press("Return")) yield return f;
            Assert.Equal("titleTransitionToIdle", Field<object>(title, "titlepageState").ToString());
            yield return 130;
            Assert.Equal("idle", Field<object>(title, "titlepageState").ToString());

            // The Props box stands at the upper right, the Audio box at the upper left.
            MoveTo(game, 980, 110);
            yield return 15;
            // Hovering the Props box sets index 0, and the screen centre lies on no box, giving
            // -1.
            Assert.Equal(0, Field<int>(title, "hoverIndex"));
            MoveTo(game, 640, 360);
            yield return 2;
            Assert.Equal(-1, Field<int>(title, "hoverIndex"));
            foreach (int f in Click(game, 80, 170)) yield return f;
            Assert.IsType<SoundPage>(Top(game));

            ((SoundPage)Top(game)).ButtonExit(null, null);
            yield return 30;
            foreach (int f in Click(game, 980, 110)) yield return f;
            ListPage list = Assert.IsType<ListPage>(Top(game));
            Assert.Equal("Bamboo", Field<ListEntry[]>(list, "entries")[0].getTitle);
        }

        [Fact]
        public void EscapeAndTheMenuButtonOpenThePauseMenuOnceTheIntroIsOver()
        {
            Run(PauseMenu);
        }

        static IEnumerable<int> PauseMenu(ScreenManager game)
        {
            foreach (int f in UntilTitle(game)) yield return f;
            TitlePage title = (TitlePage)Top(game);
            yield return 40;
            // Escape during the intro acts like Enter: it skips toward idle instead of opening the
            // pause menu.
            foreach (int f in Press("Escape")) yield return f;
            Assert.Same(title, Top(game));
            Assert.Equal("titleTransitionToIdle", Field<object>(title, "titlepageState").ToString());
            yield return 130;
            foreach (int f in Press("Escape")) yield return f;
            PausePage pause = Assert.IsType<PausePage>(Top(game));
            pause.ButtonExitScreen(null, null);
            yield return 30;
            Assert.Same(title, Top(game));
            // The menu button sits at the lower left, and clicking it opens the same pause menu as
            // Escape.
            foreach (int f in Click(game, 52, 662)) yield return f;
            Assert.IsType<PausePage>(Top(game));
        }
    }
}
