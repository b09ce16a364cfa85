/*
 * A row of buttons that slides up from the bottom of the screen when the mouse nears it. Update
 * switches state with hysteresis from the mouse height, moves a 200 ms timer toward open or
 * closed, turns it into the bar's Y and passes that as an offset to each button's Update. Draw2D
 * draws the buttons, then a hint arrow that rises and fades as the bar opens.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
	public class ControlBar
	{
		private const int BAR_MOVETIME = 200;
		private const int BAR_ACTIVATIONHEIGHT = 40;
		private const int BAR_DEACTIVATIONHEIGHT = 120;
		private const int BAR_MAXHEIGHT = 70;

		private List<Button> buttons;
		private Vector2 position;
		private int lerpTimer;
		private float currentLerp;

		private Vector2 arrowPosition;
		private long lifetime;

		enum ControlbarState
		{
			off,active
		}
		private ControlbarState controlbarState;

		public ControlBar ()
		{
			buttons = new List<Button> ();
			arrowPosition = new Vector2 (Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth / 2, Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - BAR_ACTIVATIONHEIGHT);

			// lifetime has not advanced yet, so this checks whether the mouse is in the bottom 70
			// pixels; if so the bar starts fully open.
			if (lifetime < 100 && GetMouseInActivationPosition ()) 
			{
				lerpTimer = BAR_MOVETIME;
				controlbarState = ControlbarState.active;
			}
		}

		public bool GetControlbarState
		{
			get
			{
				return controlbarState == ControlbarState.active;
			}
		}

		public void ForceHoverLerp()
		{
			for (int i = 0; i < buttons.Count; i++) 
			{
				buttons [i].ForceHoverLerp ();
			}
		}
		public void AddButton(Button button)
		{
			if (GetMouseInActivationPosition ()) 
			{
				// Gives the new button a start position matching an open or closed bar before the
				// first Update overwrites position.
				position = new Vector2 (0, Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - BAR_MAXHEIGHT);
			} 
			else
			{
				position = new Vector2 (0, Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight );
			}
			button.UpdatePosition (position);
			buttons.Add (button);
		}

		bool GetMouseInActivationPosition()
		{
			return InputManager.getMousePosition.Y > Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - BAR_MAXHEIGHT;
		}

		public void Update(GameTime gameTime, GraphicsDeviceManager graphicsDevice, bool screenActive)
		{
			lifetime += gameTime.ElapsedGameTime.Milliseconds;
			
			// Between the two lines the state holds: with a 720-pixel back buffer the bar opens
			// once the mouse Y exceeds 680 and closes when it falls under 600.
			if(InputManager.getMousePosition.Y < graphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - BAR_DEACTIVATIONHEIGHT)
			{
				controlbarState = ControlbarState.off;
			}
			else if(InputManager.getMousePosition.Y > graphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - BAR_ACTIVATIONHEIGHT)
			{
				controlbarState = ControlbarState.active;
			}
			
			if (controlbarState == ControlbarState.off) 
			{
				lerpTimer = Math.Max (lerpTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
			} 
			else 
			{
				lerpTimer = Math.Min (gameTime.ElapsedGameTime.Milliseconds + lerpTimer, BAR_MOVETIME);
			}

			currentLerp = MathHelper.Lerp (0, 1, lerpTimer / (float)BAR_MOVETIME);

			// Helpers.PopLerp gets the closed height, a point 30 pixels above the open height, the
			// open height and the timer fraction; with 720 pixels the open bar sits at Y 650.
			float tempY = Helpers.PopLerp (graphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight, graphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - BAR_MAXHEIGHT - 30, graphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - BAR_MAXHEIGHT, currentLerp);
			position = new Vector2 (0, tempY);

			
			for (int i = 0; i < buttons.Count; i++) 
			{
				buttons [i].Update (gameTime, position, screenActive);
			}
		}

		public void Draw2D(GameTime gameTime, SpriteBatch spritebatch, GraphicsDeviceManager graphicsDevice, float screenTransition)
		{
			for (int i = 0; i < buttons.Count; i++) 
			{
				buttons [i].Draw2D (gameTime, spritebatch);
			}

			// && binds tighter than ||, so the arrow is hidden in the first 100 ms while the mouse
			// is in the activation area.
			if(lifetime < 100 && !GetMouseInActivationPosition() || lifetime > 100)
			{
				Vector2 loc = arrowPosition;
				loc.Y = MathHelper.Lerp (arrowPosition.Y, arrowPosition.Y - BAR_ACTIVATIONHEIGHT, currentLerp);

				// The arrow rises 40 pixels and fades out as the bar opens, with half alpha at
				// half open; screenTransition slides it in from the bottom edge.
				Color col = Color.Lerp (Globals.COLOR_TEXT * 1, Globals.COLOR_TEXT * 0, currentLerp);
			
				Vector2 offLocation = loc;
				offLocation.Y = graphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight;

				loc = Vector2.Lerp (offLocation, loc, screenTransition);

				spritebatch.Draw (Globals.controlbar_arrow, loc, col);
			}
		}
	}
}
