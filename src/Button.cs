/*
 * A 64-pixel square icon button that follows a moving bar: each Update rebuilds its rectangle from
 * the base position plus the bar offset, tests the mouse, fires the click handler with a sound,
 * and advances the hover and click timers. Draw2D turns those timers into a lift, a background
 * flash toward white and a fading title above the icon. ForcePosition moves both the rectangle and
 * the base position, so the change survives later updates.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
	public class Button
	{
		const int CLICK_TIME = 200;
		const int HOVER_TIME = 200;
		const int BUTTONSIZE = 64;
		private string title;
		private Rectangle displayRect;
		private Vector2 basePosition;

		private Texture2D texture;
		//Mouse Hover
		private bool hovering;
		private int hoverTimer;
		private float hoverLerp;
		private bool lastHover;

		//Mouse Click
		private bool clickActive;
		private int clickTimer;
		private float clickLerp;
		public Color displaycolor;
		private event EventHandler<EventArgs> clickEvent;

		public bool getHovering
		{
			get
			{
				return hovering;
			}
		}

		public Button(Vector2 _position, string _title, EventHandler<EventArgs> _clickEvent, Texture2D _texture)
		{
			title = _title;
			basePosition = _position;
			displayRect.Width = BUTTONSIZE;
			displayRect.Height = BUTTONSIZE;
			clickEvent = _clickEvent;
			texture = _texture;
			displaycolor = Globals.COLOR_TITLE;
		}

		public void SetIcon(Texture2D _newTex)
		{
			texture = _newTex;
		}

		/// <summary>
		/// Uses the rectangle from the last Update; if the mouse is already over it, the hover rise
		/// is skipped and the button shows fully raised.
		/// </summary>
		public void ForceHoverLerp()
		{
			if (displayRect.Contains ((int)InputManager.getMousePosition.X, (int)InputManager.getMousePosition.Y)) 
			{
				hoverLerp = 1;
				hoverTimer = HOVER_TIME;
			}
		}

		public void Update(GameTime gameTime, Vector2 barPosition, bool screenActive)
		{
			if (clickActive) 
			{
				// The flash fades from full to none over 200 ms: 50 ms after a click clickLerp is
				// 0.75, and at 200 ms the click ends.
				clickTimer = Math.Min(clickTimer + gameTime.ElapsedGameTime.Milliseconds, CLICK_TIME);

				clickLerp = clickTimer / (float)CLICK_TIME;
				clickLerp = 1 - clickLerp;
				if (clickLerp <= 0)
					clickActive = false;
			}

			UpdatePosition (barPosition);
            if (displayRect.Contains((int)InputManager.getMousePosition.X, (int)InputManager.getMousePosition.Y) && screenActive)
            {
                hovering = true;
                if (InputManager.GetMouseClick(0))
                {
                    // With no handler a click returns at once, so that frame skips the hover timer
                    // and the rollover sound check.
                    if (clickEvent == null)
                        return;

                    clickActive = true;
                    clickTimer = 0;
                    clickLerp = 0;
                    clickEvent(this, new EventArgs());
                    Globals.ui_click.Play();
                }
            }
            else
            {
                hovering = false;
            }

			if(hovering)
				hoverTimer = (int)MathHelper.Min(hoverTimer + gameTime.ElapsedGameTime.Milliseconds, HOVER_TIME);
			else
				hoverTimer = (int)MathHelper.Max(hoverTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
			
			hoverLerp = hoverTimer / (float)HOVER_TIME;
			
			// lastHover makes the rollover sound play once per entry into the rectangle rather
			// than on every hovered frame.
			if(hovering != lastHover)
			{
				if(hovering)
                    Globals.ui_rollover.Play();

				lastHover = hovering;
			}
		}

		public void ForcePosition(Vector2 _position)
		{
			displayRect.X = (int)_position.X;
			displayRect.Y = (int)_position.Y;
			basePosition = _position;
		}


		public void UpdatePosition(Vector2 barPosition)
		{
			displayRect.X = (int)(basePosition.X + barPosition.X);
			displayRect.Y = (int)(basePosition.Y + barPosition.Y);
		}

		public void Draw2D(GameTime gameTime, SpriteBatch spritebatch)
		{
			// Negative offsets raise the button; while leaving it sinks linearly, e.g. a hoverLerp
			// of 0.5 gives -8 pixels.
			float yOffset;
			if (hovering)
				yOffset = Helpers.PopLerp (0, -24, -16, hoverLerp);
			else
				yOffset = MathHelper.Lerp (0, -16, hoverLerp);

			Rectangle offsetDisplayRect = displayRect;
			offsetDisplayRect.Y += (int)yOffset;
			Color _col = Color.Lerp (displaycolor, Color.White, clickLerp); 

			spritebatch.Draw (Globals.button, offsetDisplayRect, _col);
			spritebatch.Draw (texture, offsetDisplayRect, Color.White);

			if (hovering) 
			{
				Color textColor = Color.Lerp (Globals.COLOR_TEXT * 0, Globals.COLOR_TEXT, hoverLerp);
				Vector2 stringDimension = Globals.fontRoundslab20.MeasureString (title);
				float labelNormalScale = Helpers.PopLerp (0.9f, 1.1f, 1, hoverLerp);
				// The label is centred on the button and sits half a button height plus 5 pixels,
				// 37 pixels, above its top edge; half the string width is used as the origin.
				Vector2 labelLoc = new Vector2 (offsetDisplayRect.X + offsetDisplayRect.Width/2, offsetDisplayRect.Y - offsetDisplayRect.Height / 2 - 5);

				// A click shrinks the label by up to 0.1, returning as the flash fades.
				labelNormalScale = MathHelper.Lerp (labelNormalScale, labelNormalScale-0.1f, clickLerp);
				
				spritebatch.DrawString (Globals.fontRoundslab20, title, labelLoc, textColor, 0, new Vector2 (stringDimension.X / 2, 0), labelNormalScale, SpriteEffects.None, 0.5f);
			}
		}
	}
}
