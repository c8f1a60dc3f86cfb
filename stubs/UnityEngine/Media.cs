// Stand-in for Unity's audio, animation, rendering, camera, physics and IMGUI types (UnityEngine). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float endTime = -1;

        // A clip plays until its length has passed or Stop is called.
        public bool isPlaying => Time.time < endTime;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            endTime = Math.Max(endTime, Time.time + clip.length);
            Console.WriteLine($"[audio] {name} plays {clip.name} (volume {volume})");
        }

        public void Stop() => endTime = -1;

        public override string Describe() => $"AudioSource clip={clip?.name} volume={volume} playing={isPlaying}";
    }

    public enum QueueMode { CompleteOthers, PlayNow }

    public class Animation : Behaviour
    {
        public string playing;
        public List<string> queued = new List<string>();

        public void Play(string clip)
        {
            playing = clip;
            queued.Clear();
            Console.WriteLine($"[animation] {name} plays {clip}");
        }

        /// <summary>
        /// fadeLength is ignored: PlayNow switches at once with no fade, unlike Unity, which
        /// crossfades.
        /// </summary>
        public void CrossFadeQueued(string clip, float fadeLength, QueueMode mode)
        {
            if (mode == QueueMode.PlayNow) Play(clip);
            else
            {
                queued.Add(clip);
                Console.WriteLine($"[animation] {name} queues {clip}");
            }
        }

        public override string Describe() => $"Animation playing={playing} queued=[{string.Join(",", queued)}]";
    }

    public class Material : Object
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(string name) { this.name = name; }

        public void SetColor(string property, Color value) => values[property] = value;
        public void SetTexture(string property, Texture value) => values[property] = value;
        public void SetFloat(string property, float value) => values[property] = value;
        public void SetMatrix(string property, Matrix4x4 value) => values[property] = value;
        public Color GetColor(string property) => values.TryGetValue(property, out var v) ? (Color)v : new Color(1, 1, 1);
        public float GetFloat(string property) => values.TryGetValue(property, out var v) ? (float)v : 0;
        public Matrix4x4 GetMatrix(string property) => values.TryGetValue(property, out var v) ? (Matrix4x4)v : Matrix4x4.identity;
        public Texture mainTexture { get => values.TryGetValue("_MainTex", out var v) ? (Texture)v : null; set => SetTexture("_MainTex", value); }

        public override string ToString() => $"material={name} colour={GetColor("_Color")} texture=" +
            (mainTexture == null ? "none" : $"{mainTexture.name} {mainTexture.width}x{mainTexture.height}") +
            string.Concat(values.Where(v => v.Value is float).Select(v => $" {v.Key}={v.Value:F3}"));
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material instance;

        // The first use makes this renderer's own copy, named "NAME (Instance)".
        public Material material => instance ??= new Material(sharedMaterial?.name + " (Instance)") { values = new Dictionary<string, object>(sharedMaterial?.values ?? new Dictionary<string, object>()) };

        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
        public override string Describe() => $"{GetType().Name} {(instance ?? sharedMaterial)}";
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        Color[] pixels;

        /// <summary>
        /// format and mipmap are ignored.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false) => Resize(width, height);

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        /// <summary>
        /// Out-of-range coordinates always clamp to the edge, whereas Unity clamps or repeats by
        /// the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        /// <summary>
        /// Empty: SetPixel writes can be read at once, while Unity needs Apply to upload them to
        /// the GPU.
        /// </summary>
        public void Apply() { }

        // RGB rows from the top, as image files store them; row 0 of a texture is its bottom.
        internal void Load(byte[] rgb, int width, int height)
        {
            Resize(width, height);
            for (int i = 0; i < width * height; i++)
                pixels[(height - 1 - i / width) * width + i % width] = new Color(rgb[i * 3] / 255f, rgb[i * 3 + 1] / 255f, rgb[i * 3 + 2] / 255f);
        }

        internal static Texture2D Decode(byte[] file)
        {
            var image = ImageResult.FromMemory(file, ColorComponents.RedGreenBlue);
            var texture = new Texture2D(1, 1);
            texture.Load(image.Data, image.Width, image.Height);
            return texture;
        }
    }

    public class Sprite : Object { }
    public class Font : Object { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;

        /// <summary>
        /// Takes the first MainCamera-tagged object that has a Camera, without Unity's check that
        /// the camera is enabled.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float aspect => Screen.width / (float)Screen.height;
        public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        // The camera looks down its -z in view space, so the z row is flipped.
        public Matrix4x4 worldToCameraMatrix =>
            Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1)) *
            Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(transform.rotation), Vector3.one) *
            Matrix4x4.TRS(-transform.position, Quaternion.identity, Vector3.one);

        public Ray ScreenPointToRay(Vector3 point)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var dir = new Vector3((2 * point.x / Screen.width - 1) * tan * aspect, (2 * point.y / Screen.height - 1) * tan, 1);
            // The ray starts at the camera's position, whereas Unity starts it on the near clip
            // plane, so hit distances here include the near-plane distance.
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public static class GL
    {
        /// <summary>
        /// Returns the matrix unchanged and ignores renderIntoTexture; Unity adjusts the matrix to
        /// the graphics API, such as Direct3D's depth range.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public static class Physics
    {
        // Against every active BoxCollider, each in its own transform's space.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)))
            {
                var t = box.transform;
                var inverse = Quaternion.Inverse(t.rotation);
                var scale = t.lossyScale;
                Vector3 o = Transform.Divide(inverse * (ray.origin - t.position), scale) - box.center, d = Transform.Divide(inverse * ray.direction, scale);
                float near = 0, far = maxDistance;
                float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(da[i]) < 1e-8f) { if (Math.Abs(oa[i]) > half[i]) far = -1; continue; }
                    float t1 = (-half[i] - oa[i]) / da[i], t2 = (half[i] - oa[i]) / da[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // An origin inside the box gives a hit at distance 0, unlike Unity, whose raycasts
                // don't detect colliders they start inside.
                if (near <= far && near < hit.distance)
                    hit = new RaycastHit { collider = box, distance = near, point = ray.origin + ray.direction * near };
            }
            return hit.collider != null;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The renderer is not rebuilt: nothing is drawn.</summary>
        public static void Box(Rect position, string text, GUIStyle style) { }
    }
}
