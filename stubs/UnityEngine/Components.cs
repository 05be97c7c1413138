// Stand-in for Unity's built-in components and assets. Plain: values are kept, nothing is drawn,
// heard or simulated. Rigidbody's forces change its velocities; AudioSource.Play is logged.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials = new Material[] { null };

        public bool enabled { get; set; } = true;
        public Material material { get { return _materials.Length > 0 ? _materials[0] : null; } set { _materials = new Material[] { value }; } }
        public Material[] materials { get { return _materials; } set { _materials = value; } }
        /// <summary>
        /// Here sharedMaterial is the same object as material. In Unity, reading material gives the
        /// renderer its own copy, while sharedMaterial is the asset that other renderers share.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] sharedMaterials { get { return _materials; } set { _materials = value; } }
        /// <summary>
        /// This stub gives a box centred on the transform and as large as its world scale, not the
        /// world bounds of the mesh that Unity gives.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time { get; set; } }
    public class ParticleRenderer : Renderer { public Rect[] uvTiles { get; set; } = new Rect[0]; }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class BoxCollider : Collider { }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness { get; set; }
    }

    public struct WheelHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public float sidewaysSlip { get; set; }
    }

    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; }
        public JointSpring suspensionSpring { get; set; }
        public float mass { get; set; } = 1f;
        public WheelFrictionCurve sidewaysFriction { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }

        /// <summary>The wheel rolls with its body while it touches the ground: the body's speed along the wheel over its circumference, a minute.</summary>
        public float rpm
        {
            get
            {
                WheelHit hit;
                Rigidbody body = null;
                for (Transform t = transform; t != null && body == null; t = t.parent) body = t.GetComponent<Rigidbody>();
                // Returns 0 off the ground and ignores motorTorque and brakeTorque. Unity's wheels
                // spin from torque even in the air.
                if (body == null || !GetGroundHit(out hit)) return 0f;
                return Vector3.Dot(body.velocity, transform.forward) / (2f * (float)Math.PI * radius) * 60f;
            }
        }

        /// <summary>The host reports that the wheels stand on the ground (a collision, as triggers are reported).</summary>
        public static bool GroundReportedByHost;

        /// <summary>Plain physics: the wheel touches ground only while the host reports it, just below the wheel.</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (!GroundReportedByHost || !enabled || !gameObject.activeInHierarchy) return false;
            hit = new WheelHit { point = transform.position - transform.up * radius };
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public float mass { get; set; } = 1f;
        public RigidbodyConstraints constraints { get; set; }
        public bool isKinematic { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            // Velocity changes at once here, while Unity applies forces at the next physics step.
            // For example, a force of 10 on mass 2 with fixedDeltaTime 0.02 adds 10 * (0.02 / 2) =
            // 0.1 to velocity.
            float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
            float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1f;
            velocity += force * (dt / m);
        }
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            AddTorque(Vector3.Cross(position - transform.position, force));
        }
        /// <summary>
        /// Torque is divided by mass here, while Unity divides it by the inertia tensor, so turning
        /// here does not depend on the body's shape.
        /// </summary>
        public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque * (Time.fixedDeltaTime / mass); }
        /// <summary>
        /// Both methods move the transform at once. Unity's MovePosition and MoveRotation move the
        /// body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    /// <summary>What the host reports with OnCollisionEnter.</summary>
    public class Collision
    {
        public GameObject gameObject { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float[] layerCullDistances { get; set; } = new float[32];
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;

        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public void ResetWorldToCameraMatrix() { }
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }

        /// <summary>
        /// Screen positions here use the whole screen and a perspective projection. Unlike Unity,
        /// this stub ignores rect and orthographicSize.
        /// </summary>
        float Focal { get { return Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Plain pinhole projection through the camera's transform.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, Focal);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * position.z / Focal, (position.y - Screen.height * 0.5f) * position.z / Focal, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1E-06f) local.z = 1E-06f;
            return new Vector3(Screen.width * 0.5f + local.x * Focal / local.z, Screen.height * 0.5f + local.y * Focal / local.z, local.z);
        }
    }

    public class Light : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public float dopplerLevel { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }

        public void Play()
        {
            Debug.Log("AudioSource.Play: " + (clip == null ? "(no clip)" : clip.name));
        }
        public void Stop() { }
    }

    public class GUIElement : Behaviour { }

    public class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }

    public class Font : Object { }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public Material material { get; set; }
        public Vector2 pixelOffset { get; set; }
        public Font font { get; set; }
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public struct Particle
    {
        public Vector3 position { get; set; }
        public float size { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public float minEmission { get; set; }
        public float maxEmission { get; set; }
        public Particle[] particles { get; set; } = new Particle[0];

        public void Emit(int count)
        {
            Particle[] more = new Particle[particles.Length + count];
            particles.CopyTo(more, 0);
            // New particles all sit at the emitter with size 1 and no velocity, and none of them
            // ever dies, unlike Unity's legacy emitter.
            for (int i = particles.Length; i < more.Length; i++) more[i] = new Particle { position = transform.position, size = 1f };
            particles = more;
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Empty here. Unity's Simulate moves the particles ahead by t seconds.
        /// </summary>
        public void Simulate(float t) { }
        public void Play() { }
        public void Stop() { }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
        public void Apply() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        /// <summary>Plain shader: every property the game names is there.</summary>
        public bool HasProperty(string propertyName) { return true; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
    }

    /// <summary>
    /// file:// URLs read the file; http(s) URLs are read from ServerFolder as &lt;folder&gt;/&lt;host&gt;/&lt;path&gt;
    /// (the stand-in for the servers). With no folder or no such file the request ends with an error,
    /// as on a device with no network. Requests finish at once.
    /// </summary>
    public class WWW : IDisposable
    {
        /// <summary>The one setting for http(s): a folder, or null for no network.</summary>
        public static string ServerFolder = Environment.GetEnvironmentVariable("WWW_SERVER_FOLDER");

        byte[] data;

        public WWW(string url)
        {
            this.url = url;
            string path = null;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                if (uri.IsFile) path = uri.LocalPath;
                else if ((uri.Scheme == "http" || uri.Scheme == "https") && ServerFolder != null)
                    path = Path.Combine(ServerFolder, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
            }
            if (path != null && File.Exists(path)) data = File.ReadAllBytes(path);
            else error = path == null && uri != null && !uri.IsFile ? "Could not resolve host: " + uri.Host : "Couldn't open " + url;
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? "" : System.Text.Encoding.UTF8.GetString(data); } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                LoadImageIntoTexture(t);
                t.name = url;
                return t;
            }
        }

        /// <summary>Reads the size from a PNG header; other data leaves an 8x8 texture, as Unity's error image.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            byte[] b = bytes;
            // Only the size is read from the PNG header, and pixels are not decoded. JPEG data,
            // which Unity loads, also gives an 8x8 texture here.
            if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                tex.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                tex.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            }
            else
            {
                tex.width = 8;
                tex.height = 8;
            }
        }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }

        public void Dispose() { data = null; }
    }
}
