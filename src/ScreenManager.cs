/*
 * Creates the window, device, content loader and sprite batch, and keeps the pages in a list that
 * runs from bottom to top. The constructor applies saved settings, or defaults if they cannot be
 * read. LoadContent builds the shared resources and pushes the first page. In each Update, input
 * is read first, then the top page alone gets input, then every page updates, and pages that have
 * finished leaving are removed. Draw takes each page in list order through a 3D pass, a camera
 * pass if the page has a camera, and a plain 2D pass.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
    /// <summary>
    /// The program: owns the device, the sprite batch, the content and the stack of screens, and
    /// starts with LoadScreen. Screens are updated and drawn from the bottom up; only the top
    /// screen that is not leaving takes input.
    /// </summary>
    public class ScreenManager : Game
    {
        /// <summary>
        /// Used when no settings can be read.
        /// </summary>
        const int DEFAULT_WIDTH = 1280;
        const int DEFAULT_HEIGHT = 720;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private BloomComponent bloom;
        /// <summary>
        /// The last entry is drawn last, and it is the top page unless it is leaving.
        /// </summary>
        private List<Screen> screens = new List<Screen>();

        public ScreenManager()
        {
            // Set first, because Screen's getters reach the device, batch and content through
            // Globals.screenManager.
            Globals.screenManager = this;
            graphics = new GraphicsDeviceManager(this);
            // Replaces the default content manager, so assets load from .xnb files under base/.
            Content = new XnbContentManager(Services, "base");
            Window.Title = Globals.WINDOWNAME;
            IsMouseVisible = true;

            int width, height, audio;
            bool fullscreen;
            SettingsManager settings = new SettingsManager();
            // If the read fails, all four values are replaced together: 1280 x 720, windowed,
            // audio on.
            if (!settings.GetSettings(out width, out height, out fullscreen, out audio))
            {
                width = DEFAULT_WIDTH;
                height = DEFAULT_HEIGHT;
                fullscreen = false;
                audio = 1;
            }
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            graphics.IsFullScreen = fullscreen;
            // Audio is on or off only: any positive value gives full volume and anything else
            // gives silence.
            SoundEffect.MasterVolume = audio > 0 ? 1f : 0f;
        }

        public GraphicsDeviceManager getGraphicsDevice
        {
            get { return graphics; }
        }

        public SpriteBatch getSpriteBatch
        {
            get { return spriteBatch; }
        }

        public BloomComponent getBloom
        {
            get { return bloom; }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // A one-pixel white texture that all pages share through Globals.
            Globals.white = new Texture2D(GraphicsDevice, 1, 1);
            Globals.white.SetData(new[] { Color.White });

            bloom = new BloomComponent();
            // Starts with preset 6 of the eight. ResetBloom carries whatever preset is set at that
            // point.
            bloom.Settings = BloomSettings.PresetSettings[6];

            AddScreen(new LoadScreen());
        }

        public void AddScreen(Screen screen)
        {
            // The page is laid out before it is added, so its first Update and Draw already see it
            // initialized.
            screen.Initialize();
            screens.Add(screen);
        }

        /// <summary>
        /// The top screen is the last one added that is not leaving.
        /// </summary>
        public bool GetIsTopScreen(Screen screen)
        {
            // Scans from the end past leaving pages. For example, with [Title, Pause leaving]
            // Title is the top. If every page is leaving, no page is the top.
            for (int i = screens.Count - 1; i >= 0; i--)
            {
                if (screens[i].getState != ScreenState.TransitionOff)
                    return screens[i] == screen;
            }
            return false;
        }

        /// <summary>
        /// Lays every screen out again, after the back buffer size has changed.
        /// </summary>
        public void InitializeAllScreens()
        {
            // Loops over a copy, so a page whose Initialize adds or removes pages does not break
            // the loop.
            foreach (Screen screen in screens.ToArray())
            {
                screen.Initialize();
            }
        }

        /// <summary>
        /// Rebuilds the bloom for the current back buffer, keeping its preset.
        /// </summary>
        public void ResetBloom()
        {
            // The new component gets the same settings object, not a copy of it.
            BloomSettings settings = bloom.Settings;
            bloom = new BloomComponent();
            bloom.Settings = settings;
        }

        protected override void Update(GameTime gameTime)
        {
            InputManager.Update(gameTime);

            // Works on a snapshot, so a page added during this frame's input or updates first
            // updates on the next frame.
            Screen[] current = screens.ToArray();
            for (int i = current.Length - 1; i >= 0; i--)
            {
                if (GetIsTopScreen(current[i]))
                {
                    current[i].UpdateInput(gameTime);
                    // Only one page takes input each frame.
                    break;
                }
            }
            foreach (Screen screen in current)
            {
                screen.Update(gameTime);
            }
            // Removal waits until every page has updated, so no page is taken out of the snapshot
            // while it is being used.
            screens.RemoveAll(screen => screen.getIsRemovable);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Globals.COLOR_BACKGROUND);

            foreach (Screen screen in screens.ToArray())
            {
                // These states are set again for every page, because the previous page's
                // SpriteBatch passes leave the device in other states.
                GraphicsDevice.BlendState = BlendState.Opaque;
                GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
                GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
                screen.Draw3D(gameTime);

                if (screen.camera2D != null)
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null,
                        screen.camera2D.get_transformation(GraphicsDevice));
                    screen.Draw2DScaled(gameTime);
                    spriteBatch.End();
                }

                // Draw2D always runs in untransformed screen coordinates with the batch's default
                // settings.
                spriteBatch.Begin();
                screen.Draw2D(gameTime);
                spriteBatch.End();
            }

            base.Draw(gameTime);
        }
    }
}
