/*
 * A 3D perspective camera that keeps its viewing distance in cameraPosition.X. Update rebuilds
 * Projection and View from the current fields, then advances a 200 ms eased reset back to
 * (defaultDistance, 0, 0) and a 100 ms linear zoom. Zoom and Reset only start these animations, so
 * Update must run each frame, and what they change reaches View on the following Update.
 * AspectRatio starts at 0 and this class never assigns it afterwards.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
    public class Camera
    {
        private const int RESET_TIME_MAX = 200;
        private const int ZOOM_TIME = 100;

        private const int ZOOM_MINIMUM = 400;
        private const int ZOOM_MAXIMUM = 30000;
        
		private const float min_distance = 300f;
		private const float max_distance = 60000f;

        private const float near_plane = 10.0f;
        private const float far_plane = 60000.0f;

        #region Fields

        private float defaultDistance;

        public Vector3 cameraPosition;

        private Vector3 cameraTarget;

        public Vector3 offset;

        private bool resetLerping;
        private int resetTimer;
        private Vector3 resetStartPosition;

        //Zoom lerping
        private int zoomTimer;
        private float zoomStartValue;
        private float zoomEndValue;
        private bool zoomLerpActive;
        #endregion

        #region Properties
        public Matrix View { get; private set; }
        public Matrix Projection { get; private set; }

        public float Pitch { get; set; }
        public float Yaw { get; set; }

        public void SetDefaultDistance(float value)
        {
            defaultDistance = value;
        }

        private float Distance { get; set; }

        /// <summary>
        /// Setting distance moves cameraPosition.X at once and also becomes the target of later
        /// resets.
        /// </summary>
        public float distance
        {
            get
            {
                return Distance;
            }
            set
            {
                cameraPosition.X = value;
                Distance = value;
                defaultDistance = value;
            }
        }

        public float AspectRatio { get; set; }

        public float FieldOfView { get; set; }

        public Vector3 CameraTarget
        {
            get
            {
                return cameraTarget;
            }
            set
            {
                cameraTarget = value;
            }
		}

		/// <summary>
		/// Unit vector from the position to cameraTarget; unlike View it does not add the camera's
		/// Y and Z to the target.
		/// </summary>
		public Vector3 getCameraAngle
		{
			get 
			{
				Vector3 cameraDirection = cameraTarget - cameraPosition;
				cameraDirection.Normalize ();
				return cameraDirection;
			}
		}		
		#endregion

		#region Constructor

		public Camera()
		{
            Pitch = 1.57f;
            Yaw = 1.57f;
            AspectRatio = 0;
            FieldOfView = 0;
            Distance = Globals.MODELVIEWER_MODEL_DISTANCE;
            defaultDistance = Distance;
            FieldOfView = MathHelper.ToRadians(45);
            cameraPosition = new Vector3(Distance, 0, 0);
        }
        #endregion
        public void Zoom(float delta)
        {
            zoomLerpActive = true;
            zoomTimer = 0;
            zoomStartValue = cameraPosition.X;
            // Starts from the current X, so a zoom begun mid-animation continues from where it is;
            // e.g. X 1000 with delta -800 gives 200, clamped to 400.
            zoomEndValue = MathHelper.Clamp(zoomStartValue + delta, ZOOM_MINIMUM, ZOOM_MAXIMUM);
        }
        private void UpdateZoom(GameTime gameTime)
        {
            if (!zoomLerpActive)
                return;

            zoomTimer = Math.Min(zoomTimer + gameTime.ElapsedGameTime.Milliseconds, ZOOM_TIME);

            float normalizedValue = (float)zoomTimer / ZOOM_TIME;

            cameraPosition.X = MathHelper.Lerp(zoomStartValue, zoomEndValue, normalizedValue);
            if (normalizedValue >= 1)
            {
                zoomLerpActive = false;
            }
        }
        
        public void Reset()
        {
            resetLerping = true;
            resetTimer = 0;
            resetStartPosition = cameraPosition;
        }

        public void Update(GameTime gameTime)
        {
            Projection = Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio, near_plane, far_plane);

            // Adding the camera's own Y and Z to the target keeps the view direction along -X:
            // from (1000, 50, 0) with target at the origin it looks at (0, 50, 0).
            View = Matrix.CreateLookAt(cameraPosition, cameraTarget + new Vector3(0, cameraPosition.Y, cameraPosition.Z), Vector3.Up);


            if(resetLerping)
            {
                resetTimer += gameTime.ElapsedGameTime.Milliseconds;
                // On the final frame distance is reassigned so Distance matches, and the eased
                // lerp then lands exactly on (defaultDistance, 0, 0).
                if(resetTimer >= RESET_TIME_MAX)
                {
                    resetTimer = RESET_TIME_MAX;
                    resetLerping = false;
                    distance = defaultDistance;
                }
                float normalizedValue = MathHelper.Lerp(0f, 1f, (float)resetTimer / RESET_TIME_MAX);
                float ease = Helpers.smoothstepOut(normalizedValue);
                
                cameraPosition = Vector3.Lerp(resetStartPosition, new Vector3(defaultDistance, 0, 0), ease);
            }
            // Zoom runs after the reset, so an active zoom overrides X even during a reset.
            UpdateZoom(gameTime);
        }
    }
}
