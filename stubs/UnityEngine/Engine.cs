// Stand-in for the Unity engine (UnityEngine): the host side; scenes, prefabs, the frame loop, messages and the text screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Component> physical = new List<Component>();
		internal static int frameCount;

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Stack<List<MonoBehaviour>> builds = new Stack<List<MonoBehaviour>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int pendingScene = -1;
		static AsyncOperation pendingOp;
		static double fixedAccum;

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			string n = path.Substring(path.LastIndexOf('/') + 1);
			prefabs[path] = new GameObject(n, build);
		}
		internal static GameObject Prefab(string path)
		{
			GameObject p;
			return prefabs.TryGetValue(path, out p) ? p : null;
		}

		public static void LoadScene(int index)
		{
			Action build;
			if (!scenes.TryGetValue(index, out build)) throw new ArgumentException("no scene registered with index " + index);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !Kept(go)) DestroyNow(go);
			Purge();
			Build(() => { build(); return null; });
		}

		static bool Kept(GameObject go)
		{
			if (go.keepOnLoad) return true;
			foreach (Transform t in go.transform) if (Kept(t.gameObject)) return true;
			return false;
		}

		internal static AsyncOperation RequestScene(int index)
		{
			if (!scenes.ContainsKey(index)) throw new ArgumentException("no scene registered with index " + index);
			pendingScene = index;
			pendingOp = new AsyncOperation();
			return pendingOp;
		}

		// Runs a scene or prefab builder; Awake/OnEnable of what it made follow when it returns.
		internal static GameObject Build(Func<GameObject> build)
		{
			List<MonoBehaviour> made = new List<MonoBehaviour>();
			builds.Push(made);
			GameObject root;
			try { root = build(); }
			finally { builds.Pop(); }
			foreach (MonoBehaviour mb in made) { mb.pending = false; Refresh(mb); }
			return root;
		}

		internal static void Added(Component c)
		{
			if (c is Rigidbody || c is Collider) physical.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			if (builds.Count > 0) { mb.pending = true; builds.Peek().Add(mb); }
			else Refresh(mb);
		}

		// Brings Awake/OnEnable/OnDisable up to date with the object's activity and enabled flag.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.pending) return;
			bool act = mb.gameObject.activeInHierarchy;
			if (act && !mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				if (mb.destroyed) return;
				act = mb.gameObject.activeInHierarchy;
			}
			bool on = act && mb.enabled;
			if (on && !mb.isOn) { mb.isOn = true; Send(mb, "OnEnable"); }
			else if (!on && mb.isOn) { mb.isOn = false; Send(mb, "OnDisable"); }
			if (!act) mb.StopAllCoroutines();
		}

		internal static void RefreshTree(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Collect(go, list);
			foreach (MonoBehaviour mb in list) Refresh(mb);
		}

		static void Collect(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			foreach (Transform t in go.transform) Collect(t.gameObject, list);
		}

		internal static void QueueDestroy(Object obj) { destroyQueue.Add(obj); }

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<MonoBehaviour> list = new List<MonoBehaviour>();
				Collect(go, list);
				foreach (MonoBehaviour mb in list) Kill(mb);
				go.transform.Detach();
				MarkTree(go);
				return;
			}
			Component c = (Component)obj;
			// A Transform is skipped with no message; Unity logs an error when asked to destroy
			// one.
			if (c is Transform) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) Kill(b);
			c.destroyed = true;
			c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
		}

		static void Kill(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (mb.isOn) { mb.isOn = false; Send(mb, "OnDisable"); }
			if (mb.awoken) Send(mb, "OnDestroy");
			mb.StopAllCoroutines();
			mb.destroyed = true;
		}

		static void MarkTree(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform t in go.transform.Children) MarkTree(t.gameObject);
		}

		static void Purge()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			physical.RemoveAll(c => c.destroyed);
		}

		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			Purge();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Frame()
		{
			frameCount++;
			// Every frame lasts exactly 1/60 s times timeScale, so 0.5 gives 1/120 s; Unity
			// measures the real time between frames. At timeScale 1, six frames add 0.1 s and so
			// run FixedUpdate five times.
			float dt = (1f / 60f) * Time.timeScale;
			Time.deltaTime = dt;
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (!mb.isOn || mb.started || mb.destroyed) continue;
					mb.started = any = true;
					IEnumerator co = Send(mb, "Start") as IEnumerator;
					if (co != null) mb.StartCoroutine(co);
				}
				if (!any) break;
			}
			fixedAccum += dt;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			Broadcast("Update");
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || mb.coroutines.Count == 0 || !mb.gameObject.activeInHierarchy) continue;
				foreach (Coroutine co in mb.coroutines.ToArray())
					if (!co.done && !mb.destroyed && co.Ready(frameCount)) Step(mb, co);
			}
			// As in Unity, objects destroyed during the Update loop are gone before LateUpdate.
			ProcessDestroys();
			Broadcast("LateUpdate");
			ProcessDestroys();
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				AsyncOperation op = pendingOp;
				pendingScene = -1;
				pendingOp = null;
				LoadScene(index);
				op.isDone = true;
				ProcessDestroys();
			}
			Input.EndFrame();
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isOn && mb.started && !mb.destroyed) Send(mb, message);
		}

		internal static void Step(MonoBehaviour mb, Coroutine co)
		{
			co.frame = frameCount;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more) { co.done = true; mb.coroutines.Remove(co); }
			else co.wait = co.routine.Current;
		}

		// Sends a message by name (any visibility), as Unity does; exceptions are logged, not thrown.
		internal static object Send(MonoBehaviour mb, string message, object arg = null)
		{
			MethodInfo m = Find(mb.GetType(), message, arg != null);
			if (m == null) return null;
			try { return m.Invoke(mb, arg != null ? new object[] { arg } : null); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		static MethodInfo Find(Type type, string message, bool oneArg)
		{
			string key = type.FullName + ":" + message + (oneArg ? "/1" : "/0");
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == message && m.GetParameters().Length == (oneArg ? 1 : 0)) { found = m; break; }
			methods[key] = found;
			return found;
		}

		static void Report(Exception e)
		{
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		internal static void SendAll(GameObject go, string message, object arg)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && mb.awoken) Send(mb, message, arg);
			}
		}

		public static GameObject FindActive(string name)
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// What a player would see, one line per item.
		public static string Show()
		{
			StringBuilder texts = new StringBuilder(), textures = new StringBuilder(), renderers = new StringBuilder(), bodies = new StringBuilder();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is GUIText && ((GUIText)c).enabled && !string.IsNullOrEmpty(((GUIText)c).text))
						texts.AppendLine("text " + go.name + ": \"" + ((GUIText)c).text.Replace("\n", "\\n") + "\"");
					else if (c is GUITexture && ((GUITexture)c).enabled)
						textures.AppendLine("texture " + go.name);
					else if (c is Renderer && ((Renderer)c).enabled)
					{
						Material m = ((Renderer)c).material;
						renderers.AppendLine("renderer " + go.name + ": " + (m != null ? m.name : "(no material)"));
					}
					else if (c is Rigidbody)
					{
						Rigidbody rb = (Rigidbody)c;
						bodies.AppendLine("body " + go.name + ": position " + F2(rb.position) + " velocity " + F2(rb.velocity));
					}
				}
			}
			return (texts.ToString() + textures + renderers + bodies).TrimEnd('\n', '\r');
		}

		static string F2(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z); }
	}
}
