/*
 * Shows one list entry's model with its title, description, a control bar, an optional wireframe
 * view with polygon and vertex counts, and a texture viewer. The entry is fixed at construction;
 * previous, next and browse each exit this screen and raise a handler given by the opener, which
 * opens the neighbouring entry or refocuses the list. Update eases a wireframe timer and feeds the
 * control bar state to the model viewer. Keyboard shortcuts and the control bar respond only once
 * the screen is fully transitioned in. Text and counters fade and slide with the transition.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace artbook_fna
{
    public class TestPage : Screen
    {
        ModelViewer modelViewer;

        /// <summary>
        /// The top-left anchor of the title; the description sits 70 px below it.
        /// </summary>
        Vector2 DESCRIPTION_BASEPOSITION = new Vector2(70, 30);
        Vector2 descriptionOffset;

        ListEntry listEntry;

        ControlBar controlBar;

        /// <summary>
        /// wireframeTimer moves between 0 and WIREFRAME_TIME in milliseconds toward the toggle
        /// state; wireframeLerp is that value over 300 and drives the counters' fade.
        /// </summary>
        bool wireFrameActive;
        const int WIREFRAME_TIME = 300;
        int wireframeTimer = 0;
        float wireframeLerp = 0f;
        /// <summary>
        /// Filled once in the constructor from the loaded model.
        /// </summary>
        int polycount = 0, vertexcount = 0;

        // texture view
        TextureViewer textureViewer;

        public TestPage(ListEntry _listEntry, EventHandler<EventArgs> _clickPrevModel, EventHandler<EventArgs> _clickNextModel, EventHandler<EventArgs> _onOpenListpage)
        {
            listEntry = _listEntry;

            modelViewer = new ModelViewer(getContentManager, getGraphicsDevice, _listEntry.getModelPath, listEntry.getCamDistance);

            controlBar = new ControlBar();

            int buttonPadding = 16;
            // Buttons sit on an 80 px grid: Browse at 160, Reset 320, Carousel 400, Wireframe 480,
            // Texture 560, and Previous and Next at width minus 320 and minus 240, so 1600 and
            // 1680 on a 1920 wide buffer.
            int buttonSize = 64 + buttonPadding;
            Button buttonBrowse = new Button(new Vector2(buttonSize * 2, 0), "Browse", ButtonExitScreen, Globals.arrow_up);
            controlBar.AddButton(buttonBrowse);

            Button buttonReset = new Button(new Vector2(buttonSize * 4, 0), "Reset", ButtonReset, Globals.camera);
            controlBar.AddButton(buttonReset);

            Button buttonCarousel = new Button(new Vector2(buttonSize * 5, 0), "Carousel", ButtonRotate, Globals.rotate);
            controlBar.AddButton(buttonCarousel);

            Button buttonWireframe = new Button(new Vector2(buttonSize * 6, 0), "Wireframe", ButtonWireframe, Globals.wireframe);
            controlBar.AddButton(buttonWireframe);

            Button buttonTexture = new Button(new Vector2(buttonSize * 7, 0), "Texture", ButtonTexture, Globals.icon_texture);
            controlBar.AddButton(buttonTexture);

            // outside event. Hookup here.
            clickPrevModel = _clickPrevModel;
            clickNextModel = _clickNextModel;
            // outside event
            onOpenListpage = _onOpenListpage;

            Button buttonPrevious = new Button(new Vector2(getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth - buttonSize * 4, 0), "Previous", ButtonPrevModel, Globals.arrow_left);
            controlBar.AddButton(buttonPrevious);

            Button buttonNext = new Button(new Vector2(getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth - buttonSize * 3, 0), "Next", ButtonNextModel, Globals.arrow_right);
            controlBar.AddButton(buttonNext);
            controlBar.ForceHoverLerp();


            // The counts are computed once, since the model never changes on this page.
            Helpers.GetModelStats(modelViewer.getModel, out polycount, out vertexcount);

            // texture viewer
            textureViewer = new TextureViewer(_listEntry.getModelPath, getContentManager);
        }

        /// <summary>
        /// The three handlers are raised without a null check, so each constructor argument must be
        /// non-null.
        /// </summary>
        event EventHandler<EventArgs> clickPrevModel;
        event EventHandler<EventArgs> clickNextModel;
        // called to ListPage to move focus.
        event EventHandler<EventArgs> onOpenListpage;

        public void ButtonPrevModel(object sender, EventArgs data)
        {
            // SoundEffect.Play takes volume, pitch and pan, so previous pans left and next pans
            // right.
            Globals.ui_whoosh.Play(0.2f, 0, -1f);
            ExitScreen();
            // The exit starts first, then the opener's handler opens the neighbouring entry, so
            // the two screens transition at the same time.
            clickPrevModel(this, new EventArgs());
        }
        public void ButtonNextModel(object sender, EventArgs data)
        {
            Globals.ui_whoosh.Play(0.2f, 0, 1f);
            ExitScreen();
            clickNextModel(this, new EventArgs());
        }

        public void ButtonExitScreen(object sender, EventArgs data)
        {
            Globals.ui_whooshlow1.Play(0.1f, 0, 0f);
            // The list is scrolled back to the active entry before this screen starts exiting.
            onOpenListpage(this, new EventArgs());
            ExitScreen();
        }

        public void ButtonReset(object sender, EventArgs data)
        {
            modelViewer.ResetModel(true);
        }

        public void ButtonWireframe(object sender, EventArgs data)
        {
            wireFrameActive = !wireFrameActive;
        }

        public void ButtonRotate(object sender, EventArgs data)
        {
            modelViewer.ToggleModelSpin();
        }

        public void ButtonTexture(object sender, EventArgs data)
        {
            Globals.ui_whooshlow1.Play(0.1f, 0, 0f);
            textureViewer.Toggle();
        }

        #region Update

        public override void Update(GameTime gameTime)
        {
            // handle wireframe
            if (wireFrameActive)
            {
                // Eases toward the toggle state: 150 ms after turning on, wireframeLerp is 0.5.
                wireframeTimer = Math.Min(wireframeTimer + gameTime.ElapsedGameTime.Milliseconds, WIREFRAME_TIME);
            }
            else
            {
                wireframeTimer = Math.Max(wireframeTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
            }
            wireframeLerp = wireframeTimer / (float)WIREFRAME_TIME;

            // update model
            modelViewer.Update(gameTime, controlBar.GetControlbarState);

            // updating controls and keyboard input only if visible
            if (getTransition >= 1f)
            {
                // The else-if chain handles one shortcut per frame. Escape first closes an open
                // texture viewer, and otherwise returns to the list.
                if (InputManager.GetKeyboardClick(Keys.Escape))
                {
                    if (textureViewer.GetActive)
                    {
                        ButtonTexture(null, null);
                    }
                    else
                    {
                        Globals.ui_click.Play();
                        ButtonExitScreen(null, null);
                    }
                    
                }
                else if (InputManager.GetKeyboardClick(Keys.Left) || InputManager.GetKeyboardClick(Keys.PageUp))
                {
                    ButtonPrevModel(null, null);
                }
                else if (InputManager.GetKeyboardClick(Keys.Right) || InputManager.GetKeyboardClick(Keys.PageDown))
                {
                    ButtonNextModel(null, null);
                }
                else if (InputManager.GetKeyboardClick(Keys.W))
                {
                    Globals.ui_click.Play();
                    ButtonWireframe(null, null);
                }
                else if (InputManager.GetKeyboardClick(Keys.T))
                {
                    Globals.ui_click.Play();
                    ButtonTexture(null, null);
                }

                controlBar.Update(gameTime, getGraphicsDevice, Globals.screenManager.GetIsTopScreen(this));                
            }

            // The texture viewer is updated even while transitioning.
            textureViewer.Update(gameTime);
            
            base.Update(gameTime);
        }

        public void SetPositionTransition(Vector3 pos, bool adjustForCenter)
        {
            modelViewer.SetPositionTransition(pos, adjustForCenter);
        }

        #endregion

        #region Drawing

        public override void Draw3D(GameTime gameTime)
        {
            if (wireFrameActive)
            {
                RasterizerState wireframe = new RasterizerState();
                wireframe.FillMode = FillMode.WireFrame;
                wireframe.CullMode = CullMode.None;
                getGraphicsDevice.GraphicsDevice.RasterizerState = wireframe;
            }
            // Only depth is cleared here (the red colour is unused with this option), so during
            // the transition the model is not depth-tested against anything already drawn this
            // frame.
            if (getTransition < 1f)
            {
                Globals.screenManager.getGraphicsDevice.GraphicsDevice.Clear(ClearOptions.DepthBuffer, Color.Red, 1.0f, 0);
            }
            modelViewer.Draw3D(gameTime);
        }

        public override void Draw2D(GameTime gameTime)
        {
            float transitionMultiplier = MathHelper.Lerp(0f, 1f, getTransition);
            // draw the description on the left side of the screen
            descriptionOffset = Vector2.Lerp(new Vector2(30f, 10f), Vector2.Zero, getTransition);

            getSpriteBatch.DrawString(Globals.fontRoundslab, listEntry.getTitle, 
                (DESCRIPTION_BASEPOSITION + descriptionOffset), Globals.COLOR_TITLE * transitionMultiplier, 0f, 
                new Vector2(0f, 0f), 1.0f, SpriteEffects.None, 0.5f);

            getSpriteBatch.DrawString(Globals.fontRoboto, listEntry.getDescriptionText,
                (DESCRIPTION_BASEPOSITION + descriptionOffset) + new Vector2(0, 70), Globals.COLOR_TEXT * transitionMultiplier, 0f,
                new Vector2(0f, 0f), 1.0f, SpriteEffects.None, 0.5f);    
 
            // do we want to draw the polygon counters?
            if (wireframeLerp > 0f)
            {
                Color polyColor = Color.Lerp((Globals.COLOR_TEXT * 0f), Globals.COLOR_TEXT, wireframeLerp);
                // The counters sit 350 px from the right edge at 40% of the height, with a PopLerp
                // slide on X driven by wireframeLerp.
                Vector2 polygonPosition = new Vector2(0, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight * 0.4f);
                polygonPosition.X = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth - 350 ;
                
                // Values sit 140 px right of their labels, and the vertex row sits 30 px below the
                // polygon row.
                Vector2 yValOffset = new Vector2(140, 0);

                // our transition lerp
                polygonPosition += new Vector2(
                    Helpers.PopLerp(150, -20, 0, wireframeLerp), 0);

                // The counters also fade with the screen transition.
                polyColor = polyColor * transitionMultiplier;

                getSpriteBatch.DrawString(Globals.fontRoundslab20, "Polygons:",
                polygonPosition, polyColor, 0f,
                new Vector2(0f, 0f), 1.0f, SpriteEffects.None, 0.5f);
                getSpriteBatch.DrawString(Globals.fontRoundslab20, polycount.ToString(),
                polygonPosition + yValOffset, polyColor, 0f,
                new Vector2(0f, 0f), 1.0f, SpriteEffects.None, 0.5f);

                getSpriteBatch.DrawString(Globals.fontRoundslab20, "Vertices:",
                polygonPosition + new Vector2(0,30), polyColor, 0f,
                new Vector2(0f, 0f), 1.0f, SpriteEffects.None, 0.5f);
                getSpriteBatch.DrawString(Globals.fontRoundslab20, vertexcount.ToString(),
                polygonPosition + new Vector2(0,30) + yValOffset, polyColor, 0f,
                new Vector2(0f, 0f), 1.0f, SpriteEffects.None, 0.5f);
            }

            // draw textures
            textureViewer.Draw2D(getSpriteBatch);

            // The control bar is drawn last, so it appears above the texture viewer and text.
            controlBar.Draw2D(gameTime, getSpriteBatch, getGraphicsDevice, getTransition);
        }
        #endregion
    }
}
