// Stand-in for the Unity engine's assets and components (textures, sprites, physics, animation, audio, renderers, text mesh, gizmos).
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    /// <summary>Pixels in memory, PNG through SkiaSharp.</summary>
    public class Texture2D : Texture
    {
        SKBitmap bitmap;

        public Texture2D(int width, int height) => bitmap = new SKBitmap(width, height);

        public int width => bitmap.Width;
        public int height => bitmap.Height;

        /// <summary>Reads from the screen, which is blank (black): there is no renderer.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            using (SKCanvas canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Black);
            }
        }

        /// <summary>
        /// Does nothing here, while Unity uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            using (SKImage image = SKImage.FromBitmap(bitmap))
            using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                return data.ToArray();
            }
        }

        internal void Load(byte[] png) => bitmap = SKBitmap.Decode(png);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored and not stored, unlike Unity's Sprite, which keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public struct LayerMask
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class CharacterController : Collider
    {
        /// <summary>Host side: set by the host, as the physics would.</summary>
        public bool isGrounded = true;
    }

    public static class Physics
    {
        /// <summary>The nearest active SphereCollider that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (SphereCollider s in Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<SphereCollider>())
            {
                Vector3 center = s.transform.position;
                Vector3 oc = origin - center;
                float b = Vector3.Dot(oc, d);
                float c = Vector3.Dot(oc, oc) - s.radius * s.radius;
                float disc = b * b - c;
                float t = -b - (float)Math.Sqrt(Math.Max(disc, 0));
                if (c > 0 && disc >= 0 && t >= 0 && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                {
                    Vector3 point = origin + d * t;
                    hitInfo = new RaycastHit { collider = s, point = point, normal = (point - center).normalized, distance = t };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>A trigger is a bool parameter set to true, as in Unity.</summary>
        public void SetTrigger(string name) => parameters[name] = true;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;

        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
    }

    public class Animation : Behaviour
    {
        string playing;

        /// <summary>
        /// Always returns true here, and IsPlaying stays true for that name until the next Play.
        /// Unity returns false for an unknown clip and stops once a non-looping clip ends.
        /// </summary>
        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name) => playing == name;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Host side: every clip played, in order.</summary>
        public List<AudioClip> Played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => Played.Add(clip);
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Renderer : Component
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Terrain : Behaviour
    {
    }

    public static class Gizmos
    {
        /// <summary>Editor drawing: nothing to do here.</summary>
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
