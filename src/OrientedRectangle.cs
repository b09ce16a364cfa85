#region Using Statements
using System;

using Microsoft.Xna.Framework;
#endregion

namespace artbook_fna
{
    //// Summary:
    ///     Defines a simple oriented plane, with a width and length dimensions.
    public struct OrientedRectangle
    {
        /// <summary>
        /// Width and length are half-extents: hit tests compare against them on each side of the
        /// center, so a width of 2 spans -2 to 2 along the local X axis.
        /// </summary>
        private float m_width;
        private float m_length;

        /// <summary>
        /// Squares are cached so the point test can compare squared coordinates without Math.Abs;
        /// each setter keeps them in step.
        /// </summary>
        private float m_widthSq;
        private float m_lengthSq;

        /// <summary>
        /// Forward and side are the local Y and X axes scaled by length and width and rotated, not
        /// unit vectors.
        /// </summary>
        private Vector3 m_forward;
        private Vector3 m_side;
        private Quaternion m_rotation;
        /// <summary>
        /// The conjugate serves as the inverse only for a unit quaternion; a non-normalized
        /// rotation skews the local-space tests.
        /// </summary>
        private Quaternion m_rotationInv;

        private Vector3 m_pos;

        /// <summary>
        /// Initialize for Intersect Testing the OrientedRectangle. 
        /// </summary>
        /// <param name="width">Width of the OrientedRectangle</param>
        /// <param name="length">Length of the OrientedRectangle</param>
        /// <param name="rot">Rotation quaternion of the OrientedRectangle</param>
        /// <param name="pos">The position of the OrientedRectangle</param>
        public OrientedRectangle(float width, float length, Quaternion rot, Vector3 pos)
        {
            this.m_width = width;
            this.m_widthSq = width * width;
            this.m_lengthSq = length * length;
            this.m_length = length;
            this.m_rotation = rot;
            this.m_pos = pos;

            this.m_forward = Vector3.Transform(new Vector3(0, length, 0), rot);
            this.m_side = Vector3.Transform(new Vector3(width, 0, 0), rot);

            // rot is a by-value copy, so conjugating it leaves m_rotation unchanged.
            rot.Conjugate();
            this.m_rotationInv = rot;
        }


        /// <summary>
        ///     Gets the width of the rectangle.
        /// </summary>
        /// <returns>
        ///     The width of the rectangle.
        /// </returns>
        public float Width
        {
            get
            {
                return this.m_width;
            }
            set
            {
                this.m_width = value;
                this.m_widthSq = value * value;
                Vector3 vec = new Vector3(value, 0, 0);
                this.m_side = Vector3.Transform(vec, this.m_rotation);
            }
        }

        /// <summary>
        ///     Gets the rectangle's relative forward direction.
        /// </summary>
        /// <returns>
        ///     The rectangle's relative forward direction.
        /// </returns>
        public Vector3 Forward
        {
            get { return this.m_forward; }
        }

        /// <summary>
        ///     Gets the rectangle's relative side direction.
        /// </summary>
        /// <returns>
        ///     The rectangle's relative side direction.
        /// </returns>
        public Vector3 Side
        {
            get { return this.m_side; }
        }

        /// <summary>
        ///     Gets the length of the Rectangle.
        /// </summary>
        /// <returns>
        ///     The length of the Rectangle.
        /// </returns>
        public float Length
        {
            get
            {
                return this.m_length;
            }
            set
            {
                this.m_length = value;
                this.m_lengthSq = value *value;
                Vector3 vec = new Vector3(0, value, 0);
                this.m_forward = Vector3.Transform(vec, this.m_rotation);
            }
        }

        /// <summary>
        ///     Gets the rotation of the OrientedRectangle.
        /// </summary>
        /// <returns>
        ///     The rotation of the OrientedRectangle.
        /// </returns>
        public Quaternion Rotation
        {
            get
            {
                return this.m_rotation;
            }
            set
            {
                this.m_rotation = value;
                // value is a local copy here; m_rotation was already assigned the unconjugated
                // quaternion above.
                value.Conjugate();
                this.m_rotationInv = value;
                this.m_forward = Vector3.Transform(new Vector3(0, this.m_length, 0), this.m_rotation);
                this.m_side = Vector3.Transform(new Vector3(this.m_width, 0, 0), this.m_rotation);
            }
        }

        /// <summary>
        ///     Gets the position of the rectangle.
        /// </summary>
        /// <returns>
        ///     The position of the rectangle.
        /// </returns>
        public Vector3 Position
        {
            get
            {
                return this.m_pos;
            }
            set
            {
                // Position alone needs no cached data refreshed, since the tests subtract it on
                // each call.
                this.m_pos = value;
            }
        }

        /// <summary>
        /// Checks intersection of the OrientedRectangle with a point
        /// </summary>
        /// <param name="pos">The position to check.</param>
        /// <returns>Returns if the point intersects.</returns>
        public bool Intersects(Vector3 pos)
        {
            // Moves the point into the rectangle's local frame; the local Z offset is ignored, so
            // the test is against an infinite slab through the plane.
            pos -= this.m_pos;
            pos = Vector3.Transform(pos, this.m_rotationInv);

            return (pos.X * pos.X < this.m_widthSq &&
                    pos.Y * pos.Y < this.m_lengthSq);
        }

        /// <summary>
        /// Checks intersection of the OrientedRectangle with a sphere.
        /// </summary>
        /// <param name="pos">The sphere position to check</param>
        /// <param name="radius">The sphere radius to check</param>
        /// <returns>Returns if the sphere intersects.</returns>
        public bool Intersects(Vector3 pos, float radius)
        {
            pos -= this.m_pos;
            pos = Vector3.Transform(pos, this.m_rotationInv);

            // Expands each half-extent by the radius, so the corners behave like a rounded-off box
            // that is really square; a sphere near a corner can report a hit without touching it.
            float wr = this.m_width + radius;
            float lr = this.m_length + radius;
            return (pos.X * pos.X < wr * wr &&
                    pos.Y * pos.Y < lr * lr);
        }

        /// <summary>
        /// Detailed intersection check against a sphere, returns intersection amount to normal.
        /// </summary>
        /// <param name="pos">The position of the Sphere</param>
        /// <param name="radius">The radius of the Sphere</param>
        /// <param name="forceOut">The normal to intersection</param>
        /// <returns>Returns a boolean on if it intersects the sphere</returns>
        public bool Intersects(Vector3 pos, float radius, out Vector3 forceOut)
        {
            // Also a hit test on an expanded box, true only when both axes have positive
            // penetration.
            return IntersectsAmount(ref pos, radius, out forceOut) > 0f;
        }

        /// <summary>
        /// Detailed intersection check against a sphere, returns intersection amount to normal.
        /// </summary>
        /// <param name="pos">The position of the Sphere</param>
        /// <param name="radius">The radius of the Sphere</param>
        /// <param name="forceOut">The normal to intersection</param>
        /// <returns>Returns the amount of intersection</returns>
        public float IntersectsAmount(ref Vector3 pos, float radius, out Vector3 forceOut)
        {
            // pos is passed by ref and is left holding the local-space coordinates after the call.
            pos -= this.m_pos;
            pos = Vector3.Transform(pos, this.m_rotationInv);

            float x = pos.X;
            float y = pos.Y;

            float w = this.m_width + radius;
            float l = this.m_length + radius;

            Vector3 wSide = this.m_side;
            Vector3 lSide = this.m_forward;

            // Folding into the positive quadrant flips the push direction to the side the sphere
            // is on.
            if (x < 0)
            {
                x = -x;
                wSide = -wSide;
            }
            if (y < 0)
            {
                y = -y;
                lSide = -lSide;
            }

            float wDist = w - x;
            float lDist = l - y;

            float amount = 0.0f;
            // Pushes out along the axis with the smaller penetration; with w 3, l 5, x 2.5, y 1
            // the depths are 0.5 and 4, so the push is along the side axis by 0.5.
            if (wDist < lDist)
            {
                forceOut = wSide;
                amount = wDist;
            }
            else
            {
                forceOut = lSide;
                amount = lDist;
            }
            // Normalizing a zero-length side or forward vector, from zero width or length, yields
            // NaN components.
            forceOut = Vector3.Normalize(forceOut);

            // forceOut is still set when there is no overlap, so callers must check for a zero
            // amount.
            if (wDist < 0 || lDist < 0) { return 0f; } // No correct Intersection
            return amount;
        }
    }
}
