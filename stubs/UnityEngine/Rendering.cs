// Stand-in for the Unity engine (UnityEngine): Camera, GUI elements, renderers, materials and particles (no drawing).
using System;

namespace UnityEngine
{
	// Orthographic only: the view is orthographicSize high (half) and aspect times that wide (half).
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize;
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * h * aspect, (p.y / Screen.height * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = orthographicSize;
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
	}

	public class GUIElement : Behaviour { }

	public sealed class GUITexture : GUIElement
	{
		public Rect pixelInset;

		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position;
			Rect r = new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
			return r.Contains(screenPosition);
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text = "";
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class Material : Object
	{
		public Material(string name) { this.name = name; }
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying { get; private set; } = true;
		public void Stop() { isPlaying = false; }
	}

	public sealed class ParticleEmitter : Component
	{
		public bool enabled = true;
	}

	public sealed class TextAsset : Object
	{
		internal TextAsset(string name, string text) { this.name = name; this.text = text; }
		public string text { get; private set; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A registered prefab, or a TextAsset from the file Resources/<path>.* beside the program.
		public static Object Load(string path, Type type)
		{
			GameObject prefab = Engine.Prefab(path);
			if (prefab != null) return type.IsAssignableFrom(typeof(GameObject)) ? prefab : null;
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = System.IO.Path.GetDirectoryName(full);
			if (!System.IO.Directory.Exists(dir)) return null;
			string[] files = System.IO.Directory.GetFiles(dir, System.IO.Path.GetFileName(full) + ".*");
			if (files.Length == 0) return null;
			Array.Sort(files, StringComparer.Ordinal);
			return new TextAsset(System.IO.Path.GetFileName(full), System.IO.File.ReadAllText(files[0]));
		}

		/// <summary>
		/// This returns an operation that is already done and frees nothing, whereas Unity's
		/// unloads unreferenced assets over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
