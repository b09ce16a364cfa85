/*
 * Shows two browsable screens: a horizontal strip of concept images, and a vertical list of sounds
 * that can be played. ImagePage runs a small state machine: normal → zooming → zoomed → zoomOut →
 * normal. UpdateInput starts each transition, and Update advances the timed camera animation for
 * the current state. ConceptImageEntry owns each image's world rectangle and its hover animation.
 * The page only reads the entry's hover flag and centre. SoundPage keeps one shared scroll offset
 * and pushes it into every SoundEntry. Selecting an entry stops all sounds, plays that one and
 * eases the list so it sits at screen centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace artbook_fna
{
    /// <summary>
    /// Camera-driven gallery. pageState decides which input is accepted and which animation Update
    /// advances. All positions are world coordinates seen through camera2D.
    /// </summary>
    public class ImagePage : Screen
    {
        private const int IMAGE_MAXSIZE = 512;
        /// <summary>
        /// The images' top edge is placed at -IMAGE_GAP. Each rectangle is 512 high, so every
        /// centre has Y = -256 + 256 = 0. This matches the camera's intro end Y of 0 and keeps
        /// panning on the row's middle.
        /// </summary>
        private const int IMAGE_GAP = 256;

        /// <summary>
        /// World units per millisecond of frame time. A 16 ms frame moves the camera 5 * 16 = 80
        /// units.
        /// </summary>
        private const float KEYBOARD_MOVESPEED = 5f;
        /// <summary>
        /// Milliseconds. A left release within this time of the press counts as a click. A longer
        /// hold counts as a drag and freezes hover.
        /// </summary>
        private const int CLICK_TIME = 300;

        private const float ZOOM_FAR = 0.3f;
        private const float ZOOM_CLOSE = 1f;
        private const int ZOOMTIME = 500;

        /// <summary>
        /// Bounds for mouse-wheel zoom, which is only possible in the zoomed state. That zoom eases
        /// linearly over CAMZOOMTIME ms.
        /// </summary>
        private const float CAMZOOM_CLOSE = 6f;
        private const float CAMZOOM_FAR = 0.9f;
        private const int CAMZOOMTIME = 200;
        private const float ZOOMFACTOR = 0.0007f;

        private const int SCROLLTIME = 400;

        private const int INTROTIME = 700;

        /// <summary>
        /// Drag speed per pixel of mouse delta per millisecond. The lower zoomed value makes
        /// dragging finer when the camera is close.
        /// </summary>
        private const float SCROLL_MULTIPLIER = 0.4f;
        private const float SCROLL_MULTIPLIER_ZOOMED = 0.15f;

        private ImagePageState pageState;

        /// <summary>
        /// Shared by the zooming and zoomOut animations. It is reset to 0 whenever either one
        /// starts.
        /// </summary>
        private int zoomTimer;

        private Vector2 cameraStartPos;
        private Vector2 cameraEndPos;

        private List<ConceptImageEntry> conceptImages;

        /// <summary>
        /// Wheel-zoom animation state. It is only advanced while pageState is zoomed.
        /// </summary>
        private int camZoomTimer;
        private bool camZooming;
        private float camZoomStart;
        private float camZoomEnd;

        private BackButton backButton;

        /// <summary>
        /// Animation that steps to the previous or next image when zoomed. It moves position and
        /// eases zoom back to ZOOM_CLOSE.
        /// </summary>
        private Vector2 scrollStartPos;
        private Vector2 scrollEndPos;
        private bool scrolling;
        private int scrollTimer;

        private float scrollZoomStart;
        private float scrollZoomEnd;

        /// <summary>
        /// Transitions: a click moves normal to zooming, the end of the timer moves zooming to
        /// zoomed, Escape or Back moves zoomed to zoomOut, and the end of the timer moves zoomOut
        /// to normal.
        /// </summary>
        public enum ImagePageState
        {
            normal,
            zooming,
            zoomed,
            zoomOut,
        }

        private Vector2 introPosStart;
        private Vector2 introPosEnd;
        private int introTimer;

        /// <summary>
        /// The camera starts 2000 units left of the strip at far zoom, so the intro slide in Update
        /// pans onto the first image.
        /// </summary>
        public ImagePage()
        {
            introPosStart = new Vector2(-2000, 0);
            introPosEnd = new Vector2(0, 0);

            // The page swaps the shared bloom preset. ButtonExit puts preset 6 back when leaving
            // from the normal state.
            Globals.screenManager.getBloom.Settings = BloomSettings.PresetSettings[7];

            camera2D = new Camera2d();
            camera2D.Pos = introPosStart;
            camera2D.Zoom = ZOOM_FAR;

            conceptImages = new List<ConceptImageEntry>();
            Vector2 itemPos = new Vector2(0, -IMAGE_GAP);
            EntryParser imParser = new EntryParser();
            imParser.doWordWrap = false;
            // Each entry's model path is passed to ConceptImageEntry as a texture name.
            ListEntry[] loadedEntries = imParser.GenerateEntries("base\\data\\concepts.txt");
            for (int i = 0; i < loadedEntries.Length; ++i)
            {
                ConceptImageEntry createdItem = new ConceptImageEntry(loadedEntries[i].getModelPath,
                    loadedEntries[i].getDescriptionText, loadedEntries[i].getTitle, itemPos);
                // Each image starts after the previous image's width plus the gap. For example, a
                // first image 910 wide places the second at x = 0 + 910 + 256 = 1166.
                itemPos.X += createdItem.getRectangle.Width + IMAGE_GAP;
                conceptImages.Add(createdItem);
            }
            
            // 70 px from the left and 90 px above the bottom of the back buffer.
            Vector2 buttonPos = new Vector2(70, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - 90);
            backButton = new BackButton(buttonPos, ButtonExit, Globals.arrow_left, "Back");
        }

        /// <summary>
        /// In normal it restores bloom and leaves the screen. In zoomed it starts the zoom-out.
        /// During zooming or zoomOut only the click sound plays.
        /// </summary>
        public void ButtonExit(object sender, EventArgs data)
        {
            Globals.ui_click.Play();
            if (pageState == ImagePageState.normal)
            {
                Globals.screenManager.getBloom.Settings = BloomSettings.PresetSettings[6];
                ExitScreen();
            }
            else if (pageState == ImagePageState.zoomed)
            {
                DoZoomout();
            }
        }

        public override void Update(GameTime gameTime)
        {           
            if (pageState == ImagePageState.zooming || pageState == ImagePageState.zoomOut)
            {
                // Clamping to ZOOMTIME makes lerp reach exactly 1, so the state change below is
                // guaranteed to fire.
                zoomTimer = (int)MathHelper.Min(zoomTimer + gameTime.ElapsedGameTime.Milliseconds, ZOOMTIME);
                float lerp = zoomTimer / (float)ZOOMTIME;
                float smoothLerp = Helpers.smoothstepOut(lerp);

                if (pageState == ImagePageState.zooming)
                {
                    camera2D.Pos = Vector2.Lerp(cameraStartPos, cameraEndPos, smoothLerp);
                    camera2D.Zoom = MathHelper.Lerp(ZOOM_FAR, ZOOM_CLOSE, smoothLerp);
                    if (lerp >= 1)
                    {
                        pageState = ImagePageState.zoomed;
                    }
                }
                else
                {
                    camera2D.Pos = Vector2.Lerp(cameraStartPos, cameraEndPos, smoothLerp);
                    // The zoom reverses, but the position target is the image nearest the camera
                    // (set by DoZoomout). The overview therefore ends on the image that was last
                    // viewed.
                    camera2D.Zoom = MathHelper.Lerp(ZOOM_CLOSE, ZOOM_FAR, smoothLerp);
                    if (lerp >= 1)
                    {
                        pageState = ImagePageState.normal;
                    }
                }
            }
            else if (pageState == ImagePageState.normal)
            {
                // The intro slide from X -2000 runs only in the normal state. A zoom ends it, so it
                // never resumes after the zoom-out.
                if (introTimer < INTROTIME)
                {
                    introTimer = (int)MathHelper.Min(introTimer + gameTime.ElapsedGameTime.Milliseconds, INTROTIME);
                    float p = introTimer / (float)INTROTIME;
                    float smoothP = Helpers.smoothstepOut(p);

                    camera2D.Pos = Vector2.Lerp(introPosStart, introPosEnd, smoothP);
                }
            }
            else if (pageState == ImagePageState.zoomed)
            {
                // Wheel zoom and image stepping can run in the same frame. The scroll block runs
                // second, so its Zoom write wins while both are active.
                if (camZooming)
                {
                    camZoomTimer = (int)MathHelper.Min(camZoomTimer + gameTime.ElapsedGameTime.Milliseconds, CAMZOOMTIME);
                    float lerp = camZoomTimer / (float)CAMZOOMTIME;

                    // Linear rather than smoothstep, so short wheel zooms feel immediate.
                    camera2D.Zoom = MathHelper.Lerp(camZoomStart, camZoomEnd, lerp);

                    if (lerp >= 1) camZooming = false;
                }

                if (scrolling)
                {
                    scrollTimer = (int)MathHelper.Min(scrollTimer + gameTime.ElapsedGameTime.Milliseconds, SCROLLTIME);
                    float lerp = scrollTimer / (float)SCROLLTIME;
                    float smoothLerp = Helpers.smoothstepOut(lerp);

                    camera2D.Pos = Vector2.Lerp(scrollStartPos, scrollEndPos, smoothLerp);
                    camera2D.Zoom = MathHelper.Lerp(scrollZoomStart, scrollZoomEnd, smoothLerp);

                    if (scrollTimer >= SCROLLTIME)
                    {
                        scrolling = false;
                    }
                }
            }

            // Runs in every state, so the Back button stays responsive during animations.
            backButton.Update(gameTime, true);

            base.Update(gameTime);
        }

        /// <summary>
        /// Squared distance between the camera and each image centre, truncated to ints. A strict
        /// &lt; lets the lower index win ties. It returns -1 when there are no images.
        /// </summary>
        private int GetClosestImageToCamera()
        {
            int minDist = int.MaxValue;
            int minDistIndex = -1;
            for (int i = 0; i < conceptImages.Count; ++i)
            {
                Vector2 imageCenter = conceptImages[i].getCenter;
                int distance = Helpers.GetDistanceSquared((int)imageCenter.X, (int)imageCenter.Y,
                    (int)camera2D.Pos.X, (int)camera2D.Pos.Y);
                if (distance < minDist)
                {
                    minDist = distance;
                    minDistIndex = i;
                }
            }

            return minDistIndex;
        }

        /// <summary>
        /// UpdateHover runs first, so GetHoveringImage reads hover flags from this frame's mouse
        /// position.
        /// </summary>
        public override void UpdateInput(GameTime gameTime)
        {
            UpdateHover(gameTime);

            if (pageState == ImagePageState.normal)
            {
                UpdateMovement(gameTime);

                int hoveringImage = GetHoveringImage();
                // Requires a release soon after the press. A long drag over an image pans the
                // camera without zooming in.
                if (InputManager.GetMouseJustReleased((int)MouseButtons.Left) && InputManager.getMouseTimeSinceLastLeftClick < CLICK_TIME && hoveringImage >= 0)
                {
                    cameraStartPos = camera2D.Pos;
                    cameraEndPos = conceptImages[hoveringImage].getCenter;
                    pageState = ImagePageState.zooming;
                    zoomTimer = 0;
                    introTimer = INTROTIME;
                    Globals.ui_whooshlow1.Play(0.2f, 0, 0);
                }

                // Goes through ButtonExit, so Escape also restores the bloom preset and plays the
                // click.
                if (InputManager.GetKeyboardClick(Keys.Escape))
                {
                    ButtonExit(null, null);
                }
            }
            else if (pageState == ImagePageState.zoomed)
            {
                UpdateMovement(gameTime);

                if (InputManager.GetKeyboardClick(Keys.Escape))
                {
                    DoZoomout();
                }
            }

            base.UpdateInput(gameTime);
        }

        /// <summary>
        /// The target is the nearest image, not where the zoom began. Panning or stepping while
        /// zoomed therefore changes where the overview comes to rest.
        /// </summary>
        private void DoZoomout()
        {
            cameraStartPos = camera2D.Pos;
            int closestImage = GetClosestImageToCamera();
            cameraEndPos = conceptImages[closestImage].getCenter;
            pageState = ImagePageState.zoomOut;
            zoomTimer = 0;
            Globals.ui_whooshlow1.Play(0.2f, 0, 0);
        }

        /// <summary>
        /// Hover is frozen during a long drag and in every state other than normal. Entries are
        /// still updated with false, so their hover timers run back down instead of sticking.
        /// </summary>
        private void UpdateHover(GameTime gameTime)
        {
            bool updateHover = true;
            if (InputManager.GetMouseHeld((int)MouseButtons.Left) && InputManager.getMouseTimeSinceLastLeftClick > CLICK_TIME)
            {
                updateHover = false;
            }
            if (pageState != ImagePageState.normal)
            {
                updateHover = false;
            }

            // The mouse is mapped from screen to world space through the inverse camera matrix, so
            // hit tests match the zoomed and panned view.
            Vector2 worldPos = ViewToWorld(InputManager.getMousePosition, camera2D.get_transformation(getGraphicsDevice.GraphicsDevice));
            for (int i = 0; i < conceptImages.Count; ++i)
            {
                conceptImages[i].Update(gameTime, worldPos, updateHover);
            }
        }

        /// <summary>
        /// Drag panning scales mouse delta by frame time. In normal, a 10 px delta over 16 ms moves
        /// X by 10 * 0.4 * 16 = 64 units, and Y is locked. In zoomed both axes move.
        /// </summary>
        private void UpdateMovement(GameTime gameTime)
        {
            if (InputManager.GetMouseHeld((int)MouseButtons.Left))
            {
                if (pageState == ImagePageState.normal)
                {
                    camera2D.Pos = new Vector2(camera2D.Pos.X - InputManager.getMouseDelta.X * SCROLL_MULTIPLIER * gameTime.ElapsedGameTime.Milliseconds, camera2D.Pos.Y);
                }
                else if (pageState == ImagePageState.zoomed)
                {
                    camera2D.Pos = new Vector2(camera2D.Pos.X - InputManager.getMouseDelta.X * SCROLL_MULTIPLIER_ZOOMED * gameTime.ElapsedGameTime.Milliseconds,
                        camera2D.Pos.Y - InputManager.getMouseDelta.Y * SCROLL_MULTIPLIER_ZOOMED * gameTime.ElapsedGameTime.Milliseconds);
                }
            }

            if (InputManager.GetScrollwheelChanged() && pageState == ImagePageState.zoomed)
            {
                // If zoom is already outside [0.9, 6], the wheel is ignored. camZoomEnd is clamped
                // to that range, so wheel zoom itself stays within it.
                if (camera2D.Zoom < CAMZOOM_FAR || camera2D.Zoom > CAMZOOM_CLOSE)
                    return;
                camZooming = true;
                camZoomTimer = 0;
                camZoomStart = camera2D.Zoom;

                // For example, a wheel delta of 120 over 16 ms gives 120 * 16 * 0.0007 = 1.344.
                // Starting from zoom 1 the target is 2.344. The start is the current zoom, so a
                // new tick restarts from mid-animation.
                float zoomDelta = InputManager.GetScrollwheelDelta() * gameTime.ElapsedGameTime.Milliseconds * ZOOMFACTOR;
                camZoomEnd = MathHelper.Clamp(camera2D.Zoom + zoomDelta, CAMZOOM_FAR, CAMZOOM_CLOSE);
            }

            if (pageState == ImagePageState.normal)
            {
                // Holding right and left together makes the two moves cancel out.
                if (InputManager.GetKeyboardHeld(Keys.Right) || InputManager.GetKeyboardHeld(Keys.PageDown))
                {
                    camera2D.Pos = new Vector2(camera2D.Pos.X + KEYBOARD_MOVESPEED * gameTime.ElapsedGameTime.Milliseconds, camera2D.Pos.Y);
                }

                if (InputManager.GetKeyboardHeld(Keys.Left) || InputManager.GetKeyboardHeld(Keys.PageUp))
                {
                    camera2D.Pos = new Vector2(camera2D.Pos.X - KEYBOARD_MOVESPEED * gameTime.ElapsedGameTime.Milliseconds, camera2D.Pos.Y);
                }
            }
            else if (pageState == ImagePageState.zoomed)
            {
                // Click rather than held, so each key press steps exactly one image. Left wins if
                // both are pressed.
                if (InputManager.GetKeyboardClick(Keys.Left) || InputManager.GetKeyboardClick(Keys.PageUp))
                {
                    ScrollSelection(-1);
                }
                else if (InputManager.GetKeyboardClick(Keys.Right) || InputManager.GetKeyboardClick(Keys.PageDown))
                {
                    ScrollSelection(1);
                }
            }
        }

        /// <summary>
        /// Steps from the image nearest the camera and wraps at both ends. With 5 images, index 4 +
        /// 1 becomes 0 and index 0 - 1 becomes 4.
        /// </summary>
        private void ScrollSelection(int direction)
        {
            int currentIndex = GetClosestImageToCamera();
            int nextIndex = currentIndex + direction;
            if (nextIndex < 0) nextIndex = conceptImages.Count - 1;
            else if (nextIndex >= conceptImages.Count) nextIndex = 0;

            scrollTimer = 0;
            scrolling = true;
            scrollStartPos = camera2D.Pos;
            scrollEndPos = conceptImages[nextIndex].getCenter;
            scrollZoomStart = camera2D.Zoom;
            scrollZoomEnd = ZOOM_CLOSE;
        }

        /// <summary>
        /// Inverting the camera transform turns a screen point into the world point drawn there.
        /// </summary>
        public Vector2 ViewToWorld(Vector2 pos, Matrix transform)
        {
            return Vector2.Transform(pos, Matrix.Invert(transform));
        }

        public override void Draw2D(GameTime gameTime)
        {
            backButton.Draw2D(gameTime, getSpriteBatch, getTransition);

            base.Draw2D(gameTime);
        }

        public override void Draw2DScaled(GameTime gameTime)
        {
            for (int i = 0; i < conceptImages.Count; ++i)
            {
                // Descriptions are drawn only while zooming in or zoomed. They disappear as soon
                // as zoomOut starts.
                conceptImages[i].Draw(getSpriteBatch, (pageState == ImagePageState.zoomed || pageState == ImagePageState.zooming));
            }
        }

        /// <summary>
        /// Index of the first hovered image, or -1 when none is hovered.
        /// </summary>
        private int GetHoveringImage()
        {
            for (int i = 0; i < conceptImages.Count; ++i)
            {
                if (conceptImages[i].getHovering)
                    return i;
            }

            return -1;
        }
    }

    /// <summary>
    /// One image in the strip. It holds its fixed world rectangle, a wrapped description and a 0..1
    /// hover amount that drives the lift, shadow and title effects.
    /// </summary>
    class ConceptImageEntry
    {
        private const int IMAGE_MAXSIZE = 512;
        private const int HOVER_TIME = 150;

        private Rectangle rect;
        private string title;
        private string description;
        private int imageIndex;

        private bool hovering;
        private float hoverLerp;
        private int hoverTimer;

        public ConceptImageEntry(string _texture, string _description, string _title, Vector2 _startPos)
        {
            description = _description;
            title = _title;
            // The texture name must match a conceptImageNames member. Enum.Parse throws otherwise,
            // and the value is used as an index into Globals.conceptImage.
            imageIndex = (int)Enum.Parse(typeof(conceptImageNames), _texture);

            rect.Height = IMAGE_MAXSIZE;
            // Height is fixed at 512 and width keeps the aspect ratio using integer division. A
            // 1920x1080 texture gives 1920 * 512 / 1080 = 910.
            rect.Width = Globals.conceptImage[imageIndex].Width * IMAGE_MAXSIZE / Globals.conceptImage[imageIndex].Height;
            rect.X = (int)_startPos.X;
            rect.Y = (int)_startPos.Y;

            EntryParser ep = new EntryParser();
            // Wrapped to the image width so the description fits under it.
            description = ep.WordWrap(description, rect.Width, Globals.fontRoboto16);
        }

        public Rectangle getRectangle { get { return rect; } }
        public bool getHovering { get { return hovering; } }
        public Vector2 getCenter { get { return new Vector2(rect.Center.X, rect.Center.Y); } }

        /// <summary>
        /// hoverTimer ramps up to 150 ms while the mouse is inside and hover is allowed, and back
        /// down to 0 otherwise. hoverLerp is that timer as 0..1.
        /// </summary>
        public void Update(GameTime gameTime, Vector2 mousePos, bool updateHover)
        {
            if (rect.Contains((int)mousePos.X, (int)mousePos.Y) && updateHover)
            {
                hoverTimer = (int)MathHelper.Min(hoverTimer + gameTime.ElapsedGameTime.Milliseconds, HOVER_TIME);
                hovering = true;
            }
            else
            {
                hoverTimer = (int)MathHelper.Max(hoverTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
                hovering = false;
            }

            hoverLerp = hoverTimer / (float)HOVER_TIME;
        }

        public void Draw(SpriteBatch spritebatch, bool drawDescription)
        {
            // The shadow is offset 16 px and grown 48 px. Its alpha falls from 64 to 16 as the
            // image lifts. Layer depth 0.9 orders it apart from the text at 0.5.
            Rectangle shadowRect = rect;
            shadowRect.X += 16;
            shadowRect.Y += 16;
            shadowRect.Width += 48;
            shadowRect.Height += 48;
            Color shadowColor = Color.Lerp(new Color(0, 0, 0, 64), new Color(0, 0, 0, 16), hoverLerp);
            spritebatch.Draw(Globals.dropshadow, shadowRect, new Rectangle(0, 0, 256, 256), shadowColor, 0f, new Vector2(0f, 0f), SpriteEffects.None, 0.9f);

            Rectangle drawRect = rect;
            // At full hover the image shifts 16 px left and 32 px up, away from the shadow.
            drawRect.X += (int)MathHelper.Lerp(0, -16, hoverLerp);
            drawRect.Y += (int)MathHelper.Lerp(0, -32, hoverLerp);
            spritebatch.Draw(Globals.conceptImage[imageIndex], drawRect, Color.White);
        
            float scale;
            // While hovering, PopLerp is used for the title scale, passing 1.5 before
            // settling at 1.3. When hover ends, the scale eases linearly back from 1.3 to 1.
            if (hovering) scale = Helpers.PopLerp(1f, 1.5f, 1.3f, hoverLerp);
            else scale = MathHelper.Lerp(1f, 1.3f, hoverLerp);

            // The title rises with the image by up to 32 px.
            float yOffset = MathHelper.Lerp(0, -32, hoverLerp);

            Color color = Color.Lerp(Globals.COLOR_TEXT, Globals.COLOR_TITLE, hoverLerp);
            Vector2 stringDims = Globals.fontRoundslab.MeasureString(title);
            // The origin is set to the string height, so the title's bottom sits at rect.Y + 8 +
            // yOffset. Scaling grows it upward and right from that point.
            spritebatch.DrawString(Globals.fontRoundslab, title, new Vector2(rect.X, rect.Y + 8 + yOffset), color, 0f,
                new Vector2(0, stringDims.Y), scale, SpriteEffects.None, 0.5f);

            if (drawDescription)
            {
                // Every rectangle is IMAGE_MAXSIZE tall, so this places the text 8 px under the
                // image.
                spritebatch.DrawString(Globals.fontRoboto16, description, new Vector2(rect.X, rect.Y + IMAGE_MAXSIZE + 8), Globals.COLOR_TEXT,
                   0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0.5f);
            }
        }
    }

    /// <summary>
    /// Vertical list of sounds. Entries keep fixed base positions, and one scroll offset moves them
    /// all. The offset is eased by the wheel and by selection, and set directly by dragging.
    /// </summary>
    public class SoundPage : Screen
    {
        private const int ENTRYHEIGHT = 50;
        private const int SCROLLTIME = 300;
        /// <summary>
        /// The wheel delta is multiplied by this and by frame milliseconds to get pixels of scroll.
        /// </summary>
        private const float SCROLLAMOUNT = 0.1f;
        private const int DESCRIPTIONWIDTH = 500;

        private BackButton backButton;
        private bool scrolling;
        private int scrollTimer;

        /// <summary>
        /// scrollPos is the live offset applied to every entry. scrollStartPos and scrollEndPos are
        /// the ends of the current eased scroll.
        /// </summary>
        private float scrollStartPos;
        private float scrollEndPos;
        private float scrollPos;

        /// <summary>
        /// -1 means nothing is selected yet.
        /// </summary>
        private int selectedIndex;
        private List<SoundEntry> soundEntries;

        /// <summary>
        /// Mouse Y from the previous drag frame. It is used to turn vertical drags into scroll
        /// deltas.
        /// </summary>
        private int lastMouseY;

        public SoundPage()
        {
            EntryParser eParser = new EntryParser();
            eParser.doWordWrap = false;
            ListEntry[] loadedEntries = eParser.GenerateEntries("base\\data\\sounds.txt");

            // The first entry sits at a third of the width and half the height. Each following one
            // is 50 px lower.
            Vector2 itemPos = new Vector2(getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 3, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight / 2);
            soundEntries = new List<SoundEntry>();
            for (int i = 0; i < loadedEntries.Length; ++i)
            {
                string desc = loadedEntries[i].getDescriptionText;
                // Descriptions are wrapped here to 500 px with fontRoboto, not by the parser.
                desc = eParser.WordWrap(desc, DESCRIPTIONWIDTH, Globals.fontRoboto);
                SoundEntry createdItem = new SoundEntry(getContentManager, desc,
                    loadedEntries[i].getTitle, loadedEntries[i].getModelPath, itemPos);
                soundEntries.Add(createdItem);
                itemPos.Y += ENTRYHEIGHT;
            }

            Vector2 buttonPos = new Vector2(70, getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - 90);
            backButton = new BackButton(buttonPos, ButtonExit, Globals.arrow_left, "Back");

            selectedIndex = -1;
            lastMouseY = (int)InputManager.getMousePosition.Y;
        }

        /// <summary>
        /// Every sound is stopped before leaving, so nothing keeps playing after exit.
        /// </summary>
        public void ButtonExit(object sender, EventArgs data)
        {

            for (int i = 0; i < soundEntries.Count; ++i)
            {
                soundEntries[i].StopSound();
            }
            Globals.ui_click.Play();
            ExitScreen();
        }

        public override void Update(GameTime gameTime)
        {
            if (scrolling)
            {
                // Clamped so lerp reaches 1 and the final offset lands exactly on scrollEndPos.
                scrollTimer = Math.Min(scrollTimer + gameTime.ElapsedGameTime.Milliseconds, SCROLLTIME);
                float lerp = scrollTimer / (float)SCROLLTIME;
                float smoothLerp = Helpers.smoothstepOut(lerp);

                scrollPos = MathHelper.Lerp(scrollStartPos, scrollEndPos, smoothLerp);

                for (int i = 0; i < soundEntries.Count; ++i)
                {
                    soundEntries[i].SetOffset(scrollPos);
                }

                if (scrollTimer >= SCROLLTIME)
                {
                    scrolling = false;
                }
            }

            for (int i = 0; i < soundEntries.Count; ++i)
            {
                // Entries are passed false while the list animates, which keeps hover
                // off until scrolling settles.
                soundEntries[i].Update(gameTime, !scrolling);
            }

            base.Update(gameTime);
        }

        public override void UpdateInput(GameTime gameTime)
        {
            if (InputManager.GetScrollwheelChanged())
            {
                ScrollList(gameTime, InputManager.GetScrollwheelDelta());
            }

            // OnSelect fires only when the selection changes. Clicking the selected entry again
            // just replays it.
            int hoverIndex = GetHoverIndex();
            if (hoverIndex >= 0 && InputManager.GetMouseClick((int)MouseButtons.Left))
            {
                if (selectedIndex != hoverIndex)
                {
                    soundEntries[hoverIndex].OnSelect();
                }
                selectedIndex = hoverIndex;
                PlayAtIndex(gameTime, selectedIndex);
            }

            if (InputManager.GetKeyboardClick(Keys.Down))
            {
                // From -1, Down gives 0. Up gives -2, which PlayAtIndex wraps to the last entry.
                PlayAtIndex(gameTime, selectedIndex + 1);
            }
            else if (InputManager.GetKeyboardClick(Keys.Up))
            {
                PlayAtIndex(gameTime, selectedIndex - 1);
            }

            if (InputManager.GetMouseHeld_ThisFrame((int)MouseButtons.Left))
            {
                int newMouseY = (int)InputManager.getMousePosition.Y;
                // On the press frame lastMouseY is reset, so a stale Y from an earlier drag does
                // not cause a jump.
                if (InputManager.GetMouseClick((int)MouseButtons.Left))
                {
                    lastMouseY = newMouseY;
                }
                 
                if (lastMouseY != newMouseY)
                {
                    // Drag scrolling sets the offset directly, and moves a running eased scroll
                    // along with it.
                    UpdateScroll(newMouseY - lastMouseY);
                    lastMouseY = newMouseY;
                }
            }

            // Replays the current selection, or starts from the first entry when nothing is
            // selected.
            if (InputManager.GetKeyboardClick(Keys.Space) ||
                InputManager.GetKeyboardClick(Keys.Left) ||
                InputManager.GetKeyboardClick(Keys.Right))
            {
                if (selectedIndex >= 0)
                {
                    PlayAtIndex(gameTime, selectedIndex);
                }
                else
                {
                    PlayAtIndex(gameTime, 0);
                }
            }

            if (InputManager.GetKeyboardClick(Keys.Escape))
            {
                ButtonExit(null, null);
            }

            backButton.Update(gameTime, true);
            base.UpdateInput(gameTime);
        }

        /// <summary>
        /// All three values shift together, so an eased scroll in progress keeps its shape relative
        /// to the dragged position.
        /// </summary>
        private void UpdateScroll(int delta)
        {
            scrollPos += delta;
            scrollStartPos += delta;
            scrollEndPos += delta;

            for (int i = 0; i < soundEntries.Count; ++i)
            {
                soundEntries[i].SetOffset(scrollPos);
            }
        }

        /// <summary>
        /// Wrapping only corrects one step past either end, which is all the callers produce. All
        /// sounds are stopped first, so only one plays at a time.
        /// </summary>
        private void PlayAtIndex(GameTime gameTime, int idx)
        {
            if (idx < 0) idx = soundEntries.Count - 1;
            if (idx >= soundEntries.Count) idx = 0;
            selectedIndex = idx;

            for (int i = 0; i < soundEntries.Count; ++i)
            {
                soundEntries[i].StopSound();
            }
            soundEntries[selectedIndex].PlaySound();

            FocusOnIndex(gameTime, selectedIndex);
        }

        private void FocusOnIndex(GameTime gameTime, int index)
        {
            Vector2 nextPos = soundEntries[index].getPosition;
            // This is the offset that puts the entry at screen centre. At height 720 the list
            // starts at 360, entry 3 has base Y 510, and endY = -510 + 360 = -150.
            int endY = -(int)nextPos.Y + getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight / 2;
            ScrollListAbsolute(gameTime, endY);
        }

        private int GetHoverIndex()
        {
            for (int i = 0; i < soundEntries.Count; ++i)
            {
                if (soundEntries[i].getHovering)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The target adds onto the previous target, not the live position. Quick wheel ticks
        /// therefore build up distance.
        /// </summary>
        private void ScrollList(GameTime gameTime, int amount)
        {
            scrolling = true;
            scrollTimer = 0;
            scrollStartPos = scrollPos;
            // The target moves on from the running scroll's target by wheel delta times frame
            // time. A delta of 120 at 16 ms gives 120*0.1*16 = 192 px.
            scrollEndPos += amount * SCROLLAMOUNT * gameTime.ElapsedGameTime.Milliseconds;
        }

        /// <summary>
        /// Replaces any target built up from the wheel with an exact offset.
        /// </summary>
        private void ScrollListAbsolute(GameTime gameTime, int targetPos)
        {
            scrolling = true;
            scrollTimer = 0;
            scrollStartPos = scrollPos;
            scrollEndPos = targetPos;
        }

        public override void Draw2D(GameTime gameTime)
        {
            for (int i = 0; i < soundEntries.Count; ++i)
            {
                soundEntries[i].Draw(gameTime, getSpriteBatch, (i == selectedIndex));
                // Only the selected entry draws its details panel.
                if (selectedIndex == i)
                {
                    soundEntries[i].DrawDetails(gameTime, getSpriteBatch, getGraphicsDevice);
                }
            }

            // A 3 px vertical line runs from the first entry to 30 px past the last. It is shifted
            // by scrollPos so it moves with the list.
            Rectangle lineRect = new Rectangle();
            lineRect.X = (int)soundEntries[0].getPosition.X;
            lineRect.Y = (int)(soundEntries[0].getPosition.Y + scrollPos);
            lineRect.Height = (int)(soundEntries[soundEntries.Count - 1].getPosition.Y - soundEntries[0].getPosition.Y) + 30;
            lineRect.Width = 3;
            getSpriteBatch.Draw(Globals.white, lineRect, Globals.COLOR_TEXT);

            backButton.Draw2D(gameTime, getSpriteBatch, getTransition);

            base.Draw2D(gameTime);
        }
    }
}
