// Stand-in for the Unity engine (UnityEngine): the life cycle, coroutines, simulated time and the frame
// loop that reads the player's commands. Not the engine itself; a plain replacement for this game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public static class Engine
	{
		const float Step = 1f / 30f;
		public static TextWriter Out = Console.Out;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int suspended, frameCount;

		public static void Print(string kind, string text) { Out.WriteLine(kind + ": " + text); }

		// Unloads the scene (OnDisable and OnDestroy) and clears every prefab and setting, so a new
		// scene can be built.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.destroyed) Kill(go);
			objects.Clear(); prefabs.Clear(); coroutines.Clear(); doomed.Clear();
			suspended = frameCount = 0;
			Time.Reset();
			Input.mouseDown = false;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Random.InitState(0);
		}

		// While a scene is being built, no Awake, OnEnable or Start runs.
		public static void BeginScene() { suspended++; }

		// Activates the built scene (Awake and OnEnable) and runs its first frame (Start).
		public static void LoadScene()
		{
			suspended = 0;
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Sync(go);
			Frame();
		}

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (GameObject go in Tree(prefab)) go.prefab = true;
			prefabs[path] = prefab;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			Sync(go);
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.m_Children.ToArray())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}

		// Runs the life cycle of an object whose place in the active hierarchy may have changed.
		internal static void Sync(GameObject go)
		{
			if (suspended > 0 || go.prefab || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go.live)
			{
				go.live = now;
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (go.live != now) break;
					if (now) Activate(mb); else Deactivate(mb, true);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) Sync(child.gameObject);
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.gameObject.live && mb.enabled && !mb.on && !mb.destroyed)
			{
				mb.on = true;
				Call(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
		{
			if (mb.on)
			{
				mb.on = false;
				Call(mb, "OnDisable");
			}
			if (stopCoroutines) StopCoroutines(mb, co => true);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.gameObject.live || !mb.awoken) return;
			if (mb.enabled) Activate(mb); else Deactivate(mb, false);
		}

		// The most derived declaration of a method, public or not, as the engine finds it by name.
		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			}
			return methods[(type, name)] = found;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Print("exception", e.InnerException.ToString());
				return null;
			}
		}

		static void Call(MonoBehaviour mb, string name)
		{
			Send(mb, name, null);
		}

		internal static bool Send(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type type = ps[0].ParameterType;
				if (value is string s && type != typeof(string))
				{
					if (typeof(Object).IsAssignableFrom(type)) value = GameObject.Find(s);
					else if (type.IsEnum) value = Enum.Parse(type, s);
					else value = Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
				}
				args = new object[] { value };
			}
			object result = Invoke(mb, m, args);
			if (result is IEnumerator routine) StartCoroutine(mb, routine);
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.live)
			{
				Print("error", "Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && match(c)).ToArray())
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}

		// Runs a routine up to its next yield; a yielded IEnumerator runs at once and is waited on.
		static void Advance(Coroutine co)
		{
			co.frame = frameCount;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Print("exception", e.ToString());
					more = false;
					co.stack.Clear();
				}
				if (co.done) return;
				if (!more) { co.stack.TryPop(out _); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine other && other.done) continue;
				if (y is WaitForSeconds w) co.until = Time.m_Time + w.m_Seconds;
				co.wait = y;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		static bool Ready(Coroutine co)
		{
			if (co.wait is WaitForSeconds) return Time.m_Time >= co.until - 1e-6;
			if (co.wait is Coroutine other) return other.done;
			return !(co.wait is WaitForEndOfFrame);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToArray().Where(go => go.live).SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
		}

		// One frame: Start, Update, coroutines, the end of the frame, and the objects destroyed in it.
		static void Frame()
		{
			frameCount++;
			Time.Advance(Step);
			foreach (MonoBehaviour mb in Live())
			{
				if (!mb.on || mb.started || mb.destroyed) continue;
				mb.started = true;
				Call(mb, "Start");
			}
			foreach (MonoBehaviour mb in Live())
			{
				if (mb.on && mb.started && !mb.destroyed) Call(mb, "Update");
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.frame < frameCount && Ready(co)) Advance(co);
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.wait is WaitForEndOfFrame) Advance(co);
			}
			Input.mouseDown = false;
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				Kill(o);
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !doomed.Contains(obj)) doomed.Add(obj);
		}

		static void Kill(Object obj)
		{
			GameObject target = obj as GameObject;
			if (target == null)
			{
				if (obj is Component c && c != null)
				{
					if (c is MonoBehaviour mb) { Deactivate(mb, true); if (mb.awoken) Call(mb, "OnDestroy"); }
					c.gameObject.components.Remove(c);
					c.destroyed = true;
				}
				return;
			}
			GameObject[] tree = Tree(target).ToArray();
			MonoBehaviour[] all = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour mb in all) Deactivate(mb, true);
			foreach (MonoBehaviour mb in all) if (mb.awoken) Call(mb, "OnDestroy");
			if (target.transform.m_Parent != null) target.transform.m_Parent.m_Children.Remove(target.transform);
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				g.live = false;
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
		}

		// A deep copy with its components; references inside the copied tree point at the copies.
		internal static T Clone<T>(T original) where T : Object
		{
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			suspended++;
			try
			{
				copy = CloneTree(src, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component c) CopyFields(c, pair.Value, map);
				}
			}
			finally
			{
				suspended--;
			}
			copy.name = src.name + "(Clone)";
			Sync(copy);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.m_Active = src.m_Active;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in src.components)
			{
				if (!(c is Transform)) map[c] = go.AddComponentRaw(c.GetType());
			}
			foreach (Transform child in src.transform.m_Children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// Copies what the engine serializes: public and [SerializeField] fields, and the stand-in's own state.
		static void CopyFields(Component src, Object dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (t.Assembly == typeof(Engine).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField)))
						f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Events.UnityEvent e) return e.Copy();
			if (value is Array a)
			{
				Array b = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			return value;
		}

		public static void Run(TextReader input)
		{
			string line;
			while ((line = input.ReadLine()) != null) Command(line);
		}

		// One of the player's commands: click, tap, send, wait or show. What a handler throws is
		// printed, as the engine logs it, and the game goes on.
		public static void Command(string line)
		{
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				Print("exception", e.ToString());
			}
		}

		static void Execute(string line)
		{
			string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) return;
			// PATH#N is the N-th active object on that path.
			string[] pick = a.Length > 1 ? a[1].Split('#') : null;
			GameObject go = pick == null ? null : GameObject.FindAll(pick[0]).ElementAtOrDefault(pick.Length > 1 ? int.Parse(pick[1]) - 1 : 0);
			switch (a[0])
			{
			case "wait":
				int frames = (int)Math.Round(double.Parse(a[1], CultureInfo.InvariantCulture) / Step);
				for (int i = 0; i < frames; i++) Frame();
				return;
			case "show":
				foreach (GameObject root in objects.ToArray()) if (root.transform.parent == null) Show(root, "");
				return;
			case "click":
				Button button = go == null ? null : go.GetComponent<Button>();
				if (button == null || !button.enabled || !button.interactable) { Print("error", "cannot press " + a[1]); return; }
				button.onClick.Invoke();
				break;
			case "tap":
				if (go == null) { Print("error", "no object " + a[1]); return; }
				Vector2 p = new Vector2(float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture));
				foreach (IPointerClickHandler h in go.components.OfType<IPointerClickHandler>().ToArray())
					h.OnPointerClick(new PointerEventData { position = p });
				Input.mouseDown = true;
				Input.mousePosition = p;
				break;
			case "send":
				if (go == null) { Print("error", "no object " + a[1]); return; }
				go.SendMessage(a[2], a.Length > 3 ? a[3] : null);
				break;
			default:
				Print("error", "unknown command " + a[0]);
				return;
			}
			Frame();
		}

		// Each active UI object's path with its text, texture, alpha and whether it can be pressed.
		static void Show(GameObject go, string path)
		{
			if (!go.live) return;
			path += go.name;
			string line = path;
			foreach (Component c in go.components)
			{
				if (c is Text text) line += " text=\"" + text.text + "\"";
				Texture tex = c is RawImage raw ? raw.texture : c is Image image ? image.material.mainTexture : null;
				if (tex != null) line += " texture=" + tex.name;
				if (c is Graphic g)
				{
					if (!g.enabled) line += " hidden";
					float alpha = g.canvasRenderer.GetAlpha() * g.color.a;
					if (alpha < 1f) line += " alpha=" + alpha.ToString("0.00", CultureInfo.InvariantCulture);
				}
				if (c is Button btn) line += btn.interactable ? " [button]" : " [locked]";
				if (c is IPointerClickHandler) line += " [tap]";
			}
			if (go.transform is RectTransform) Out.WriteLine(line);
			foreach (Transform child in go.transform.m_Children.ToArray()) Show(child.gameObject, path + "/");
		}
	}
}
