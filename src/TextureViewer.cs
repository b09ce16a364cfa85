/*
 * Shows a model's texture as an overlay. The picture is scaled to fit the screen, framed by a
 * white border, placed over a dimmed full-screen backdrop and captioned with its pixel size. The
 * constructor takes the folder part of the model path, lists the files under "base" in that
 * folder, picks the main texture and computes every rectangle once from the back buffer size at
 * that moment. Toggle flips visibility, and Update fades the overlay over 200 ms and closes it
 * when the picture is clicked. Draw2D draws nothing while fully faded out or when no texture was
 * found.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace artbook_fna
{
    public class TextureViewer
    {
        const int BORDERSIZE = 8;

        Rectangle fillRect; // background
        Rectangle borderRect; // border
        Rectangle displayRectangle; // actual picture

        Texture2D skinTexture;

        string displaySizeString;
        Vector2 stringPos;

        const int ACTIVE_LERPTIME = 200;
        bool active;
        int activeTimer;
        float activeLerp;

        public TextureViewer(string modelpath, ContentManager content)
        {
            // find path
            int lastindex = modelpath.LastIndexOf("\\");
            string folder = modelpath.Substring(0, lastindex);
            if(Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                folder = folder.Replace("\\", "/");
            }

            string[] files = Directory.GetFiles(Path.Combine("base",folder));

            int mainskin = GetMainTexture(files, content);

            // When no file qualifies, construction stops here and skinTexture stays null; Draw2D
            // checks for this.
            if (mainskin < 0) return;

            string loadSkin = files[mainskin];
            // Drops the five characters of "base" plus its separator that GetFiles prefixes to
            // every path.
            loadSkin = loadSkin.Remove(0, 5); // remove base from path
            skinTexture = content.Load<Texture2D>(loadSkin);

            // scale down

            int screenheight = Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight -190;
            int screenwidth = Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth - 200;
            int textureWidth = skinTexture.Width;
            int textureHeight = skinTexture.Height;


            // Fits the texture into the back buffer minus 200 pixels of width and 190 of height,
            // keeping the aspect ratio; small textures are scaled up. A 4096x4096 texture at
            // 1920x1080 gets scale min(1720/4096, 890/4096), giving 890x890.
            float scale = Math.Min((float)screenwidth / textureWidth, (float)screenheight/ textureHeight  );

            displayRectangle = new Rectangle(0, 0, (int)(textureWidth * scale),(int)(textureHeight*scale));

            // center
            displayRectangle.X = Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2 - (displayRectangle.Width / 2);
            // Centres the picture horizontally and places it 70 pixels above the vertical centre.
            displayRectangle.Y = Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight / 2 - (displayRectangle.Height / 2) - 70;


            // The border extends 4 pixels past each side and is drawn before the picture, so only
            // a frame shows.
            borderRect = new Rectangle(displayRectangle.X -(BORDERSIZE/2), displayRectangle.Y-(BORDERSIZE/2), displayRectangle.Width + BORDERSIZE, displayRectangle.Height+BORDERSIZE);

            fillRect = new Rectangle(0, 0, Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth,
            Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight);

            displaySizeString = string.Format("{0} x {1}", textureWidth, textureHeight);


            var length = Globals.fontRoboto.MeasureString(displaySizeString);
            // Centres the size caption under the border.
            stringPos = new Vector2(Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2 - length.X * 0.5f, displayRectangle.Y + displayRectangle.Height + BORDERSIZE);
        }

        public bool GetActive { get { return active; } }

        public void Toggle()
        {
            active = !active;
        }

        public void Update(GameTime gameTime)
        {
            // lerp

            if (active)
            {
                // Fades over 200 ms in either direction; 100 ms gives activeLerp 0.5.
                activeTimer = Math.Min(activeTimer + gameTime.ElapsedGameTime.Milliseconds, ACTIVE_LERPTIME);
            } else
            {
                activeTimer = Math.Max(activeTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
            }

            activeLerp = (float)activeTimer / ACTIVE_LERPTIME;

            // update
            if(active)
            {
                // A left click inside the picture closes the overlay, and the fade-out then runs.
                if(displayRectangle.Contains((int)InputManager.getMousePosition.X, (int)InputManager.getMousePosition.Y)
                    && InputManager.GetMouseClick(0))
                {
                    active = false;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first file whose full path contains "skin". Failing that, it
        /// returns the first file ending in "_0.xnb", and -1 when neither exists. Order follows
        /// what Directory.GetFiles returned.
        /// </summary>
        private int GetMainTexture(string[] files, ContentManager content)
        {
            // check for skin (will fail if skin isn't named skin)

            for (int i = 0; i != files.Length; i++)
            {
                if (!files[i].Contains("skin")) continue;
                return i;
            }

            // get _0

            for (int i = 0; i != files.Length; i++)
            {
                if (!files[i].EndsWith("_0.xnb")) continue;
                return i;
            }

            return -1;
        }

        public void Draw2D(SpriteBatch spriteBatch)
        {
            if (activeLerp <= 0 || skinTexture == null) return;
            // At full visibility the backdrop is black at 60% opacity.
            spriteBatch.Draw(Globals.white, fillRect, Color.Black * (0.6f*activeLerp));
            spriteBatch.Draw(Globals.white, borderRect, Color.White * activeLerp);
            spriteBatch.Draw(skinTexture, displayRectangle, Color.White * activeLerp);
            spriteBatch.DrawString(Globals.fontRoboto, displaySizeString, stringPos, Color.White * activeLerp);
        }
    }
}
