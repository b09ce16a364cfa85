using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace artbook_fna
{
	/// <summary>
	/// Represents singular list entries
	/// </summary>
	public class ListEntry
	{
		//params
		const int MINWIDTH	= 1490;		//hardcoded as these are static eventhough they may change, stops sme in-cut glitchiness...
		/// <summary>
		/// Minimum pick box size, so that thin models can still be hovered.
		/// </summary>
		const int MINHEIGHT	= 1000;		
		const int SCROLL_LERPTIME = 300;
		const int HOVER_LERPTIME = 100;


		Model myModel;
		
		string title;
		Vector3 modelPosition;
		Vector3 rotationCenter;
		Matrix modelRotation;
		
		BoundingBox pickerBox;
		Matrix[] transforms;
		Vector3 scrollOffset;
		
		bool lastHover;
		bool hover;
		int hoverLerpTimer;
		float hoverLerp;
		
		bool lerpActive;
		int lerpTimer;
		Vector3 lerpStartPosition;
		Vector3 lerpEndPosition;

		public bool SetHover
		{
			set{hover = value;}
		}
		public bool getHover
		{
			get{return hover;}
		}
		
		public string getTitle
		{
			get{return title;}
		}

		public Vector3 getModelPosition
		{
			// The visible position includes the list scroll; transitionOffset is applied only when
			// drawing.
			get{return modelPosition + scrollOffset;}
		}

		public void SetModelInitialPosition(Vector3 _position)
		{
			modelPosition = _position;
			// Shifts the model by its own Min.X, so that its edge rather than its origin lines up
			// at the given position.
			modelPosition.X -= boundingbox.Min.X;
		}
		
		string modelPath;
		string descriptionText;
		BoundingBox boundingbox;
		
		int camDistance;
		public Vector3 transitionOffset;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public ListEntry(string _title, string _modelPath, string _description, int _camDist)
		{
			//assign the present assets
			modelPath = _modelPath;
			
			//default values
			modelRotation = Matrix.Identity;
			rotationCenter = Vector3.Zero;
			title = _title;
			descriptionText = _description;
			
			camDistance = _camDist;
		}
		
		//lazily load model when called
		public void LoadModel(ContentManager contentManager)
		{
			//load model resources from disk
			myModel = contentManager.Load<Model>(modelPath);
			transforms = new Matrix[myModel.Bones.Count];
			
			//generate a bound box
			boundingbox = Helpers.GetBoundingBox(myModel);
		}
		
		public int GetModelWidth()
		{
			// Adds absolute values, which assumes the Z range spans the origin; a box lying
			// entirely on one side of it would be reported too wide.
			return (int)(Math.Abs(boundingbox.Min.Z) + Math.Abs(boundingbox.Max.Z));
		}
		

		public string getModelPath
		{
			get{return modelPath;}
		}
		public string getDescriptionText
		{
			get{return descriptionText;}
		}
		
		public int getCamDistance
		{
			get{return camDistance;}
		}
		
		/// <summary>
		/// Set imediately the position that is passed in
		/// </summary>
		public void SetPositionDeltaDirect(float delta)
		{
			scrollOffset.Z += delta;
			// A running ease moves along with it, so the direct step is kept.
			lerpStartPosition.Z += delta;
			lerpEndPosition.Z += delta;
		}
		
		/// <summary>
		/// Starts a fresh 300 ms ease from the current offset, so a call made during a running
		/// scroll continues from the current in-between offset instead of jumping, toward the
		/// running ease's end plus delta, so quick wheel ticks add up.
		/// </summary>
		public void SetPositionDeltaLerp(float delta)
		{
			//enable lerping
			lerpActive = true;
			lerpTimer = 0;
			
			//store the existing position
			lerpStartPosition = scrollOffset;			
			lerpEndPosition += new Vector3(0,0,delta);
		}
		
		/// <summary>
		/// Update individual elements on the list
		/// </summary>
		public void Update(GameTime gameTime)
		{
			//animations/timers	
			if(hover)
			{
				hoverLerpTimer = Math.Min(gameTime.ElapsedGameTime.Milliseconds + hoverLerpTimer, HOVER_LERPTIME);
			}
			else
			{
				hoverLerpTimer = Math.Max(hoverLerpTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
			}
			hoverLerp = ((float)hoverLerpTimer/HOVER_LERPTIME);

			if(lastHover != hover)
				{
					
					if(hover)
					{
						Globals.ui_rollover.Play();
					}
					lastHover = hover;
				}

			if(lerpActive)
			{
				// Clamping makes the final frame land exactly on lerpEndPosition before lerping
				// stops.
				lerpTimer = (int)MathHelper.Min(lerpTimer + gameTime.ElapsedGameTime.Milliseconds,SCROLL_LERPTIME);
				if(lerpTimer >= SCROLL_LERPTIME)
				{
					lerpActive = false;
				}
				//convert to percentage
				float lerpLocal = (float)lerpTimer/SCROLL_LERPTIME;
				//smooth step
				float lerpAmount = Helpers.smoothstepOut(lerpLocal);
				scrollOffset = Vector3.Lerp(lerpStartPosition, lerpEndPosition, lerpAmount);
			}

		}
		
		/// <summary>
		/// Check to see if ray intersects with the model's bounding box
		/// </summary>
		public bool CheckRayIntersection(Ray ray)
		{
			
			//override the boxes so that they are the same size no matter what
			//standarize the picking box size
			pickerBox = boundingbox;
			// Z grows to at least ±1490 and Y to -1500..max(Max.Y, 1000), so every entry has at
			// least the same clickable area; X is flattened to 2 units.
			pickerBox.Max.Z = Math.Max(boundingbox.Max.Z, MINWIDTH);
			pickerBox.Min.Z = Math.Min(boundingbox.Min.Z, -MINWIDTH);
			
			pickerBox.Max.X = 1;
			pickerBox.Min.X = -1;
			
			// -1000 - 500 gives -1500 in integer maths.
			pickerBox.Min.Y = -MINHEIGHT -MINHEIGHT/2;
			pickerBox.Max.Y = Math.Max(boundingbox.Max.Y, MINHEIGHT);

			//recalc bound box in world space
			pickerBox.Max += modelPosition + scrollOffset;
			pickerBox.Min += modelPosition + scrollOffset;

			//collision check with the new bounding box
			foreach(ModelMesh mesh in myModel.Meshes)
			{
				if(ray.Intersects(pickerBox) != null)
				{					
					return true;
				}
			}
			return false;
		}
		
		public void Draw3D(GameTime gameTime, Camera camera)
		{
			myModel.CopyAbsoluteBoneTransformsTo(transforms);
			//rendering loop		
			foreach (ModelMesh mesh in myModel.Meshes)
			{
				foreach (BasicEffect effect in mesh.Effects)
				{
					//set ligthing
					effect.LightingEnabled = true;
					effect.DirectionalLight0.DiffuseColor = new Vector3(1,1,1);
					Vector3 cameraangle = camera.getCameraAngle; 
					cameraangle.Normalize();
					effect.DirectionalLight0.Direction = cameraangle;
					effect.AmbientLightColor = new Vector3(0.6f,0.6f,0.6f);
					//set matricies
					effect.World 		= transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(-rotationCenter) *modelRotation * Matrix.CreateTranslation(modelPosition + scrollOffset + transitionOffset);
					effect.View 		= camera.View;
					effect.Projection 	= camera.Projection;
				}
				//draw mesh's parts
				mesh.Draw();
			}
		}
		
		public void Draw2D(GameTime gameTime, SpriteBatch spriteBatch, Camera camera, GraphicsDeviceManager graphics, float textAlpha)
		{

			//draw information on the thumbnail
			Vector3 temporaryPosition = modelPosition;
			// The title is anchored at the fixed list distance in X instead of the model's own X,
			// so all labels line up on one plane.
			temporaryPosition.X = -Globals.LISTPAGE_MODEL_DISTANCE;

			Matrix worldmatrix = Helpers.CreateWorldMatrix(temporaryPosition + scrollOffset + transitionOffset,modelRotation,new Vector3(1));
			Vector3 newDrawPosition = Helpers.Project(temporaryPosition + scrollOffset + transitionOffset, graphics.GraphicsDevice.Viewport, camera, worldmatrix);
			
			float labelScale = Helpers.PopLerp(1, 1.5f, 1.3f, hoverLerp);
			// Used as the DrawString rotation in radians, tilting from 0.7 to 0.45 with a pop as
			// the hover goes on.
			float offsetLerp = Helpers.PopLerp(0.7f, 0.45f, 0.5f, hoverLerp);
			
			spriteBatch.DrawString(Globals.fontRoundslab20,title,new Vector2(newDrawPosition.X + 15, newDrawPosition.Y + 5),(hover ? Globals.COLOR_TITLE : Globals.COLOR_TEXT) * textAlpha,offsetLerp,new Vector2(0,0),labelScale,SpriteEffects.None,0.5f);
		}
		
	}
}
