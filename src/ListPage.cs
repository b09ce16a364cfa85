/*
 * Lays out a row of 3D model entries receding along the Z axis, lets the user scroll them by mouse
 * drag, scroll wheel and arrow or page keys, and opens a TestPage for the hovered entry on a short
 * click. The constructor parses the entries, loads each model and spaces the models by width.
 * UpdateInput handles scrolling, hover and selection. ListPage and each TestPage it opens talk
 * through three handlers: previous and next open the neighbouring entry with wraparound, and
 * OnListPageOpen scrolls the row back to the active entry. While another screen is on top, a timer
 * darkens the list, and once it is fully dark both draw passes are skipped.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace artbook_fna
{
    public class ListPage : Screen
    {
        Camera camera;

        ListEntry[] entries;
        /// <summary>
        /// Every model is placed this far below the origin on Y, as a negative value.
        /// </summary>
        const int MODEL_HEIGHT = 900;
        /// <summary>
        /// The minimum slot width per model, so narrow models still get at least 4000 units of
        /// spacing.
        /// </summary>
        const int MODEL_GAP_MINIMUM = 4000;

        /// <summary>
        /// Counts milliseconds toward UNFOCUSED_FADEOUT_MAX while covered and back toward 0 when on
        /// top; unfocusedLerp is this divided by the maximum.
        /// </summary>
        int unfocusedTimer = 0;
        const int UNFOCUSED_FADEOUT_MAX = 200;
        float unfocusedLerp = 0;

        int activeItem = 0;

        /// <summary>
        /// Serves three roles: the transition-on time, the per-frame scroll step for a held arrow
        /// key, and the wait before clicks can open a model.
        /// </summary>
        const int KEYBOARD_SCROLLSPEED = 500; // matches transition_on

        /// <summary>
        /// A left release counts as a click only within this many milliseconds of the press, so
        /// drags never open a model.
        /// </summary>
        const int CLICK_TIME = 300;

        BackButton backButton;
        /// <summary>
        /// Milliseconds since the page was created; selection stays blocked until it reaches
        /// KEYBOARD_SCROLLSPEED.
        /// </summary>
        int pageTimer = 0;

        bool wireframeActive = false;

        public ListPage(string dataPath)
        {
            transitionOnTime = KEYBOARD_SCROLLSPEED;

            activeItem = 0;

            EntryParser parser = new EntryParser();
            entries = parser.GenerateEntries(dataPath);


            // Each entry takes a slot of max(width, 4000); the first sits at Z 0 and each next one
            // is half the previous slot plus half its own further back. Widths 3000, 6000, 5000
            // give slots 4000, 6000, 5000 and Z positions 0, -5000, -10500.
            float distSoFar = 0;
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].LoadModel(getContentManager);

                int modelWidth = Math.Max(entries[i].GetModelWidth(), MODEL_GAP_MINIMUM);
                
                if (i > 0) // only add half once we've passed the first item (since the first one is aligned in the center)
                    distSoFar += (modelWidth / 2f);

                Vector3 newPos = new Vector3(-Globals.LISTPAGE_MODEL_DISTANCE, -MODEL_HEIGHT, -distSoFar);
                entries[i].SetModelInitialPosition(newPos);

                distSoFar += (modelWidth / 2f);
            }

            // camera setup
            camera = new Camera();
            // The aspect ratio is read from the viewport once, at construction.
            camera.AspectRatio = getGraphicsDevice.GraphicsDevice.Viewport.AspectRatio;

            // back button
            Vector2 backButtonPosition = new Vector2(85, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - 90);
            backButton = new BackButton(backButtonPosition, ButtonExitScreen, Globals.arrow_left, "Back");

        }

        /// <summary>
        /// Applies the same delta to every entry, so the spacing set in the constructor is kept;
        /// drag and keys use this, the wheel uses the Lerp variant.
        /// </summary>
        private void ScrollModelsDirect(float distance)
        {
            for (int i = 0; i < entries.Length; i++)
                entries[i].SetPositionDeltaDirect(distance);
        }

        private void ScrollModelsLerp(float distance)
        {
            for (int i = 0; i < entries.Length; i++)
                entries[i].SetPositionDeltaLerp(distance);
        }

        public override void Update(GameTime gameTime)
        {
            // The timer stops growing once it reaches the threshold, which is all later checks
            // need.
            if (pageTimer < KEYBOARD_SCROLLSPEED)
                pageTimer += gameTime.ElapsedGameTime.Milliseconds;

            camera.Update(gameTime);

            // update Unfocused effect
            if (!Globals.screenManager.GetIsTopScreen(this) && unfocusedTimer < UNFOCUSED_FADEOUT_MAX)
            {
                unfocusedTimer = Math.Min(unfocusedTimer + gameTime.ElapsedGameTime.Milliseconds, UNFOCUSED_FADEOUT_MAX);
                unfocusedLerp = unfocusedTimer / (float)UNFOCUSED_FADEOUT_MAX;
            }
            else if (Globals.screenManager.GetIsTopScreen(this) && unfocusedTimer > 0)
            {
                unfocusedTimer = Math.Max(unfocusedTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
                unfocusedLerp = (unfocusedTimer / (float)UNFOCUSED_FADEOUT_MAX);
            }

            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].Update(gameTime);
            }

            // back button
            backButton.Update(gameTime, Globals.screenManager.GetIsTopScreen(this));

            base.Update(gameTime);
        }


        public override void UpdateInput(GameTime gameTime)
        {
            // scrolling otherwise not covered in base.UpdateInput
            if (InputManager.GetMouseHeld(MouseButton.LEFT))
            {
                ScrollModelsDirect((InputManager.getMouseDelta.X * -30));
            }

            if (InputManager.GetScrollwheelChanged())
            {
                ScrollModelsLerp((InputManager.GetScrollwheelDelta() * -50));
            }

            // A held Right key scrolls every frame, while PageDown scrolls once per press.
            if (InputManager.GetKeyboardHeld(Keys.Right) || InputManager.GetKeyboardClick(Keys.PageDown))
            {
                ScrollModelsDirect(KEYBOARD_SCROLLSPEED);
            }

            if (InputManager.GetKeyboardHeld(Keys.Left)|| InputManager.GetKeyboardClick(Keys.PageUp))
            {
                ScrollModelsDirect(-KEYBOARD_SCROLLSPEED);
            }

            // Opening needs a release, a press shorter than CLICK_TIME, and the transition-on
            // delay to have passed.
            if (InputManager.GetMouseJustReleased(MouseButton.LEFT) && InputManager.getMouseTimeSinceLastLeftClick < CLICK_TIME && pageTimer >= KEYBOARD_SCROLLSPEED)
            {
                // Find if any entries are hovered, and then open the most relevant one if so
                int selected = -1;
                // The first hovered entry in array order wins.
                for (int i = 0; i < entries.Length; i++)
                {
                    if (entries[i].getHover)
                    {
                        selected = i;
                        break;
                    }
                }

                if (selected >= 0)
                {
                    // Stored so the previous, next and return handlers step from the entry that
                    // was opened.
                    activeItem = selected;
                    Globals.ui_click.Play();
                    Globals.ui_whoosh.Play(0.1f, 0, 0f);
                    OpenModel(selected, entries[selected].getModelPosition, false);
                }
            }

            // Entries check for hover
            bool canCheckHover = !InputManager.GetMouseHeld(MouseButton.LEFT) || (InputManager.GetMouseHeld(MouseButton.LEFT) && InputManager.getMouseTimeSinceLastLeftClick < CLICK_TIME);
            Ray mouseRay = Helpers.GetMouseRay(InputManager.getMousePosition, Globals.screenManager.GraphicsDevice.Viewport, camera);
            for (int i = 0; i < entries.Length; i++)
            {
                if (entries[i].CheckRayIntersection(mouseRay) && canCheckHover)
                {
                    entries[i].SetHover = true;
                }
                else
                {
                    entries[i].SetHover = false;
                }
            }

            // close if escape is hit
            if (InputManager.GetKeyboardClick(Keys.Escape))
            {
                Globals.ui_click.Play();
                ExitScreen();
            }

            // Set wireframe
            if (InputManager.GetKeyboardHeld(Keys.W))
            {
                wireframeActive = true;
            }
            else
            {
                wireframeActive = false;
            }
        }

        // button for back button
        public void ButtonExitScreen(object sender, EventArgs data)
        {
            Globals.ui_whooshlow1.Play(0.1f, -0.3f, 0f);

            ExitScreen();
        }

        // outside event, called by TestPage when it opens the model and the user hits Prev
        public void OnPrevModel(object sender, EventArgs data)
        {
            // Wraps from the first entry to the last; previous and next start the new model's
            // transition from opposite Z positions.
            activeItem--;

            if (activeItem < 0)
                activeItem = (entries.Length - 1);

            OpenModel(activeItem, new Vector3(0, 0, 9000), true);
        }

        // outside event
        public void OnNextModel(object sender, EventArgs data)
        {
            activeItem++;

            if (activeItem >= entries.Length)
                activeItem = 0;

            OpenModel(activeItem, new Vector3(0, 0, -9000), true);
        }


        // called by TestPage when I've returned to ListPage
        public void OnListPageOpen(object sender, EventArgs data)
        {
            // activeItem may have been changed by previous or next, so the list refocuses on the
            // last model viewed.
            Vector3 pos = entries[activeItem].getModelPosition;
            // move to focus on our model
            float distance = -pos.Z;
            ScrollModelsDirect(distance);
        }

        void OpenModel(int idx, Vector3 lerpPos, bool adjustForCenter)
        {
            // The new TestPage gets this page's three handlers, which is how it steps through
            // entries and returns.
            TestPage modelTest = new TestPage(entries[idx], OnPrevModel, OnNextModel, OnListPageOpen);
            modelTest.SetPositionTransition(lerpPos, adjustForCenter);
            Globals.screenManager.AddScreen(modelTest);
        }

        #region Drawing

        public override void Draw3D(GameTime gameTime)
        {
            // Once the list is fully covered, no models are drawn at all.
            if (unfocusedLerp >= 1f)
                return;

            if (wireframeActive)
            {
                // A new rasterizer state is built each frame while W is held, with culling off so
                // back faces show.
                RasterizerState wireframe = new RasterizerState();
                wireframe.FillMode = FillMode.WireFrame;
                wireframe.CullMode = CullMode.None;
                getGraphicsDevice.GraphicsDevice.RasterizerState = wireframe;
            }

            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].Draw3D(gameTime, camera);
            }
            
        }

        public override void Draw2D(GameTime gameTime)
        {
            if (unfocusedLerp >= 1f)
                return;

            // Lerp from 0 to 1 yields the transition value itself.
            float transitionMultiplier = MathHelper.Lerp(0f, 1f, getTransition);
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].Draw2D(gameTime, getSpriteBatch, camera, getGraphicsDevice, transitionMultiplier);
            }

            // back button
            backButton.Draw2D(gameTime, getSpriteBatch, getTransition);

            // if transitioning on, set the transition parameter and exit. We don't want to draw any black overlay
            if (getState == ScreenState.TransitionOn)
            {
                // the transition that looks like things are flying toward us
                float z = Helpers.PopLerp(-11000f, 300f, 0f, getTransition);
                // While transitioning on, every entry gets the same Z offset, recomputed each
                // frame; returning early skips the overlay.
                for (int i = 0; i < entries.Length; i++)
                {
                    entries[i].transitionOffset = new Vector3(0f, 0f, z);
                }
             
                return;
            }

            Color overlayDrawColor;
            // Outside transition-on, the overlay darkens as the transition falls: at 0.25 it is
            // 75% background colour. When fully on, it follows unfocusedLerp instead.
            if (getTransition < 1f)
            {
                overlayDrawColor = (Globals.COLOR_BACKGROUND) * (1 - getTransition);
            }
            else
            {
                overlayDrawColor = (Globals.COLOR_BACKGROUND) * unfocusedLerp;
            }
            
            getSpriteBatch.Draw(Globals.white, new Rectangle(0, 0, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight),
                overlayDrawColor);
        }
        #endregion  
    }
}
