// Stand-in for Unity's rendering types (Material, Shader, textures, Renderer, Camera, GL, particles, TextMesh,
// QualitySettings): plain holders of what the code sets and reads; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Shader : Object
	{
		static Dictionary<string, object> globals = new Dictionary<string, object>();
		public static int globalMaximumLOD { get; set; }

		public static void SetGlobalFloat(string propertyName, float value) { globals[propertyName] = value; }
		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { globals[propertyName] = mat; }
		public static void SetGlobalTexture(string propertyName, Texture tex) { globals[propertyName] = tex; }
	}

	/// Properties by name; color and mainTexture are "_Color" and "_MainTex".
	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public int renderQueue { get; set; }

		/// <summary>
		/// The text only names the shader, while Unity compiles a shader from it.
		/// </summary>
		public Material(string contents) { shader = new Shader { name = contents }; renderQueue = 2000; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			props = new Dictionary<string, object>(source.props);
		}

		internal override Object CloneAsset() { return new Material(this); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName); }
		public Color GetColor(string propertyName) { object v; return props.TryGetValue(propertyName, out v) && v is Color ? (Color)v : Color.white; }
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
		public float GetFloat(string propertyName) { object v; return props.TryGetValue(propertyName, out v) && v is float ? (float)v : 0f; }
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public Texture GetTexture(string propertyName) { object v; return props.TryGetValue(propertyName, out v) ? v as Texture : null; }
		public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		[NonSerialized] internal int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }
	}

	public sealed class Cubemap : Texture { }

	public sealed class RenderTexture : Texture
	{
		/// <summary>
		/// Depth and format are dropped, while Unity keeps both on the texture.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
	}

	public sealed class MeshFilter : Component
	{
	}

	/// material gives this renderer's own copy ("<name> (Instance)", made once); sharedMaterial the asset.
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		[NonSerialized] List<Material> own = new List<Material>();

		Material Own(int i)
		{
			if (mats[i] != null && !own.Contains(mats[i]))
			{
				Material m = new Material(mats[i]);
				m.name = mats[i].name + " (Instance)";
				mats[i] = m;
				own.Add(m);
			}
			return mats[i];
		}

		public Material material
		{
			get { return mats.Length > 0 ? Own(0) : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set { mats = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}

	public sealed class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; }
		public RenderTexture targetTexture { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public int cullingMask { get; set; }
		public Matrix4x4 projectionMatrix { get; set; }
		[NonSerialized] internal int renders;

		public Camera()
		{
			fieldOfView = 60f; nearClipPlane = 0.3f; farClipPlane = 1000f; orthographicSize = 5f; cullingMask = -1;
			clearFlags = CameraClearFlags.Skybox;
			projectionMatrix = Matrix4x4.identity;
		}

		/// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runtime.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public void Render() { renders++; }
	}

	public sealed class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void LoadOrtho() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	public class ParticleEmitter : Component
	{
		[NonSerialized] internal int emitted;
		public void Emit() { emitted++; }
	}

	public sealed class ParticleSystem : Component
	{
		public Color startColor { get; set; }
		public float emissionRate { get; set; }
	}

	/// The project's quality levels, looked up by name.
	public sealed class QualitySettings : Object
	{
		static int level = 1;
		/// <summary>
		/// This is a fixed list, while Unity returns the levels set up in the project.
		/// </summary>
		public static string[] names { get { return new[] { "Low", "Medium", "Good" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public struct LayerMask
	{
		static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
		/// <summary>
		/// Only these built-in names resolve, and an empty name gives -1. A project's own layer
		/// names also give -1 here, while Unity finds them by name.
		/// </summary>
		public static int NameToLayer(string layerName) { return Array.IndexOf(builtin, layerName) is int i && i >= 0 && layerName.Length > 0 ? i : -1; }
	}
}
