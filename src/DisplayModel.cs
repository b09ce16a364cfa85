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
	/// Models displayed on menu pages
	/// </summary>
	public class DisplayModel
	{
		/// <summary>
		/// Milliseconds for the hover highlight to go fully on or off.
		/// </summary>
		const int HOVER_LERPTIME	= 200;
		const int BOUNDINGBOX_SHRINKFACTOR = 1280;

		Model myModel;

		public bool spin;
		Vector3 modelPosition;
		Matrix modelRotation;
		Matrix[] transforms;

		BoundingBox boundingBox;
		BoundingBox baseSize;

		public string textLabel;
		public Vector3 textlabelOffset;
		
		int hoverTimer;
		float hoverLerp;
		
		float rotationTimer;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public DisplayModel(ContentManager contentManager, string _modelPath, Vector3 _position)
		{
			modelRotation = Matrix.Identity;
			
			//load model resources from disk
			myModel = contentManager.Load<Model>(_modelPath);
			transforms = new Matrix[myModel.Bones.Count];
			
			modelPosition = _position;
			//generate a bound box
			boundingBox = Helpers.GetBoundingBox(myModel);
			// The unshrunk box is kept for placing the label, separate from the pick box.
			baseSize = boundingBox;
			//clip some of the ends off due to some messed up model files
			boundingBox.Max.X = 1;
			boundingBox.Min.X = -1;
			boundingBox.Min.Y += BOUNDINGBOX_SHRINKFACTOR;
			boundingBox.Max.Y += -BOUNDINGBOX_SHRINKFACTOR;
			boundingBox.Min.Z += BOUNDINGBOX_SHRINKFACTOR;
			boundingBox.Max.Z += -BOUNDINGBOX_SHRINKFACTOR;
			//reposition the bound box to the model itself
			boundingBox.Max += modelPosition;
			boundingBox.Min += modelPosition;
		}

		/// <summary>
		/// Update
		/// </summary>
		public void Update(GameTime gameTime, bool hover)
		{
			if(hover)
			{
				hoverTimer = Math.Min(gameTime.ElapsedGameTime.Milliseconds + hoverTimer, HOVER_LERPTIME);
			}
			else
			{
				hoverTimer = Math.Max(hoverTimer - gameTime.ElapsedGameTime.Milliseconds, 0);
			}
			hoverLerp = ((float)hoverTimer/HOVER_LERPTIME);
		}

		/// <summary>
		/// Check to see if ray intersects with the model's bounding box
		/// </summary>
		public bool CheckRayIntersection(Ray ray)
		{
			//collision check
			foreach(ModelMesh mesh in myModel.Meshes)
			{
				// Tests the same box once per mesh, so the result does not depend on which mesh
				// matches; a model with no meshes is never hit.
				if(ray.Intersects(boundingBox) != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Draw labels, etc
		/// </summary>
		public void Draw2D(GameTime gameTime, GraphicsDeviceManager graphics, Camera camera, SpriteBatch spriteBatch)
		{
			if(String.IsNullOrEmpty(textLabel))
			{
				return;
			}

			Vector3 temporaryPosition = modelPosition;
			temporaryPosition.Y += baseSize.Max.Y/2;
			// The label sits half the model's height up and 300 units past the far Z edge, plus
			// any per-model offset.
			temporaryPosition.Z -= (baseSize.Max.Z + 300);
			temporaryPosition += textlabelOffset;
			
			Matrix worldmatrix = Helpers.CreateWorldMatrix(temporaryPosition, modelRotation,new Vector3(1,1,1));
			Vector3 newDrawPosition = Helpers.Project(temporaryPosition,graphics.GraphicsDevice.Viewport,camera,worldmatrix);
			//do not render if the point is behind camera			
			if(newDrawPosition.Z > 1)
			{
				return;
			}
			
			Vector2 size = Globals.fontRoundslab20.MeasureString(textLabel);
			Color labelcolor = Color.Lerp(Globals.COLOR_TEXT,Globals.COLOR_TITLE, hoverLerp);
			float labelScale = Helpers.PopLerp(1, 1.7f, 1.5f, hoverLerp);
			spriteBatch.DrawString(Globals.fontRoundslab20,textLabel,new Vector2(newDrawPosition.X,newDrawPosition.Y),labelcolor,0,new Vector2(0,size.Y/2),labelScale,SpriteEffects.None,0.5f);			
			
		}
		
		/// <summary>
		/// Draws a 3d model with 3d camera calcs based on box values
		/// </summary>
		public void Draw3D(GameTime gameTime, Camera camera)
		{
			//increment rotation			
			if(spin)
			{	
				// The rotation step follows cos(time) and is applied cumulatively, so the spin
				// speeds up, slows down and reverses every few seconds.
				rotationTimer += gameTime.ElapsedGameTime.Milliseconds * 0.001f;			
				modelRotation *= Matrix.CreateRotationY((float)Math.Cos(rotationTimer)*0.005f);
			}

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
					
					//hover animation
					float lerpdepth = Helpers.PopLerp(0,800,500,hoverLerp);
					Vector3 popped = new Vector3(0, lerpdepth, 0);					
					
					//set matricies
					effect.World = transforms[mesh.ParentBone.Index] * modelRotation * Matrix.CreateTranslation(modelPosition + popped);
					effect.View = camera.View;
					effect.Projection = camera.Projection;
				}
				//draw mesh's parts
				mesh.Draw();
			}
		}
	}
}
