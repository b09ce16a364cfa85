/*
 * Loads one model and lets the user inspect it. Mouse, gamepad and keyboard input rotate the
 * model, move and zoom the camera, toggle an automatic spin and start a timed reset. Update reads
 * InputManager each frame and writes modelRotation, modelPosition and the camera. Draw3D reads the
 * same fields to build each mesh's world matrix around a pivot derived from the bounding box.
 * SetPositionTransition and ResetModel both start the reset animation, which Update advances until
 * rotation reaches identity and position reaches the origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace artbook_fna
{
    class ModelViewer
    {
        Model myModel;
        /// <summary>
        /// Sized to the model's bone count and refilled by CopyAbsoluteBoneTransformsTo on every
        /// Draw3D.
        /// </summary>
        Matrix[] transforms;
        Vector3 modelPosition;
        const int MODEL_LERP_TIME = 300;

        /// <summary>
        /// Pivot for rotation: the model is shifted by its negative before rotating, so it turns
        /// about this point.
        /// </summary>
        Vector3 rotationCenter;
        Matrix modelRotation;


        BoundingBox boundingbox;
        Camera camera;

        /// <summary>
        /// Reset animation length in milliseconds; resetTimer counts up to it.
        /// </summary>
        const int RESET_TIME_MAX = 300;
        bool resetLerping = false;
        int resetTimer = 0;
        /// <summary>
        /// Rotation and position captured when a reset starts; the animation runs from them to
        /// identity and the origin.
        /// </summary>
        Matrix resetStartMatrix;
        Vector3 lerpStartPosition;

        const int GAMEPADZOOM_MULTIPLIER = 400;
        const float WHEEL_ZOOM_MULTIPLIER = 5f;

        bool doModelSpin = false;

        public ModelViewer(ContentManager contentManager, 
            GraphicsDeviceManager graphicsDevice,           
                           string modelPath,
                           int defaultCamDist)
        {
            myModel = contentManager.Load<Model>(modelPath);
            transforms = new Matrix[myModel.Bones.Count];

            modelPosition = new Vector3(0, 0, 0);

            camera = new Camera();
            camera.AspectRatio = graphicsDevice.GraphicsDevice.Viewport.AspectRatio;

            modelRotation = Matrix.Identity;

            boundingbox = Helpers.GetBoundingBox(myModel);
            // Uses only Max.Y, so a box with Max.Y of 10 gives a pivot of (0, 5, 0) whatever Min.Y
            // is.
            rotationCenter = new Vector3(0, boundingbox.Max.Y / 2, 0);

            camera.SetDefaultDistance(defaultCamDist);
        }

        public Model getModel
        {
            get { return myModel; }
        }

        public Vector3 getModelPosition
        {
            get { return modelPosition; }
        }

        public void ToggleModelSpin()
        {
            doModelSpin = !doModelSpin;
        }

        /// <summary>
        /// Places the model at startPos, then lets the reset animation carry it to the origin. With
        /// adjustForCenter false, Y rises by rotationCenter.Y - Min.Y. For example, Max.Y 10 and
        /// Min.Y -2 give +7, so with identity rotation the box bottom lands at startPos.Y after
        /// Draw3D subtracts the pivot.
        /// </summary>
        public void SetPositionTransition(Vector3 startPos, bool adjustForCenter)
        {
            lerpStartPosition = startPos;

            if (!adjustForCenter)
            {
                lerpStartPosition.Y += rotationCenter.Y - boundingbox.Min.Y;
            }

            modelPosition = lerpStartPosition;

            // Soft reset is off so the lerp start just set here is kept.
            ResetModel(false);
        }

        public void Update(GameTime gameTime, bool hoverControlbar)
        {
            if (!resetLerping && doModelSpin)
            {
                // 0.0007 rad per millisecond, so a 16 ms frame turns 0.0112 rad. Skipped while
                // resetting, because the reset overwrites modelRotation.
                modelRotation *= Matrix.CreateRotationY(gameTime.ElapsedGameTime.Milliseconds * 0.0007f);
            }

            if (!hoverControlbar)
            {
                // A 0.3 dead zone applies to the right stick. When the mouse is held it takes
                // priority over the stick.
                if (InputManager.GetMouseHeld(0) || InputManager.GetGamepadStick(1).Length() > 0.3f)
                {
                    float x, y;

                    if (InputManager.GetMouseHeld(0))
                    {
                        // Half a degree per pixel, so a 10-pixel drag turns 5 degrees. Mouse Y is
                        // negated, and stick Y is not.
                        x = InputManager.getMouseDelta.X * 0.5f;
                        y = InputManager.getMouseDelta.Y * -0.5f;
                    }
                    else
                    {
                        x = InputManager.GetGamepadStick(1).X * 1.5f;
                        y = InputManager.GetGamepadStick(1).Y * 1.5f;
                    }
                    

                    // Multiplying on the right applies the new turn after the accumulated
                    // rotation.
                    modelRotation *= Matrix.CreateRotationY(MathHelper.ToRadians(x)) * Matrix.CreateRotationZ(MathHelper.ToRadians(y));

                    doModelSpin = false;
                }
            }

            // Mouse button 2 rolls about X and, unlike the drag above, works even over the control
            // bar.
            if (InputManager.GetMouseHeld(2))
            {
                float x = InputManager.getMouseDelta.X * 0.5f;

                modelRotation *= Matrix.CreateRotationX(MathHelper.ToRadians(x));

                doModelSpin = false;
            }

            if (InputManager.GetMouseHeld(1) || InputManager.GetGamepadStick(0).Length() > 0.3f)
            {
                // Mouse and left-stick offsets are both added whenever either input triggers this
                // block.
                camera.cameraPosition.Y += InputManager.getMouseDelta.Y * 10f;
                camera.cameraPosition.Z += InputManager.getMouseDelta.X * 10f;

                camera.cameraPosition.Z += InputManager.GetGamepadStick(0).X * 30f;
                camera.cameraPosition.Y += InputManager.GetGamepadStick(0).Y * -30f;
                doModelSpin = false;
            }

            if (InputManager.GetScrollwheelChanged() || InputManager.GetGamepadTriggers(0) > 0.1f || InputManager.GetGamepadTriggers(1) > 0.1f)
            {
                // Applied whenever the block runs, even if only a trigger fired. A wheel delta of
                // 120 gives Zoom(-600).
                float zoomAmount = InputManager.GetScrollwheelDelta() * -WHEEL_ZOOM_MULTIPLIER;
                camera.Zoom(zoomAmount);

                // The right trigger takes precedence over the left, and the two zoom in opposite
                // directions.
                if (InputManager.GetGamepadTriggers(1) > 0.1f)
                {
                    camera.Zoom(InputManager.GetGamepadTriggers(1) * -GAMEPADZOOM_MULTIPLIER);
                }
                else if (InputManager.GetGamepadTriggers(0) > 0.1f)
                {
                    camera.Zoom(InputManager.GetGamepadTriggers(0) * GAMEPADZOOM_MULTIPLIER);
                }
                doModelSpin = false;
            }

            if (InputManager.GetKeyboardHeld(Keys.RightControl) || InputManager.GetKeyboardHeld(Keys.LeftControl))
            {
                if (InputManager.GetKeyboardClick(Keys.Space))
                {
                    // Ctrl+Space prints the camera's X coordinate.
                    System.Console.WriteLine("cam distance: {0}", camera.cameraPosition.X);
                }
            }

            if (InputManager.GetKeyboardClick(Keys.C))
            {
                Globals.ui_click.Play();
                doModelSpin = true;
            }

            if (InputManager.GetKeyboardClick(Keys.R) || InputManager.GetGamepadStickClick(1))
            {
                Globals.ui_click.Play();
                ResetModel(true);
            }

            if (resetLerping)
            {
                // Clamping at RESET_TIME_MAX makes the last frame land exactly on identity and the
                // origin.
                resetTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (resetTimer >= RESET_TIME_MAX)
                {
                    resetTimer = RESET_TIME_MAX;
                    resetLerping = false;
                }

                // Lerp from 0 to 1 returns the fraction itself, from 0 to 1.
                float lerpAmount = MathHelper.Lerp(0, 1, (((float)resetTimer) / RESET_TIME_MAX));
                float smooth = Helpers.smoothstepOut(lerpAmount);

                Matrix startMatrix = Matrix.Identity;
                // Eases from the captured rotation toward identity and writes the result straight
                // into modelRotation.
                Helpers.SlerpMatrix(ref resetStartMatrix, ref startMatrix, smooth, out modelRotation);

                modelPosition = Vector3.Lerp(lerpStartPosition, Vector3.Zero, smooth);

            }
        }

        /// <summary>
        /// A soft reset starts the position lerp from wherever the model is now. Otherwise it keeps
        /// the lerpStartPosition a caller set. The camera reset is called once, not over the timer.
        /// </summary>
        public void ResetModel(bool softReset)
        {
            if (softReset)
            {
                lerpStartPosition = modelPosition;
            }
           
            
            resetLerping = true;
            resetTimer = 0;
            resetStartMatrix = modelRotation;

            camera.Reset();
            doModelSpin = false;
        }

        public void Draw3D(GameTime gameTime)
        {
            // The camera updates only when drawing.
            camera.Update(gameTime);

            myModel.CopyAbsoluteBoneTransformsTo(transforms);
            
            foreach (ModelMesh mesh in myModel.Meshes)
            {
                // The foreach casts each effect to BasicEffect and throws if a mesh uses another
                // effect type.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.LightingEnabled = true;
                    effect.DirectionalLight0.DiffuseColor = new Vector3(1, 1, 1);

                    Vector3 cameraAngle = camera.getCameraAngle;
                    cameraAngle.Normalize();
                    // The directional light points along the normalized camera angle.
                    effect.DirectionalLight0.Direction = cameraAngle;
                    
                    
                    effect.AmbientLightColor = new Vector3(.6f, .6f, .6f);

                    // Order: bone transform, shift the pivot to the origin, rotate, then move to
                    // modelPosition.
                    effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(-rotationCenter) * modelRotation * Matrix.CreateTranslation(modelPosition);
                    effect.View = camera.View;
                    effect.Projection = camera.Projection;
                }

                mesh.Draw();
            }
        }

     }
}
