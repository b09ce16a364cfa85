/*
 * Builds a 2D view matrix that moves _pos to the viewport centre, with rotation and zoom applied
 * about that point; the result is also kept in _transform.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace artbook_fna
{
    # region camera2dclass
    public class Camera2d
    {
        protected float _zoom;
        public Matrix _transform;
        public Vector2 _pos;
        protected float _rotation;
        public Camera2d()
        {
            _zoom = 1.0f;
            _rotation = 0.0f;
            _pos = Vector2.Zero;
        }

        public float Zoom
        {
            get { return _zoom; }
            // Zoom below 0.1 is clamped to 0.1; writing _zoom directly bypasses this.
            set { _zoom = value; if (_zoom < 0.1f) _zoom = 0.1f; }
        }

        public float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public void Move(Vector2 amount)
        {
            _pos += amount;
        }
        public Vector2 Pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public Matrix get_transformation(GraphicsDevice graphicsDevice)
        {
            var viewport = graphicsDevice.Viewport;
            int width = viewport.Width;
            int height = viewport.Height;

            // Order is translate, rotate, scale, recentre. With an 800x600 viewport, _pos
            // (100,50), zoom 2 and no rotation, point (110,50) becomes (10,0), then (20,0), then
            // (420,300).
            _transform =
              Matrix.CreateTranslation(new Vector3(-_pos.X, -_pos.Y, 0)) *
                                         Matrix.CreateRotationZ(Rotation) *
                                         Matrix.CreateScale(new Vector3(Zoom, Zoom, 1)) *
                                         Matrix.CreateTranslation(new Vector3(width * .5f, height * .5f, 0));
            return _transform;
        }
    }
    # endregion
}
