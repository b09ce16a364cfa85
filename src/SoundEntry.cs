/*
 * Represents one sound in a list. The list row shows the title right-aligned to the left of its
 * position and the duration in seconds to the right. The detail view shows the title, the
 * description and two tape reels that spin while the sound plays. Update sets hover from the
 * mouse, steps the reel state machine from normal through spinning and settling, fades the entry
 * in after OnSelect, and starts playback when the reels are clicked. reelHoverRect is set by
 * DrawDetails and read by Update, so the reel click area follows the most recent DrawDetails call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace artbook_fna
{
    class SoundEntry
    {
        /// <summary>
        /// Reel animation state: normal is at rest, spinning follows PlaySound, and settling is a
        /// short coast once playback ends.
        /// </summary>
        enum SpinState
        {
            normal,
            spinning,
            settling
        }

        const int TEXTGAP = 16;
        /// <summary>
        /// Milliseconds for the fade-in after OnSelect.
        /// </summary>
        const int SELECTTIME = 300;
        /// <summary>
        /// Milliseconds the reels coast before returning to rest.
        /// </summary>
        const int SETTLETIME = 100;
        /// <summary>
        /// The reels spin for at least this many milliseconds after PlaySound, even for very short
        /// sounds.
        /// </summary>
        const int MIN_PLAYTIME = 100;

        string description;
        string title;

        string displayLength;

        SoundEffect soundFX;
        SoundEffectInstance soundInstance;

        Vector2 position;

        Vector2 titlePos;

        float offset;

        bool hovering;
        bool reelHover;

        float reelRotation1, reelRotation2;

        int selectTimer; float selectLerp;

        int playTimer;

        int settleTimer;

        SpinState spinState;

        SoundState lastPlayState;

        Rectangle reelHoverRect;

        public SoundEntry(Microsoft.Xna.Framework.Content.ContentManager Content, string _description, string _title, string path, Vector2 _pos)
        {
            soundFX = Content.Load<SoundEffect>(path);
            soundInstance = soundFX.CreateInstance();

            description = _description;
            title = _title;

            position = _pos;
            titlePos = position;

            var titleLength = Globals.fontRoundslab20.MeasureString(title);
            // Right-aligns the title so its right edge sits TEXTGAP pixels left of position.
            titlePos.X -= titleLength.X + TEXTGAP;

            // The duration is shown in seconds with two decimals; 2345 ms gives "2.35".
            var durationf = (float)(soundFX.Duration.TotalMilliseconds / 1000.00);
            displayLength = durationf.ToString("0.00");
        }

        public Vector2 getPosition { get { return position; } }
        public bool getHovering { get { return hovering; } }

        public void Update(GameTime gameTime, bool updateHover)
        {
            // The hover area runs from 10 pixels left of the title to 80 pixels past position, is
            // 50 pixels tall, and moves with the scroll offset. When updateHover is false,
            // hovering is always cleared.
            Rectangle textRect = new Rectangle((int)titlePos.X-10, (int)(position.Y-5+offset), (int)(((position.X+80)-titlePos.X )), 50);

            if (textRect.Contains((int)InputManager.getMousePosition.X, (int)InputManager.getMousePosition.Y) && updateHover)
            {
                hovering = true;
            } else
            {
                hovering = false;
            }


            // update reels

            if (soundInstance.State == SoundState.Playing || (spinState == SpinState.spinning && playTimer < MIN_PLAYTIME))
            {
                reelRotation1 += gameTime.ElapsedGameTime.Milliseconds * -0.005f;
                reelRotation2 += gameTime.ElapsedGameTime.Milliseconds * -0.007f;
            } else
            {
                // Settling starts only after the minimum spin time has passed and the instance
                // reports Stopped.
                if (spinState == SpinState.spinning && playTimer >= MIN_PLAYTIME && soundInstance.State == SoundState.Stopped)
                {
                    spinState = SpinState.settling;
                    settleTimer = 0;
                }
            }
            lastPlayState = soundInstance.State;
            // While settling, both reels drift slightly forward for SETTLETIME ms and then return
            // to normal.
            if (spinState == SpinState.settling && playTimer >= MIN_PLAYTIME)
            {
                settleTimer = Math.Min(settleTimer + gameTime.ElapsedGameTime.Milliseconds, SETTLETIME);
                reelRotation1 += gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                reelRotation2 += gameTime.ElapsedGameTime.Milliseconds * 0.001f;
                if (settleTimer >= SETTLETIME)
                {
                    spinState = SpinState.normal;
                }
            } else
            {
                if (spinState == SpinState.spinning)
                {
                    // playTimer counts only during spinning and is capped at MIN_PLAYTIME, which
                    // is the threshold the checks above use.
                    playTimer = Math.Min(playTimer + gameTime.ElapsedGameTime.Milliseconds, MIN_PLAYTIME);
                }
            }

            // Fades the entry in over SELECTTIME ms. selectLerp multiplies every colour in Draw
            // and DrawDetails.
            if (selectTimer < SELECTTIME)
            {
                selectTimer = Math.Min(selectTimer + gameTime.ElapsedGameTime.Milliseconds, SELECTTIME);
                selectLerp = ((float)selectTimer / SELECTTIME);
            }

            // Clicking anywhere in the reel area restarts playback from the beginning.
            if (reelHoverRect.Contains((int)InputManager.getMousePosition.X, (int)InputManager.getMousePosition.Y))
            {
                reelHover = true;

                if (InputManager.GetMouseClick(0))
                {
                    PlaySound();
                }
            } else
            {
                reelHover = false;
            }
        }


        /// <summary>
        /// Gives the reels random starting angles (0 to 358, used as radians by SpriteBatch) and
        /// restarts the fade-in.
        /// </summary>
        public void OnSelect()
        {
            Random rnd = new Random();
            reelRotation1 = rnd.Next(359);
            reelRotation2 = rnd.Next(359);
            selectLerp = 0;
            selectTimer = 0;
        }

        public void StopSound()
        {
            soundInstance.Stop();
            
        }

        public void PlaySound()
        {
            // Stopping first makes Play restart from the beginning. The timers are reset so the
            // minimum spin time applies again.
            soundInstance.Stop();
            soundInstance.Play();
            spinState = SpinState.spinning;
            settleTimer = 0;
            playTimer = 0;
        }

        public void SetOffset(float value)
        {
            offset = value;
        }

        /// <summary>
        /// Colour priority: hover beats selected, and selected beats the default text colour.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, bool selected)
        {
            Color sColor = Globals.COLOR_TEXT;
            if (selected) sColor = Color.Black * 0.8f;

            if (hovering) sColor = Globals.COLOR_TITLE;
            
            spriteBatch.DrawString(Globals.fontRoundslab20, title, titlePos + new Vector2(0, offset), sColor*selectLerp);

            spriteBatch.DrawString(Globals.fontRoboto16, displayLength, position + new Vector2(TEXTGAP, 4) + new Vector2(0, offset), sColor*selectLerp);
        }

        private const int DETAIL_OFFSET = 250;

        public void DrawDetails(GameTime gameTime, SpriteBatch spriteBatch, GraphicsDeviceManager graphicsDevice)
        {
            // Anchors the details at the horizontal centre, 250 pixels above the vertical centre.
            // The anchor is taken from the preferred back buffer size.
            Vector2 origin = new Vector2(graphicsDevice.PreferredBackBufferWidth * 0.5f, ((graphicsDevice.PreferredBackBufferHeight / 2) - DETAIL_OFFSET));

            spriteBatch.DrawString(Globals.fontRoundslab, title, origin, Globals.COLOR_TEXT*selectLerp);
            spriteBatch.DrawString(Globals.fontRoboto, description, origin + new Vector2(0, 210), Globals.COLOR_TEXT * selectLerp);

            Color rColor = Globals.COLOR_TEXT;

            if (reelHover)
            {
                rColor = Globals.COLOR_TITLE;
            }

            // Two 128-pixel reels, the second 160 pixels to the right. They are drawn with origin
            // (64, 64), so each rectangle's X and Y mark the reel's centre.
            Rectangle reelRect1 = new Rectangle((int)origin.X + 64, (int)origin.Y + 140, 128, 128);

            Rectangle reelRect2 = reelRect1;
            reelRect2.X += 160;

            spriteBatch.Draw(Globals.reel, reelRect1, new Rectangle(0, 0, 128, 128), rColor * selectLerp, reelRotation1, new Vector2(64, 64), SpriteEffects.None, 0.5f);
            spriteBatch.Draw(Globals.reel, reelRect2, new Rectangle(0, 0, 128, 128), rColor*selectLerp, reelRotation2, new Vector2(64,64), SpriteEffects.None, 0.5f);

            // Converts the centre-based reel rectangle into a click area covering both reels. With
            // origin (960, 290), the first reel's centre is (1024, 430), and the area spans x
            // 960..1248 and y 366..494.
            reelHoverRect = reelRect1;
            reelHoverRect.X -= 64;
            reelHoverRect.Y -= 64;
            reelHoverRect.Width += 160;
        }
    }
}
