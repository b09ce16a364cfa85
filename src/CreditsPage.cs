/*
 * Draws a full-screen credits page with a tinted background, a centred title, five label, name and
 * link rows, and one OK button, all scaled by getTransition. The constructor places the button
 * using the back buffer size at build time. Drawing re-reads that size every frame, so after a
 * resize the text moves but the button does not. Clicking the button or pressing Escape closes the
 * screen through ExitScreen, and Escape also plays ui_click.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
    public class CreditsPage : Screen
    {
        private Button button;

        public CreditsPage()
        {
            // The button sits 32 px left of centre and 230 px below it. A 1280x720 back buffer
            // gives (608, 590).
            int center_height = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight / 2;
            int center_width = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2;

            this.button = new Button(
                new Vector2(center_width - 32, center_height + 230),
                "OK", ButtonCancel, Globals.icon_checkmark);
        }
        public void ButtonCancel(object sender, EventArgs data)
        {
            this.ExitScreen();
        }
        public override void UpdateInput(GameTime gameTime)
        {
            // The third argument tells the button whether this screen is currently the top screen.
            this.button.Update(
                gameTime, Vector2.Zero, Globals.screenManager.GetIsTopScreen(this));

            // Exit back:
            if (InputManager.GetKeyboardClick(Keys.Escape))
            {
                Globals.ui_click.Play();
                this.ExitScreen();
            }
        }

        /* ------------------------------------------------------------------ */
        /*                           Drawing Code                             */
        /* ------------------------------------------------------------------ */
        private void DrawString(string prefix, string text, string url, Vector2 position)
        {
            // The label's measured width becomes its origin, so the label is right-aligned and
            // ends 130 px left of position. The origin's y of 10 raises it by 10 px.
            Vector2 label_length = Globals.fontRoboto.MeasureString(prefix);
            getSpriteBatch.DrawString(
                Globals.fontRoboto, prefix,
                position + new Vector2(-130f, 0f),
                Globals.COLOR_TEXT * getTransition,
                0f,
                new Vector2(label_length.X, 10f), 1f, SpriteEffects.None, 0.5f);

            Vector2 text_length = Globals.fontRoundslab20.MeasureString(text);
            // The name starts 110 px left of position, which leaves a 20 px gap after the
            // right-aligned label.
            Vector2 text_offset = new Vector2(-110f, 0f);
            getSpriteBatch.DrawString(
                Globals.fontRoundslab20, text, position + text_offset,
                Color.Black * 0.8f * getTransition,
                0f,
                new Vector2(0f, 0f),
                1f, SpriteEffects.None, 0.5f);

            // The link starts 10 px after the measured width of the name. An empty url, as in the
            // second row, draws no visible text.
            getSpriteBatch.DrawString(
                Globals.fontRoundslab20, url,
                position + text_offset + new Vector2(text_length.X + 10f, 0f),
                Globals.COLOR_TEXT * getTransition,
                0f,
                new Vector2(0f, 0f),
                1f, SpriteEffects.None, 0.5f);
        }

        public override void Draw2D(GameTime gameTime)
        {
            // Drawing background
            Color BACKGROUND = Globals.COLOR_BACKGROUND * getTransition;
            // Globals.white is stretched over the whole back buffer and tinted by the faded
            // background colour.
            getSpriteBatch.Draw(Globals.white,
                                new Rectangle(0, 0, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth,
                                            getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight),
                                BACKGROUND);

            int center_width = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2;
            int center_height = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight / 2;

            var main_title = "Quadrilateral Cowboy Art Book";
            var title_size = Globals.fontRoboto.MeasureString(main_title);

            // Using half the measured size as the origin centres the title horizontally, 250 px
            // above the screen centre.
            getSpriteBatch.DrawString(Globals.fontRoboto,
                                    main_title,
                                    new Vector2(center_width, center_height - 250), // center of the screen
                                    Globals.COLOR_TEXT * getTransition,
                                    0f,
                                    new Vector2(title_size.X / 2, title_size.Y / 2),
                                    1f, SpriteEffects.None, 0.5f);

            // The rows sit 70 px apart, from 150 px above centre to 130 px below it, and the first
            // row is 100 px under the title.
            DrawString("by", "Northwind Studio", "northwindstudio.example", new Vector2(center_width, center_height - 150));

            DrawString("created by", "Alex Morgan", "", new Vector2(center_width, center_height - 80));

            DrawString("engine", "FNA", "fna-xna.github.io", new Vector2(center_width, center_height - 10));

            DrawString("audio", "Soundsnap", "soundsnap.com", new Vector2(center_width, center_height + 60));

            DrawString("porting", "Sam Rivers", "samrivers.example", new Vector2(center_width, center_height + 130));

            // Drawing buttons
            this.button.Draw2D(gameTime, getSpriteBatch);
        }
    }
}
