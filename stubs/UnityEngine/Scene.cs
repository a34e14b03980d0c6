// Stand-in for the Unity engine (not Unity itself): textures and sprites that keep real pixels, an
// orthographic camera, 2D box colliders with a point raycast, and a silent audio source.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width;
        public int height;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// The block of pixels from (x, y), row by row from the bottom.
        /// </summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
            }
        }

        /// <summary>
        /// Uploads the pixels to the graphics card in Unity; there is none here.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>
    /// An orthographic camera: the screen's centre is at the camera and a world unit is a fixed
    /// number of pixels.
    /// </summary>
    public class Camera : Component
    {
        public int pixelWidth = 720;
        public int pixelHeight = 1280;
        public float pixelsPerUnit = 80;

        public static Camera main
        {
            get
            {
                return Engine.scene.Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(transform.position.x + (position.x - pixelWidth / 2f) / pixelsPerUnit,
                transform.position.y + (position.y - pixelHeight / 2f) / pixelsPerUnit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3((position.x - transform.position.x) * pixelsPerUnit + pixelWidth / 2f,
                (position.y - transform.position.y) * pixelsPerUnit + pixelHeight / 2f, 0);
        }
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        /// <summary>
        /// With a zero direction, hits the box collider of an active object whose box holds the point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (GameObject go in Engine.scene.Where(o => o.activeSelf))
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box != null && Math.Abs(origin.x - go.transform.position.x) <= box.size.x / 2
                    && Math.Abs(origin.y - go.transform.position.y) <= box.size.y / 2)
                {
                    return new RaycastHit2D { collider = box };
                }
            }
            return new RaycastHit2D();
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Sound is a device: nothing plays, the clip's name is logged.
    /// </summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("sound: " + clip.name);
        }
    }
}
