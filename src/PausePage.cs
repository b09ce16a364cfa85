/*
 * Builds a pause menu of six buttons laid out in one horizontal row just above the vertical centre
 * of the back buffer. The Audio, Fullscreen, Resolution and Credits buttons step right from a left
 * margin, and the OK and Quit buttons step left from a right margin. The constructor creates the
 * buttons with their handlers and starting icons, and Initialize recomputes every position from
 * the current back buffer size without rebuilding anything. Update and Draw2D forward the frame to
 * each button in turn. The audio and fullscreen toggles apply the change first and then write
 * settings through a new SettingsManager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace artbook_fna
{
    /// <summary>
    /// Pause menu
    /// </summary>
    public class PausePage : Screen
    {
        /// <summary>
        /// Horizontal step between neighbouring buttons. The third and fourth left-hand offsets are
        /// written as the literals 180 and 270, which are two and three steps, so changing this
        /// constant alone spaces the row unevenly.
        /// </summary>
        const int BUTTON_GAP = 90;
        /// <summary>
        /// The row spans this many pixels either side of the horizontal centre. For example, a
        /// 1920-wide back buffer gives a leftMargin of 560 and a rightMargin of 1360.
        /// </summary>
        const int MARGIN_MAX = 400;

        private Button[] buttons;

        public PausePage()
        {
            // Six fixed slots. Update, Draw2D and Initialize touch every slot, so each one must be
            // filled below.
            buttons = new Button[6];

            // calculate positions

            int buttonY = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight / 2;
            // Raises the row 16 pixels above centre; a 1080-high back buffer gives buttonY = 524.
            buttonY -= 16;
            int leftMargin = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2 -
                MARGIN_MAX;

            int rightMargin = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth/ 2 +
                MARGIN_MAX;

            // position buttons

            if (SoundEffect.MasterVolume <= 0)
            {
                // The starting icon reflects the current master volume: a volume of zero or less
                // shows the muted icon.
                buttons[0] = new Button(new Vector2(leftMargin, buttonY), "Audio", ButtonAudio, Globals.icon_audio_no);
            } else
            {
                buttons[0] = new Button(new Vector2(leftMargin, buttonY), "Audio", ButtonAudio, Globals.icon_audio);
            }

            buttons[1] = new Button(new Vector2(leftMargin + BUTTON_GAP, buttonY), "Fullscreen", ButtonFullscreen, Globals.icon_fullscreen);
            buttons[2] = new Button(new Vector2(leftMargin + 180, buttonY), "Resolution", ButtonResolution, Globals.icon_resolution);
            buttons[3] = new Button(new Vector2(leftMargin + 270, buttonY), "Credits", ButtonCredits, Globals.icon_question);

            // These buttons are anchored to the right margin; at 1920 wide, OK sits at x 1180 and
            // Quit at x 1270.
            buttons[4] = new Button(new Vector2(rightMargin-180, buttonY), "OK", ButtonExitScreen, Globals.icon_checkmark); // check mark
            buttons[5] = new Button(new Vector2(rightMargin- BUTTON_GAP, buttonY), "Quit", ButtonQuit, Globals.icon_close); // close icon
            buttons[5].displaycolor = new Color(160, 0, 0);

            // Runs the same position calculation again through ForcePosition, so the buttons end
            // up where the constructor already placed them.
            Initialize();
        }

        /// <summary>
        /// Recomputes the row from the current back buffer size and moves the existing buttons,
        /// leaving their icons, colours and handlers untouched.
        /// </summary>
        public override void Initialize()
        {
            // calculate positions

            int buttonY = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight / 2;
            buttonY -= 16;
            int leftMargin = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2 -
                MARGIN_MAX;

            int rightMargin = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2 +
                MARGIN_MAX;

            // position buttons

            buttons[0].ForcePosition(new Vector2(leftMargin, buttonY));
            buttons[1].ForcePosition(new Vector2(leftMargin + BUTTON_GAP, buttonY));
            buttons[2].ForcePosition(new Vector2(leftMargin + 180, buttonY));
            buttons[3].ForcePosition(new Vector2(leftMargin + 270, buttonY));
            buttons[4].ForcePosition(new Vector2(rightMargin-180, buttonY));
            buttons[5].ForcePosition(new Vector2(rightMargin - BUTTON_GAP,  buttonY));
        }

        public void ButtonCredits(object sender, EventArgs data)
        {
            Globals.screenManager.AddScreen(new CreditsPage());
        }

        /// <summary>
        /// Audio is a two-state toggle. Any volume above zero counts as on and is set to 0, and
        /// zero is set back to full volume (1). The icon is swapped to match before settings are
        /// written.
        /// </summary>
        public void ButtonAudio(object sender, EventArgs data)
        {
            if (SoundEffect.MasterVolume > 0)
            {
                SoundEffect.MasterVolume = 0.0f;
                buttons[0].SetIcon(Globals.icon_audio_no);
            } else
            {
                SoundEffect.MasterVolume = 1.0f;
                buttons[0].SetIcon(Globals.icon_audio);
            }

            SettingsManager setmanager = new SettingsManager();
            setmanager.WriteSettings();
        }

        public void ButtonFullscreen(object sender, EventArgs data)
        {
            // ApplyChanges runs before WriteSettings, so the new fullscreen mode is already in
            // effect when settings are written.
            getGraphicsDevice.IsFullScreen = !getGraphicsDevice.IsFullScreen;
            getGraphicsDevice.ApplyChanges();

            SettingsManager manager = new SettingsManager();
            manager.WriteSettings();
        }

        public void ButtonResolution(object sender, EventArgs data)
        {
            Globals.screenManager.AddScreen(new ResolutionPage());
        }

        public void ButtonExitScreen(object sender, EventArgs data)
        {
            ExitScreen();
        }

        public void ButtonQuit(object sender, EventArgs data)
        {
            Globals.screenManager.Exit();
        }

        public override void Update(GameTime gameTime)
        {
            // Each button is told whether this page is the top screen; the Credits and Resolution
            // handlers push other screens through AddScreen.
            for(int i=0;i!=buttons.Length;i++)
            {
                buttons[i].Update(gameTime, Vector2.Zero, Globals.screenManager.GetIsTopScreen(this));
            }
            base.Update(gameTime);
        }

        public override void UpdateInput(GameTime gameTime)
        {
            // Escape closes the page like the OK button and plays the click sound itself.
            if (InputManager.GetKeyboardClick(Keys.Escape))
            {
                Globals.ui_click.Play();
                ExitScreen();
            }
        }

        public override void Draw2D(GameTime gameTime)
        {
            for(int i=0;i!=buttons.Length;i++)
            {
                buttons[i].Draw2D(gameTime, getSpriteBatch);
            }
        }
    }
}
