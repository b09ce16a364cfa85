/*
 * Runs the landing screen as a timed state machine: after a fade-in wait, the camera zooms from
 * distance 1 to 20000, holds until a click or key, then zooms out to 50000 and enters idle, where
 * the category boxes can be picked. Update advances the timed states and the dimming used while
 * another screen is on top. UpdateInput handles picking, clicks and camera wiggle. The draw
 * methods render the nine DisplayModels and skip all drawing once fully dimmed. Hovering category
 * box k (0 to 3) highlights labeled model k+5, and clicking box k opens that category's page.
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
	/// <summary>
	/// Initial landing page, containing four paths to pages 
	/// for props, images, sounds and characters
	/// </summary>
	public class TitlePage : Screen
	{
		//params
		const int UNFOCUSED_MAXTIME					= 400;	//time it takes for background to dim when not focused
		/// <summary>
		/// Serves both as the base screen transition time and as the wait in the fadein state
		/// before the title zoom starts.
		/// </summary>
		const int FADEIN_TIME						= 400;
		const int TITLEINTRO_TIME					= 2500;
		const int TITLE_ZOOMOUTTIME					= 2000;
		const int TITLE_ZOOMDISTANCE				= 20000;
		const int TITLE_DEFAULTDISTANCE				= 50000;
		const int SCREEN_WIGGLE_OFFSET				= 1000;
		/// <summary>
		/// Indices 0-3 are the pickable category boxes, 4 is the title, and 5-8 are the spinning
		/// labeled models that mirror the boxes' hover state.
		/// </summary>
		DisplayModel[] models;

		//overall camera instance
		Camera camera;
		
		//params
		TitlepageState titlepageState;
		/// <summary>
		/// Milliseconds spent in the current state; reset to 0 on every state change.
		/// </summary>
		int stateTimer;
		/// <summary>
		/// fadein is the enum's default and so the starting state; titleIdle has no timed branch in
		/// Update and is only left when UpdateInput sees input.
		/// </summary>
		enum TitlepageState
		{
			fadein,
			titleFadein,
			titleIdle,
			titleTransitionToIdle,
			idle
		}
		float lastCameraDistance;					//used by the camera to transition to idle mode after title intro
		
		
		/// <summary>
		/// -1 means no category box is hovered, otherwise it indexes models 0-3.
		/// </summary>
		int hoverIndex;
		int lastHover;

		int unfocusedTimer;
		float unfocusedLerp;

		//navigation button
		BackButton backButton;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public TitlePage()
			:base()
		{
			//set to slower transitions - 400ms
			transitionOnTime = FADEIN_TIME;

			models = new DisplayModel[9];
			models[0] = new DisplayModel(getContentManager, "models\\artbook_category\\category.xnb", new Vector3(0, 15000,-20000));
			models[1] = new DisplayModel(getContentManager, "models\\artbook_category\\category.xnb",new Vector3(0, -15000,20000));
			models[2] = new DisplayModel(getContentManager, "models\\artbook_category\\category2.xnb", new Vector3(10, 12600,36500));
			models[3] = new DisplayModel(getContentManager, "models\\artbook_category\\category2.xnb",new Vector3(10, -12600,-36500));
			// The title has no label, so its Draw2D returns at once, and UpdateInput never calls
			// its Update.
			models[4] = new DisplayModel(getContentManager, "models\\artbook_title\\title.xnb",Vector3.Zero);
			models[5] = new DisplayModel(getContentManager, "models\\bamboo\\bamboo.xnb",new Vector3(35000,2900,-2500));
			models[5].spin = true;
			models[5].textLabel = "Props";
			models[6] = new DisplayModel(getContentManager, "models\\artbook_pen\\pen.xnb",new Vector3(35000,-4800,3500));
			models[6].spin = true;
			models[6].textLabel = "Sketches";
			models[6].textlabelOffset = new Vector3(0,-400,0);
			models[7] = new DisplayModel(getContentManager, "models\\speaker\\speaker.xnb",new Vector3(35000,1500,8800));
			models[7].spin = true;
			models[7].textLabel = "Audio";

			models[8] = new DisplayModel(getContentManager, "models\\characters\\poncho\\mini.xnb",new Vector3(35000,-3300,-7000));
			models[8].spin = true;
			models[8].textLabel = "Characters";
			
			//initialize camera
			camera = new Camera();
			camera.AspectRatio = getGraphicsDevice.GraphicsDevice.Viewport.AspectRatio;
			// Matches the start value of the titleFadein lerp, so the zoom begins without a jump.
			camera.distance = 1;


			hoverIndex = -1;

			// The button sits 20 px from the left and 90 px above the back buffer's bottom;
			// Initialize recomputes the same spot after a device change.
			Vector2 backButtonPosition = new Vector2(20,getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - 90);
			backButton = new BackButton(backButtonPosition, ButtonPauseScreen, Globals.icon_menu, "Menu");
		}

		/// <summary>
		/// Special handling for this class, taking graphic device chagne into account
		/// </summary>
		override public void Initialize()
		{
			//update aspect ration for camera and screen element positions
			camera.AspectRatio = getGraphicsDevice.GraphicsDevice.Viewport.AspectRatio;
			Vector2 backButtonPosition = new Vector2(20,getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight - 90);
			backButton.ForcePosition(backButtonPosition);
		}

		#region "eventhandlers"
		public void ButtonPauseScreen(object sender, EventArgs data)
		{
			Globals.screenManager.AddScreen(new PausePage());
		}
		#endregion "eventhandlers"

		/// <summary>
		/// Top screen update
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			//update camera
			camera.Update(gameTime);

			if(titlepageState == TitlepageState.fadein)
			{
				stateTimer += gameTime.ElapsedGameTime.Milliseconds;
				if(stateTimer >= FADEIN_TIME)
				{
					stateTimer = 0;
					titlepageState = TitlepageState.titleFadein;
					Globals.ui_whooshlow1.Play(0.3f,0,0);
				}
			}
			else if(titlepageState == TitlepageState.titleFadein)
			{
				// The clamp keeps percentComplete at or below 1; for example, at 1250 ms it is 0.5
				// before easing.
				stateTimer=Math.Min(gameTime.ElapsedGameTime.Milliseconds + stateTimer, TITLEINTRO_TIME); 
				float percentComplete = (float)stateTimer/TITLEINTRO_TIME;
				float lerpPos = Helpers.smoothstepOut(percentComplete);
				
				//compute camera's zoomin
				camera.distance=MathHelper.Lerp(1,TITLE_ZOOMDISTANCE, lerpPos);
				if(percentComplete >= 1)
				{
					stateTimer = 0;
					titlepageState = TitlepageState.titleIdle;															
				}
			}
			else if(titlepageState == TitlepageState.titleTransitionToIdle)
			{
				// The zoom-out starts from lastCameraDistance rather than 20000, so skipping the
				// intro halfway still zooms out smoothly from where the camera stopped.
				stateTimer=Math.Min(gameTime.ElapsedGameTime.Milliseconds + stateTimer, TITLE_ZOOMOUTTIME); 
				float percentComplete = (float)stateTimer/TITLE_ZOOMOUTTIME;
				float lerpPos = Helpers.smoothstepOut(percentComplete);
				
				//compute camera's zoomout
				camera.distance=MathHelper.Lerp(lastCameraDistance,TITLE_DEFAULTDISTANCE, lerpPos);
				if(percentComplete >= 1)
				{
					stateTimer = 0;
					titlepageState = TitlepageState.idle;															
				}
			}


			//handle unfocused animation
			if(!Globals.screenManager.GetIsTopScreen(this) && unfocusedTimer < UNFOCUSED_MAXTIME)
			{
				// Dimming rises over 400 ms while another screen is on top and falls back when
				// this screen is top again; at 1, both draw methods return early.
				unfocusedTimer = Math.Min(unfocusedTimer + gameTime.ElapsedGameTime.Milliseconds, UNFOCUSED_MAXTIME);
				unfocusedLerp = (float)unfocusedTimer/UNFOCUSED_MAXTIME;
			}
			else if(Globals.screenManager.GetIsTopScreen(this) && unfocusedTimer > 0)
			{
				unfocusedTimer = Math.Max(unfocusedTimer - gameTime.ElapsedGameTime.Milliseconds,0);
				unfocusedLerp = (float)unfocusedTimer/UNFOCUSED_MAXTIME;
			}


			//update Buttons
			if(titlepageState == TitlepageState.idle)
			{
				// The back button only takes input once the zoom-out has finished.
				backButton.Update(gameTime, Globals.screenManager.GetIsTopScreen(this));
			}
			base.Update(gameTime);
		}


		/// <summary>
		/// Checks to see if user is inputting and then sends them to a new screen
		/// </summary>
		public override void UpdateInput(GameTime gameTime)
		{
			
			// Any of these inputs skips the intro, even mid-zoom, and the current distance is kept
			// so the zoom-out continues from it.
			if(titlepageState == TitlepageState.titleIdle || titlepageState == TitlepageState.titleFadein)
			{
				if( InputManager.GetMouseClick(0) || InputManager.GetMouseClick(1) || InputManager.GetKeyboardClick(Keys.Enter) || InputManager.GetKeyboardClick(Keys.Space) || InputManager.GetKeyboardClick(Keys.Escape))
				{
					stateTimer = 0;
					lastCameraDistance = camera.distance;
					titlepageState = TitlepageState.titleTransitionToIdle;
					Globals.ui_click.Play();
					Globals.ui_whooshlow1.Play(0.3f,-1,0);
				}
			}
			else if(titlepageState == TitlepageState.idle || titlepageState == TitlepageState.titleTransitionToIdle)
			{

				bool success = false;
				Ray cursorRay = Helpers.GetMouseRay(InputManager.getMousePosition, Globals.screenManager.GraphicsDevice.Viewport, camera);
				// Boxes are tested in index order and a later hit overwrites an earlier one, so
				// where boxes overlap the highest index wins.
				for(int i = 0;i<4;i++)
				{
					if(models[i].CheckRayIntersection(cursorRay))
					{
						hoverIndex = i;
						success = true;
					}
				}

				if(!success)
				{
					hoverIndex = -1;
				}

				// Pointing at the back button cancels any box hover, so a click there does not
				// also open a category.
				if(backButton.GetHover)
				{
					hoverIndex = -1;
				}

				// The rollover sound plays only when the hover moves onto a box, not when it
				// leaves; lastHover starts at 0 and hoverIndex at -1, so the first pass just syncs
				// them silently.
				if(lastHover != hoverIndex)
				{
					if(hoverIndex >=0)
					{
						Globals.ui_rollover.Play();
					}
					lastHover = hoverIndex;
				}

				//update displaymodels
				for(int i = 5;i<models.Length;i++)
				{
					// With hoverIndex at -1, i equals hoverIndex+5 only for i = 4, which the loop
					// skips, so no model is highlighted.
					models[i].Update(gameTime, i == hoverIndex + 5);
				}

				//click on displaymodels
				if(InputManager.GetMouseClick(0))
				{
					if(hoverIndex == 0)
					{
						OpenPage(new ListPage("base\\data\\props.txt"));
					}
					else if(hoverIndex == 1)
					{
						OpenPage(new ImagePage());
					}
					else if(hoverIndex == 2)
					{
						OpenPage(new SoundPage());
					}
					else if(hoverIndex == 3)
					{
						OpenPage(new ListPage("base\\data\\characters.txt"));
					}
				}
			}
			
			// Escape also skips the intro above, but that branch changes the state first, so the
			// same key press does not also open the pause page.
			if(titlepageState == TitlepageState.idle && InputManager.GetKeyboardClick(Keys.Escape))
			{
				Globals.ui_click.Play();
				ButtonPauseScreen(null,null);
			}
		
			Vector2 mouseFraction = new Vector2();
			int backBufferWidth = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth;
			int backBufferHeight = getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight;
			mouseFraction.X = InputManager.getMousePosition.X / backBufferWidth;
			mouseFraction.Y = InputManager.getMousePosition.Y / backBufferHeight;
			
			// With the mouse at the left edge Z is 1000, at the centre it is 0, and at the right
			// edge it is -1000; Y maps top to bottom the same way, shifting the camera with the
			// pointer.
			camera.cameraPosition.Z = MathHelper.Lerp(SCREEN_WIGGLE_OFFSET, -SCREEN_WIGGLE_OFFSET,mouseFraction.X);
			camera.cameraPosition.Y = MathHelper.Lerp(SCREEN_WIGGLE_OFFSET, -SCREEN_WIGGLE_OFFSET,mouseFraction.Y);

			base.UpdateInput(gameTime);
		}


		
		private void OpenPage(Screen newScreen)
		{
			Globals.ui_click.Play();
			Globals.ui_whooshlow1.Play(0.1f,0.5f,1);
			Globals.screenManager.AddScreen(newScreen);
		}
		
		public override void Draw3D(GameTime gameTime)
		{
			if(unfocusedLerp >= 1)
			{
				return;
			}

			getGraphicsDevice.GraphicsDevice.BlendState = BlendState.AlphaBlend;
			for(int i = 0;i<models.Length;i++)
			{
				models[i].Draw3D(gameTime, camera);
			}
			base.Draw3D(gameTime);
		}
		
		public override void Draw2D(GameTime gameTime)
		{
			if(unfocusedLerp >= 1)
			{
				return;
			}
			for(int i = 0;i<models.Length;i++)
			{
				models[i].Draw2D(gameTime, getGraphicsDevice, camera, getSpriteBatch);
			}
			// The overlay fades from transparent to the background colour as unfocusedLerp rises,
			// covering the scene while another screen is on top.
			if(unfocusedLerp > 0)
			{
				Color unfocusedColor = Color.Lerp(Color.Transparent, Globals.COLOR_BACKGROUND, unfocusedLerp);
				getSpriteBatch.Draw(Globals.white, new Rectangle(0,0,getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth,getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight),unfocusedColor);
			}
			// Drawn only in idle, matching the only state in which Update feeds it input.
			if(titlepageState == TitlepageState.idle)
			{
				backButton.Draw2D(gameTime,getSpriteBatch, getTransition);
			}
		}
	}
}
