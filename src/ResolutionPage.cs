/*
 * Lets the player choose a display resolution from a horizontal bar of dots, with one dot for each
 * supported display mode at least 1024 pixels wide. There is also an OK button that closes the
 * screen. The constructor turns the adapter's modes into ResolutionButton objects, and
 * UpdateLayout spaces them evenly along an 800-pixel bar centred on the back buffer. Clicking a
 * dot raises ButtonApply, which resizes the back buffer, resets bloom, lays the bar out again,
 * asks the screen manager to reinitialise all screens and writes settings. Each ResolutionButton
 * runs its own hover animation and click test, and ResolutionEventArgs carries the chosen width
 * and height back to the handler.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace artbook_fna
{
    /// <summary>
    /// Resolution
    /// </summary>
    public class ResolutionPage : Screen
    {
        /// <summary>
        /// Distance in pixels from the first dot to the last.
        /// </summary>
        const int RESBUTTON_BARWIDTH = 800;

        List<ResolutionButton> resolutions;

        Button button;

        public ResolutionPage() : base()
        {
            resolutions = new List<ResolutionButton>();

            // Modes are kept in the order the adapter reports them, and nothing here sorts them or
            // removes duplicates.
            foreach (DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                // filter
                if (mode.Width < 1024) continue;


                // add buttons
                ResolutionButton res = new ResolutionButton(mode.Width, mode.Height, ButtonApply);
                resolutions.Add(res);
            }
            UpdateLayout();
        }

        /// <summary>
        /// Rebuilds the OK button as a new object and repositions every dot, both based on the
        /// current back buffer size.
        /// </summary>
        private void UpdateLayout()
        {
            int button_y = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight/ 2;
            int button_x = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth /2;

            button = new Button(new Vector2(button_x-32, button_y+200), "OK", ButtonCancel, Globals.icon_checkmark); // check

            // arrange buttons

            int dotSpacing = RESBUTTON_BARWIDTH / Math.Max(resolutions.Count-1, 1);

            // The bar starts 400 pixels left of centre and 32 pixels above the middle; at
            // 1920x1080 this is (560, 508).
            Vector2 startPos = new Vector2(getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2
                - (RESBUTTON_BARWIDTH/2), 
                getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight / 2 -32);

            for(int i=0;i!=resolutions.Count;i++)
            {
                resolutions[i].SetPosition(startPos);

                startPos += new Vector2(dotSpacing, 0);
            }
        }

        public void ButtonCancel(object sender, EventArgs data)
        {
            ExitScreen();
        }

        /// <summary>
        /// ApplyChanges must run before UpdateLayout. SetPosition compares each dot against the
        /// back buffer size to mark the active one, so the highlight only moves to the chosen mode
        /// once the new size is in effect.
        /// </summary>
        public void ButtonApply(object sender, ResolutionEventArgs data)
        {
            getGraphicsDevice.PreferredBackBufferWidth = data.resX;
            getGraphicsDevice.PreferredBackBufferHeight = data.resY;
            getGraphicsDevice.ApplyChanges();
            Globals.screenManager.ResetBloom();

            UpdateLayout();
            Globals.screenManager.InitializeAllScreens();

            SettingsManager settingsManager = new SettingsManager();
            settingsManager.WriteSettings();
        }


        public override void UpdateInput(GameTime gameTime)
        {
            // The OK button is driven from UpdateInput, while the dots are driven from Update.
            button.Update(gameTime, Vector2.Zero, Globals.screenManager.GetIsTopScreen(this));

            if (InputManager.GetKeyboardClick(Keys.Escape))
            {
                Globals.ui_click.Play();
                ExitScreen();
            }
        }

        public override void Update(GameTime gameTime)
        {
            for(int i=0;i!=resolutions.Count;i++)
            {
                resolutions[i].Update(gameTime, getGraphicsDevice);
            }
            base.Update(gameTime);
        }

        public override void Draw2D(GameTime gameTime)
        {
            // Covers the whole back buffer with the background colour, faded by the screen's
            // transition value.
            Color fillcolor = Globals.COLOR_BACKGROUND * getTransition;
            getSpriteBatch.Draw(Globals.white, new Rectangle(0, 0, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight),
                fillcolor);

            button.Draw2D(gameTime, getSpriteBatch);


            // draw line
            Vector2 startPos = resolutions[0].getPosition;
            int length = (int)(resolutions[resolutions.Count - 1].getPosition.X - resolutions[0].getPosition.X);
            getSpriteBatch.Draw(Globals.white, new Rectangle((int)startPos.X, (int)startPos.Y, length, 2), Globals.COLOR_TEXT);

            for (int i = 0; i != resolutions.Count; i++)
            {
                resolutions[i].Draw2D(gameTime, getSpriteBatch);
            }
        }
    }

    /// <summary>
    /// A resolution choice on the bar
    /// </summary>
    public class ResolutionButton
    {
        /// <summary>
        /// A hover takes 150 ms to grow to full size and the same time to shrink back.
        /// </summary>
        const int HOVER_MAXTIME = 150;

        private int hoverTimer;
        private float hoverLerp;

        private int resX, resY;
        private Vector2 position;
        private string displayString;

        private OrientedRectangle orientedRectangle;

        private bool isHovering;
        private bool lastHovering;

        private float lastTextSize;
        private float lastDotSize;

        private bool active;

        /// <summary>
        /// The label reads "width x height"; 1280 and 720 give "1280 x 720".
        /// </summary>
        public ResolutionButton(int _resX, int _resY, EventHandler<ResolutionEventArgs> _clickEvent)
        {
            resX = _resX;
            resY = _resY;
            displayString = String.Format("{0} x {1}", resX, resY);

            clickEvent = _clickEvent;
        }

        public Vector2 getPosition { get { return position; } }
        /// <summary>
        /// A private event, set from the constructor argument; Update raises it on click.
        /// </summary>
        event EventHandler<ResolutionEventArgs> clickEvent;

        public void SetPosition(Vector2 _pos)
        {
            position = _pos;
            // The hit area is a 170 by 10 rectangle rotated 0.7 radians about Z. This is the same
            // angle Draw2D uses for the label, so hovering follows the slanted text.
            Quaternion q = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, 0.7f);
            orientedRectangle = new OrientedRectangle(170, 10, q, new Vector3(position.X, position.Y, 0.0f));

            // Marks the dot whose mode equals the current back buffer size. It is recomputed only
            // when SetPosition is called.
            active = (Globals.screenManager.GraphicsDevice.PresentationParameters.BackBufferWidth == resX &&
                Globals.screenManager.GraphicsDevice.PresentationParameters.BackBufferHeight == resY);
        }

        public void Update(GameTime gameTime, GraphicsDeviceManager graphics)
        {
            if (orientedRectangle.Intersects(new Vector3(InputManager.getMousePosition.X, InputManager.getMousePosition.Y, 0.0f)))
            {
                isHovering = true;
                // The timer rises while the mouse is inside and falls while it is outside, clamped
                // to 0..150 ms.
                hoverTimer = Math.Min(hoverTimer + gameTime.ElapsedGameTime.Milliseconds, HOVER_MAXTIME);
            }
            else
            {
                isHovering = false;
                hoverTimer = Math.Max(hoverTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
            }

            // Normalises the timer to 0..1; 75 ms gives 0.5.
            hoverLerp = (float)hoverTimer / HOVER_MAXTIME;
            
            // The rollover sound plays only on the frame the hover starts, not while it continues.
            if(isHovering != lastHovering)
            {
                if (isHovering) Globals.ui_rollover.Play();
                lastHovering = isHovering;
            }

            // A left click while hovering sends this mode's size to the handler, which is
            // ButtonApply on ResolutionPage.
            if(isHovering && InputManager.GetMouseClick(0))
            {
                Globals.ui_click.Play();
                ResolutionEventArgs args = new ResolutionEventArgs();
                args.resX = resX;
                args.resY = resY;
                clickEvent(this, args);
            }
        }

        public void Draw2D(GameTime gameTime, SpriteBatch spritebatch)
        {
            float dotsize, textsize;
            // While hovering, the sizes pop through Helpers.PopLerp and are remembered. After the
            // mouse leaves, they shrink linearly from the remembered sizes back to 1 as hoverLerp
            // falls. For example, leaving with lastDotSize 2 at hoverLerp 0.5 gives a dot scale of
            // 1.5.
            if (isHovering)
            {
                dotsize = Helpers.PopLerp(1f, 2.5f, 2f, hoverLerp);
                textsize = Helpers.PopLerp(1f, 1.3f, 1.2f, hoverLerp);
                lastTextSize = textsize;
                lastDotSize = dotsize;
            } else
            {
                dotsize = MathHelper.Lerp(1, lastDotSize, hoverLerp);
                textsize = MathHelper.Lerp(1, lastTextSize, hoverLerp);
            }


            Color dotColor = Globals.COLOR_TEXT;
            if (active) dotColor = Globals.COLOR_TITLE;

            // The 64x64 dot is drawn around its centre (32, 32), so position is the dot's middle.
            spritebatch.Draw(Globals.dot, position, new Rectangle(0, 0, 64, 64), dotColor, 0, new Vector2(0.5f * 64, 0.5f * 64), dotsize, SpriteEffects.None, 0.5f);

            // The label sits 24 pixels right of the dot and is rotated 0.7 radians, matching the
            // hit rectangle.
            spritebatch.DrawString(Globals.fontRoundslab20, displayString, position+new Vector2(24,0), dotColor, 0.7f, new Vector2(0, 0), textsize, SpriteEffects.None, 0.5f);
        }

    }

    public class ResolutionEventArgs : EventArgs
    {
        public int resX;
        public int resY;

        public ResolutionEventArgs()
        {

        }
    }
}
