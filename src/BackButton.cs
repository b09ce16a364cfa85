/*
 * Shows a dot that grows into a wrapped Button on hover: Update runs a 120 ms hover timer from the
 * inner button's hover flag and updates that button with no bar offset. Draw2D draws a scaled,
 * recoloured dot until the timer is full, then the real button.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
	public class BackButton
	{
		const int HOVER_MAXTIME = 120;

		Vector2 position;
		Button button;

		int hoverTimer;
		float hoverLerp;
		public BackButton (Vector2 _position, EventHandler<EventArgs> _clickEvent, Texture2D texture, string label)
		{
			position = _position;
			button = new Button (_position, label, _clickEvent, texture);
		}

		public bool GetHover
		{
			get
			{
				return button.getHovering;
			}
		}

		public void ForcePosition(Vector2 _pos)
		{
			position = _pos;
			button.ForcePosition (_pos);
		}


		public void Update(GameTime gameTime, bool screenActive)
		{
			if (button.getHovering) 
				hoverTimer = Math.Min (hoverTimer + gameTime.ElapsedGameTime.Milliseconds, HOVER_MAXTIME);
			else
				hoverTimer = Math.Max (hoverTimer - gameTime.ElapsedGameTime.Milliseconds, 0);

			// Normalized hover progress; e.g. 60 ms of hover gives 0.5, a dot scale of 2.5 and a
			// colour halfway between text and title.
			hoverLerp = hoverTimer / (float)HOVER_MAXTIME;
			button.Update (gameTime, Vector2.Zero, screenActive);
		}

		public void Draw2D(GameTime gameTime, SpriteBatch spritebatch, float screenTransition)
		{
			if(hoverLerp >= 1)
			{
				button.Draw2D (gameTime, spritebatch);
			}
			else
			{
				float scale = MathHelper.Lerp (1, 4, hoverLerp);
				Color col = Color.Lerp (Globals.COLOR_TEXT, Globals.COLOR_TITLE, hoverLerp);
				col = Color.Lerp (col * 0, col, screenTransition);
				// The (32,32) origin and the matching offset keep the dot centred on the 64-pixel
				// button square while it scales.
				spritebatch.Draw (Globals.dot, position + new Vector2(32,32), new Rectangle(0,0,64, 64), col, 0, new Vector2 (32, 32), scale, SpriteEffects.None, 0.5f);
			}
		}
	}
}
