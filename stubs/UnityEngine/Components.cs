// Stand-in for the Unity engine's assets and built-in components: textures, sprites, clips, fonts, materials,
// cameras, renderers, audio, legacy animation, physics and legacy networking. Plain state holders; the camera
// projects for real, Texture2D keeps pixels and encodes JPEG through StbImageWriteSharp, AudioSource records what it
// played, Animation keeps its AnimationStates by name; rays hit box and sphere colliders, bodies move by their velocity
// and collisions and triggers are found by bounds (World.Frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredShading = 3 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[width * height];
		}
		internal Texture2D() : this(2, 2) { }
		/// <summary>
		/// Coordinates outside the texture are dropped here, while Unity clamps or repeats them
		/// according to the texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void Apply() { }
		/// Reads the screen into the texture: the stand-in renders nothing, so the screen is black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}
		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		public byte[] EncodeToJPG(int quality)
		{
			byte[] rgb = new byte[width * height * 3];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[(height - 1 - y) * width + x];
					int i = (y * width + x) * 3;
					rgb[i] = c.r; rgb[i + 1] = c.g; rgb[i + 2] = c.b;
				}
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(rgb, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
				return stream.ToArray();
			}
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		/// <summary>
		/// Create always answers true and allocates nothing, and Release does nothing.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect, textureRect;
		public Vector2 pivot;
		public Vector4 border;
		public bool packed;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, textureRect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
		}
	}

	public class AudioClip : Object { public float length; }
	public class Font : Object { }
	public enum WrapMode { Default = 0, Loop = 2, ClampForever = 8 }
	public class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, while Unity gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		internal Material() { }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	// ---- rendering ----
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		/// <summary>
		/// This gives back the shared material itself, making one only when none is set. Unity
		/// gives each renderer its own copy on first read, so here a change reaches every renderer
		/// sharing it.
		/// </summary>
		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
		/// <summary>
		/// Likewise, this gives the shared array itself rather than copies.
		/// </summary>
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time = 5f; }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		/// <summary>
		/// An index past the end grows the array here, while Unity reports an error for an index at
		/// or beyond positionCount.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { if (index >= positions.Length) Array.Resize(ref positions, index + 1); positions[index] = position; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic, hdr;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
		public int pixelWidth { get { return (int)(rect.width * (targetTexture != null ? targetTexture.width : Screen.width)); } }
		public int pixelHeight { get { return (int)(rect.height * (targetTexture != null ? targetTexture.height : Screen.height)); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		/// The viewport point (0..1, 0..1, distance along the view) of a world point.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (orthographic) return new Vector3(0.5f + local.x / (2f * orthographicSize * aspect), 0.5f + local.y / (2f * orthographicSize), local.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			if (Mathf.Abs(h) < 1e-6f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z)); }
		public Ray ViewportPointToRay(Vector3 v) { Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)); return new Ray(transform.position, far - transform.position); }
	}

	public class Light : Behaviour { }

	// ---- audio ----
	public class AudioListener : Behaviour { public static float volume = 1f; }

	public class AudioSource : Behaviour
	{
		/// Every clip this source played, in order (PlayOneShot and Play).
		public readonly List<AudioClip> played = new List<AudioClip>();
		public AudioClip clip;
		public float volume = 1f, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f, spatialBlend;
		public bool loop;
		bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// Here isPlaying stays true after Play until Stop, however long the clip is. Unity clears
		/// it when a clip that does not loop ends.
		/// </summary>
		public void Play() { if (clip != null) played.Add(clip); playing = clip != null; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) played.Add(clip); }
	}

	// ---- legacy animation ----
	public enum QueueMode { CompleteOthers, PlayNow }
	public enum AnimationBlendMode { Blend, Additive }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public int layer;
		public float speed = 1f, weight, time;
		public bool enabled;
		public AnimationBlendMode blendMode;
		public WrapMode wrapMode;
		public readonly List<Transform> mixingTransforms = new List<Transform>();
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : speed; } set { speed = value * length; } }
		/// <summary>
		/// The recursive flag is ignored, and the list only records the transforms. Nothing here
		/// limits blending by them.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive) { mixingTransforms.Add(mix); }
	}

	/// Keeps its states by name; playing states advance their time by speed each frame.
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogError("AddClip: the clip is null"); return; }
			states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode };
		}
		/// A copy of an object has the original's clips, as they are serialized with it.
		internal void CopyClips(Animation from) { foreach (AnimationState s in from.states.Values) AddClip(s.clip, s.name); }
		public int GetClipCount() { return states.Count; }
		public bool isPlaying { get { return states.Values.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState other in states.Values)
				if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) { other.enabled = false; other.weight = 0f; }
			s.enabled = true; s.weight = 1f; s.time = 0f;
			return true;
		}
		/// <summary>
		/// This switches at once with full weight, as Play does, while Unity fades the weights over
		/// time.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// Unity plays a queued copy of the state once the others complete. Here the state plays
		/// only with PlayNow or when nothing plays; otherwise nothing is queued, and the same state
		/// is returned.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { if (queue == QueueMode.PlayNow || !isPlaying) Play(animation); return this[animation]; }
		public void Stop() { foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }

		void Awake() { if (playAutomatically && clip != null) { AddClip(clip, clip.name); Play(clip.name); } }
		/// Called by the frame loop after Update and coroutines, as the engine advances animations.
		internal void Advance()
		{
			foreach (AnimationState s in states.Values)
			{
				if (!s.enabled) continue;
				s.time += s.speed * Time.deltaTime;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (s.length > 0f && s.time > s.length && mode != WrapMode.Loop && mode != WrapMode.ClampForever && s.speed > 0f) { s.enabled = false; s.time = 0f; }
			}
		}
	}

	// ---- physics: state holders; rays hit box and sphere colliders; each frame (World.Frame) bodies that are not kinematic
	// fall and move by their velocity until they reach a solid collider, and triggers are told what overlaps them, by bounds ----
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)))); } }
	}
	/// An upright capsule: radius and height.
	public class CharacterController : Collider
	{
		public float height = 2f, radius = 0.5f;
		public Vector3 center;
		public bool detectCollisions = true;
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)))); } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, centerOfMass;
		public float mass = 1f;
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public CollisionDetectionMode collisionDetectionMode;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			float m = mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange ? 1f : mass;
			// Forces change velocity at once here. Force mode adds force / mass * fixedDeltaTime,
			// so 10 on mass 2 with fixedDeltaTime 0.02 adds 0.1. Unity applies forces at the next
			// physics step.
			velocity += force / m * (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? 1f : Time.fixedDeltaTime);
		}
		/// <summary>
		/// AddTorque does nothing here, since this body has no rotation to change.
		/// </summary>
		public void AddTorque(float x, float y, float z) { }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out RaycastHit _, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
		/// The nearest hit of the enabled, non-trigger box and sphere colliders of live objects on the mask's layers;
		/// as in the engine, a ray that starts inside a collider does not hit it. Other colliders are not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled && !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && Hit(c, ray, out RaycastHit h) && h.distance <= maxDistance && (hitInfo.collider == null || h.distance < hitInfo.distance))
					hitInfo = h;
			return hitInfo.collider != null;
		}
		static bool Hit(Collider c, Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit { collider = c };
			Transform t = c.transform;
			Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			float near = 0f, far = float.MaxValue; int axis = -1;
			if (c is SphereCollider s)
			{
				Vector3 scale = t.lossyScale;
				float r = s.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				Vector3 center = t.TransformPoint(s.center), oc = ray.origin - center;
				float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
				if (q <= 0f || b * b - q < 0f || b > 0f) return false;
				hit.distance = -b - Mathf.Sqrt(b * b - q);
				hit.point = ray.GetPoint(hit.distance);
				hit.normal = (hit.point - center).normalized;
				return true;
			}
			if (!(c is BoxCollider box)) return false;
			for (int i = 0; i < 3; i++)
			{
				float lo = box.center[i] - box.size[i] * 0.5f, hi = box.center[i] + box.size[i] * 0.5f;
				if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return false; continue; }
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > near) { near = t1; axis = i; }
				far = Mathf.Min(far, t2);
				if (near > far) return false;
			}
			if (axis < 0) return false;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			hit.distance = near;
			hit.point = ray.GetPoint(near);
			hit.normal = t.rotation * n;
			return true;
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return Linecast(start, end, out RaycastHit _, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask); }
		/// The pairs of colliders told to ignore each other.
		public static readonly List<(Collider, Collider)> ignored = new List<(Collider, Collider)>();
		/// <summary>
		/// Ignoring only appends the ordered pair. So ignoring twice stores the pair twice, and
		/// undoing with the arguments swapped removes nothing, while Unity treats the pair as
		/// unordered.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { if (ignore) ignored.Add((a, b)); else ignored.Remove((a, b)); }
	}

	// ---- particles ----
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float duration = 5f, startLifetime = 5f;
		public int emitted;
		/// <summary>
		/// Play neither emits nor ends after duration: isPlaying stays true until Stop, and
		/// withChildren is ignored. Emit only adds to the count.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Emit(int count) { emitted += count; }
	}
	public class ParticleEmitter : Component { public bool emit = true; }

	// ---- legacy networking ----
	public enum RPCMode { Server = 0 }

	public struct NetworkViewID
	{
		internal int id;
		public override bool Equals(object o) { return o is NetworkViewID v && v.id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return "ViewID " + id; }
	}

	/// The game's server is not rebuilt: RPCs are kept in sent, in order, with their arguments.
	public class NetworkView : Behaviour
	{
		static int lastID;
		public NetworkViewID viewID;
		public static readonly List<(NetworkView view, string name, object target, object[] args)> sent = new List<(NetworkView, string, object, object[])>();
		public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = ++lastID }; }
		public void RPC(string name, RPCMode mode, params object[] args) { sent.Add((this, name, mode, args)); }
	}
}

namespace UnityStandardAssets.ImageEffects
{
	/// Stand-in for the Standard Assets image effects: switched on and off, nothing is drawn.
	public class ColorCorrectionCurves : UnityEngine.MonoBehaviour { }
	public class Tonemapping : UnityEngine.MonoBehaviour { }
	public class Fisheye : UnityEngine.MonoBehaviour { }
}
