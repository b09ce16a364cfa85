using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
    /// <summary>
    /// A page on the ScreenManager's stack. It comes on over transitionOnTime ms; ExitScreen takes
    /// it off over the same time, and the manager removes it once the transition reaches 0.
    /// Only the top screen gets UpdateInput; every screen gets Update and the draw calls.
    /// </summary>
    public abstract class Screen
    {
        /// <summary>
        /// Milliseconds to come on, and to go off again.
        /// </summary>
        public int transitionOnTime = 250;

        /// <summary>
        /// When set, Draw2DScaled is drawn through this camera's transformation.
        /// </summary>
        public Camera2d camera2D;

        private ScreenState state = ScreenState.TransitionOn;
        private int transitionTimer;

        public ContentManager getContentManager
        {
            get { return Globals.screenManager.Content; }
        }

        public GraphicsDeviceManager getGraphicsDevice
        {
            get { return Globals.screenManager.getGraphicsDevice; }
        }

        public SpriteBatch getSpriteBatch
        {
            get { return Globals.screenManager.getSpriteBatch; }
        }

        public ScreenState getState
        {
            get { return state; }
        }

        /// <summary>
        /// 0 when off, 1 when fully on.
        /// </summary>
        public float getTransition
        {
            get
            {
                if (transitionOnTime <= 0)
                    return state == ScreenState.TransitionOff ? 0f : 1f;
                return MathHelper.Clamp(transitionTimer / (float)transitionOnTime, 0f, 1f);
            }
        }

        public bool getIsRemovable
        {
            get { return state == ScreenState.TransitionOff && getTransition <= 0f; }
        }

        public void ExitScreen()
        {
            state = ScreenState.TransitionOff;
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
            int elapsed = gameTime.ElapsedGameTime.Milliseconds;
            if (state == ScreenState.TransitionOn)
            {
                // A screen stays in TransitionOn for one frame at transition 1, so a page that
                // animates only while coming on draws its final frame.
                if (transitionTimer >= transitionOnTime)
                    state = ScreenState.Active;
                else
                    transitionTimer = System.Math.Min(transitionTimer + elapsed, transitionOnTime);
            }
            else if (state == ScreenState.TransitionOff)
            {
                transitionTimer -= elapsed;
            }
        }

        public virtual void UpdateInput(GameTime gameTime)
        {
        }

        public virtual void Draw3D(GameTime gameTime)
        {
        }

        public virtual void Draw2DScaled(GameTime gameTime)
        {
        }

        public virtual void Draw2D(GameTime gameTime)
        {
        }
    }
}
