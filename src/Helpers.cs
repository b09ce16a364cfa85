using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
	public static class Helpers
	{
		/// <summary>
		/// Returns a BoundingBox for a given model by going through each vertex of each ModelMesh.
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public static BoundingBox GetBoundingBox(Model model)
		{
			// Starting at the extreme float values means a model with no mesh parts returns a box
			// whose min is above its max.
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

			//check every vertex of every mesh
			foreach (var mesh in model.Meshes)
			{
				foreach (var meshPart in mesh.MeshParts)
				{
					// The position is read from the first three floats of each vertex, starting at
					// the part's own VertexOffset in a buffer that parts may share. The stride and
					// the data size are assumed to be multiples of 4 bytes, the size of a float.
					var stride = meshPart.VertexBuffer.VertexDeclaration.VertexStride;
					var vertexDataSize = meshPart.NumVertices * stride;

					//divide by 4 to put it into a float[] buffer
					var vertexData = new float[vertexDataSize / 4];
					meshPart.VertexBuffer.GetData<float>(meshPart.VertexOffset * stride, vertexData, 0, vertexData.Length, 4);
					// Steps one whole vertex at a time. A 32-byte stride gives 8 floats, so i
					// advances by 8.
					for (int i = 0; i < vertexDataSize / 4; i += stride / 4)
					{
						Vector3 transformedPosition;
						Vector3 position = new Vector3(
						   vertexData[i], vertexData[i + 1], vertexData[i + 2]);
						// Only this mesh's ParentBone.Transform is applied before the point is
						// measured.
						transformedPosition = Vector3.Transform(position, mesh.ParentBone.Transform);

						min = Vector3.Min(min, transformedPosition);
						max = Vector3.Max(max, transformedPosition);
					}
				}
			}

			return new BoundingBox(min, max);
		}


		/// <summary>
		/// Interpolates between two Matrixes by linearly interpolating their scale, rotation and translation
		/// </summary>
		/// <param name="start">Starting Position Matrix (4th row as translation)</param>
		/// <param name="end">Ending Position Matrix  (4th row as translation)</param>
		/// <param name="slerpAmount">Amount to interpolate (0.0f-1.0f)</param>
		/// <param name="result">Resulting Matrix position from slerp</param>
		public static void SlerpMatrix(ref Matrix start, ref Matrix end,
		   float slerpAmount, out Matrix result)
		{
			Quaternion startRotation;
			Quaternion endRotation;
			Quaternion rotation;
			Vector3 startPosition;
			Vector3 endPosition;
			Vector3 translation;
			Vector3 startScale;
			Vector3 endScale;
			Vector3 scale;

			start.Decompose(out startScale, out startRotation, out startPosition);
			end.Decompose(out endScale, out endRotation, out endPosition);
			Quaternion.Lerp(ref startRotation, ref endRotation,
			   slerpAmount, out rotation);
			Vector3.Lerp(ref startPosition, ref endPosition,
			   slerpAmount, out translation);
			Vector3.Lerp(ref startScale, ref endScale,
			   slerpAmount, out scale);

			// XNA multiplies row vectors, so in this product scale is applied first, then
			// rotation, then translation.
			result = Matrix.CreateScale(scale) *
					 Matrix.CreateFromQuaternion(rotation) *
					 Matrix.CreateTranslation(translation);
		}

		/// <summary>
		/// A cubic look-alike that is highly optimized. Good for effects like making a
		/// window grow when you open, or something animate smoothly to its new position.
		/// </summary>
		/// <param name="lerpValue"></param>
		/// <returns></returns>
		public static float smoothstepOut(float lerpValue)
		{
			return smoothstepOut(lerpValue, 4);
		}

		/// <summary>
		/// A more specialized version of smoothstepOut.
		/// 
		/// This enables you to definte both the linearStep, and the power of a function using the following equation:
		/// y = a * ((x – 1)^power + a), where a is -1 for even powers and 1 for odd powers.
		/// </summary>
		/// <param name="linearStep">A value between 0 and 1</param>
		/// <param name="power">The power to raise the subtracted linearStep to</param>
		/// <returns></returns>
		public static float smoothstepOut(float linearStep, int power)
		{
			// The sign makes every power end at 0 when x is 0 and at 1 when x is 1. For power 4, y
			// = 1 - (x-1)^4, so x = 0.5 gives 0.9375.
			int a = (power % 2) == 0 ? -1 : 1;
			return (float)(a * (Math.Pow((linearStep - 1), power) + a));
		}

		/// <summary>
		/// Loads the file contents into a string
		/// </summary>
		/// <param name="filepath"></param>
		/// <returns></returns>
		public static string GetFileContents(string filepath) {
			string retVal = string.Empty;

			try {
				// Backslash separators are turned into slashes for non-Windows file systems.
				if (Environment.OSVersion.Platform != PlatformID.Win32NT) {
					filepath = filepath.Replace ("\\", "/");
				}

				using (FileStream fs = File.Open (filepath, FileMode.Open, FileAccess.Read)) {
					using (StreamReader sr = new StreamReader (fs)) {
						retVal = sr.ReadToEnd ();
					}
				}

				// CRLF line endings become LF, so callers see the same text on every platform.
				if (Environment.OSVersion.Platform != PlatformID.Win32NT) {
					retVal = retVal.Replace ("\r\n", "\n");
				}
			} catch (Exception ex) {
				// Any failure returns an empty string, the same result as an empty file.
				Console.WriteLine("Error reading text file. ({0})", ex.Message);

				return string.Empty;
			}

			return retVal;
		}

		/// <summary>
		/// Returns the number of polygons/primitives and vertices in the ehtire model currently (no LODs or removed models)
		/// </summary>
		/// <param name="model"></param>
		/// <param name="polyCount"></param>
		/// <param name="vertexCount"></param>
		public static void GetModelStats(Model model, out int polyCount, out int vertexCount)
		{
			polyCount = 0;
			vertexCount = 0;

			//check every mesh part of every mesh
			foreach (var mesh in model.Meshes)
			{
				foreach (var meshPart in mesh.MeshParts)
				{
					polyCount += meshPart.PrimitiveCount;
					vertexCount += meshPart.NumVertices;
				}
			}
		}

		public static float PopLerp(float minSize, float maxSize, float normalSize, float transition) {
			// Values outside 0 to 1 are clamped to the end sizes.
			if (transition >= 1f) {
				return normalSize;
			}

			if (transition <= 0f) {
				return minSize;
			}

			//this is how much of our transition should be getting bigger
			float grow = 0.6f;
			float shrink = 0.4f;

			// The first 60% grows from min to max and the last 40% settles from max to normal. A
			// transition of 0.3 is halfway to max, and 0.8 is halfway from max to normal.
			if (transition < grow) {
				transition /= grow;

				return MathHelper.Lerp(minSize, maxSize, transition);
			} else {
				transition -= grow;
				transition /= shrink;

				return MathHelper.Lerp(maxSize, normalSize, transition);
			}
		}

		public static Ray GetMouseRay(Vector2 mousePosition, Viewport viewport, Camera camera) {
			// Depth 0 unprojects onto the near plane and depth 1 onto the far plane. The identity
			// world keeps both points in world space.
			Vector3 nearSource = new Vector3(mousePosition, 0f);
			Vector3 farSource = new Vector3(mousePosition, 1f);

			nearSource = viewport.Unproject (nearSource, camera.Projection, camera.View, Matrix.Identity);
			farSource = viewport.Unproject (farSource, camera.Projection, camera.View, Matrix.Identity);

			return new Ray (nearSource, Vector3.Normalize (farSource - nearSource));
		}

		public static Vector3 Project(Vector3 point, Viewport wholeViewport, Camera camera, Matrix world) {
			// Move the point into the local space of the world matrix
			Vector4 h = Vector4.Transform(new Vector4(point, 1f), Matrix.Invert(world));

			// Now, we need to project our location into viewport space (the screen)
			var projected = wholeViewport.Project (new Vector3 (h.X, h.Y, h.Z), camera.Projection, camera.View, world);

			return projected;
		}

		/// <summary>
		/// Creates a normalized model matrix given a translation, rotation, and scale. Assumes stacking of Scale, Rotation then Translation.
		/// </summary>
		/// <param name="Translation"></param>
		/// <param name="Rotation"></param>
		/// <param name="Scale"></param>
		/// <returns></returns>
		public static Matrix CreateWorldMatrix(Vector3 Translation, Matrix Rotation, Vector3 Scale) {
			// Stacking note: Scale happens first, then rotation, then translation
			return Matrix.CreateScale (Scale) * Rotation * Matrix.CreateTranslation (Translation);
		}

		public static int GetDistanceSquared(int startX, int startY, int endX, int endY) {
			var dx = startX - endX;
			var dy = startY - endY;

			// The square root is skipped, which is enough for comparing distances. Each difference
			// must stay under about 46340, or the int result overflows.
			return dx * dx + dy * dy;
		}
	}
}
