// Stand-in for Unity's player loop (stand-in only, not a Unity class): the host creates the objects a scene
// holds and advances frames. Awake/OnEnable on creation, Start before the first update, FixedUpdate at
// Time.fixedDeltaTime steps, Update, Invoke and coroutines, the animators' OnAnimatorMove and OnAnimatorIK, LateUpdate, OnGUI, then destroys and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal class PendingInvoke { public string m_method; public float m_at; public float m_repeat; }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<(Object obj, float at)> s_pendingDestroy = new List<(Object, float)>();
		static readonly List<Coroutine> s_endOfFrame = new List<Coroutine>();
		static readonly List<Coroutine> s_fixed = new List<Coroutine>();

		/// <summary>Seconds a frame lasts (before Time.timeScale).</summary>
		public static float frameDeltaTime = 1f / 60f;

		/// <summary>Clears the scene, the clock, the input and the pending level; PlayerPrefs are reloaded from their file.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) { go.m_destroyed = true; foreach (Component c in go.m_components) c.m_destroyed = true; }
			s_objects.Clear();
			s_pendingDestroy.Clear();
			s_endOfFrame.Clear();
			s_fixed.Clear();
			Time.ResetClock();
			Input.ResetAll();
			Application.ResetLevels();
			PlayerPrefs.Reload();
			foreach (Action a in s_resetHooks) a();
		}
		internal static readonly List<Action> s_resetHooks = new List<Action>();

		public static void Step() { Frame(); }
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Frame(); }
		public static void RunFor(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 1e-5f) Frame();
		}

		static void Frame()
		{
			Time.BeginFrame(frameDeltaTime);
			Input.BeginFrame();
			RunStarts();
			while (Time.NextFixedStep())
			{
				ForEachScript("FixedUpdate");
				Physics.Step();
				Resume(s_fixed);
				Time.EndFixedStep();
			}
			RunStarts();
			ForEachScript("Update");
			RunInvokes();
			RunCoroutines();
			Animator.SendAnimatorMoves();
			RunStarts();
			ForEachScript("LateUpdate");
			// OnGUI runs once per frame here; Unity calls it several times a frame, once for each
			// GUI event such as layout and repaint.
			ForEachScript("OnGUI");
			Resume(s_endOfFrame);
			ProcessDestroys();
			Application.ProcessLevelLoad();
		}

		// ---- the scene ----
		internal static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }

		internal static void Register(GameObject go)
		{
			foreach (GameObject g in go.SelfAndDescendants().ToList())
			{
				if (g.m_inScene) continue;
				g.m_inScene = true;
				s_objects.Add(g);
			}
			foreach (GameObject g in go.SelfAndDescendants().ToList())
				if (g.activeInHierarchy) Activate(g);
		}

		// A prefab loaded from Resources stays out of the scene: nothing of it runs.
		internal static void Unregister(GameObject go)
		{
			foreach (GameObject g in go.SelfAndDescendants()) { g.m_inScene = false; s_objects.Remove(g); }
		}

		internal static Object[] FindObjects(Type type, bool includeInactiveAndAssets)
		{
			var all = includeInactiveAndAssets ? s_objects.Concat(Resources.LoadedPrefabs()) : s_objects.Where(g => g.activeInHierarchy);
			var found = new List<Object>();
			foreach (GameObject g in all.ToList())
			{
				if (g.m_destroyed) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.m_components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed && (includeInactiveAndAssets || !(c is Behaviour b) || b.m_enabled)) found.Add(c);
			}
			// an array of the asked type, as the engine gives, so that callers may cast it
			Object[] typed = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) typed[i] = found[i];
			return typed;
		}

		internal static Type FindType(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		static void Activate(GameObject g)
		{
			foreach (Component c in g.m_components.ToArray()) ComponentAdded(c);
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed || !mb.m_gameObject.m_inScene || !mb.m_gameObject.activeInHierarchy) return;
			if (!mb.m_awake) { mb.m_awake = true; Messages.Call(mb, "Awake"); }
			if (mb.m_enabled && !mb.m_enabledCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) { mb.m_enabledCalled = true; Messages.Call(mb, "OnEnable"); }
		}

		internal static void ActivationChanged(GameObject g, bool active)
		{
			if (!g.m_inScene) return;
			if (active) { Activate(g); return; }
			foreach (Component c in g.m_components.ToArray())
			{
				(c as Animator)?.ResetState();
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				foreach (Coroutine co in mb.m_coroutines) co.m_done = true;
				if (mb.m_enabledCalled) { mb.m_enabledCalled = false; Messages.Call(mb, "OnDisable"); }
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.m_gameObject.m_inScene || !mb.m_gameObject.activeInHierarchy) return;
			if (b.m_enabled) ComponentAdded(mb);
			else if (mb.m_enabledCalled) { mb.m_enabledCalled = false; Messages.Call(mb, "OnDisable"); }
		}

		static IEnumerable<MonoBehaviour> LiveScripts()
		{
			foreach (GameObject g in s_objects.ToArray())
			{
				if (g.m_destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.m_components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_enabled && mb.m_awake && !g.m_destroyed && g.activeInHierarchy) yield return mb;
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in LiveScripts())
				if (!mb.m_started) { mb.m_started = true; Messages.Call(mb, "Start"); }
		}

		static void ForEachScript(string callback)
		{
			foreach (MonoBehaviour mb in LiveScripts())
				if (mb.m_started && Messages.Has(mb.GetType(), callback)) Messages.Call(mb, callback);
		}

		/// <summary>Sends a callback (for example OnLevelWasLoaded) to every live script, as the engine does.</summary>
		internal static void Broadcast(string callback, params object[] args)
		{
			foreach (MonoBehaviour mb in LiveScripts()) Messages.Call(mb, callback, args);
		}

		// ---- Invoke and coroutines ----
		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in LiveScripts())
				foreach (PendingInvoke inv in mb.m_invokes.ToArray())
				{
					if (inv.m_at > Time.time + 1e-6f || !mb.m_invokes.Contains(inv)) continue;
					if (inv.m_repeat > 0f) inv.m_at += inv.m_repeat; else mb.m_invokes.Remove(inv);
					Messages.Call(mb, inv.m_method);
				}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_owner = owner };
			co.m_stack.Push(routine);
			owner.m_coroutines.Add(co);
			Advance(co);
			return co;
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_waitingOn;
			if (w is WaitForSeconds) return Time.time >= co.m_resumeAt - 1e-6f;
			if (w is Coroutine other) return other.m_done;
			// A yielded object that is not an IEnumerator, a Coroutine or one of the wait
			// instructions resumes the routine on the next frame here; Unity waits on some such
			// objects, for example an AsyncOperation, until they finish.
			return !(w is WaitForFixedUpdate || w is WaitForEndOfFrame);
		}

		// Runs the routine up to its next yield.
		static void Advance(Coroutine co)
		{
			co.m_waitingOn = null;
			while (!co.m_done && co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				if (!top.MoveNext()) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
				co.m_waitingOn = y;
				if (y is WaitForSeconds ws) co.m_resumeAt = Time.time + ws.m_seconds;
				else if (y is WaitForEndOfFrame) s_endOfFrame.Add(co);
				else if (y is WaitForFixedUpdate) s_fixed.Add(co);
				return;
			}
			co.m_done = true;
			co.m_owner.m_coroutines.Remove(co);
		}

		static void RunCoroutines()
		{
			foreach (GameObject g in s_objects.ToArray())
				foreach (Component c in g.m_components.ToArray())
				{
					if (!(c is MonoBehaviour mb)) continue;
					foreach (Coroutine co in mb.m_coroutines.ToArray())
					{
						if (co.m_done || mb.m_destroyed) { mb.m_coroutines.Remove(co); continue; }
						if (co.m_waitingOn is WaitForEndOfFrame || co.m_waitingOn is WaitForFixedUpdate || !Ready(co)) continue;
						Advance(co);
					}
				}
		}

		static void Resume(List<Coroutine> list)
		{
			var now = list.ToArray();
			list.Clear();
			foreach (Coroutine co in now)
				if (!co.m_done && !co.m_owner.m_destroyed) Advance(co);
		}

		// ---- Destroy ----
		internal static void QueueDestroy(Object obj, float t) { s_pendingDestroy.Add((obj, Time.time + t)); }

		static void ProcessDestroys()
		{
			foreach (var p in s_pendingDestroy.ToArray())
			{
				if (p.at > Time.time + 1e-6f) continue;
				s_pendingDestroy.Remove(p);
				if (p.obj) DestroyNow(p.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			if (obj is Component c)
			{
				DestroyComponent(c);
				c.m_destroyed = true;
				c.m_gameObject.m_components.Remove(c);
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) { obj.m_destroyed = true; return; }
			var all = go.SelfAndDescendants().ToList();
			bool wasActive = go.activeInHierarchy;
			foreach (GameObject g in all)
				foreach (Component comp in g.m_components.ToArray())
				{
					MonoBehaviour mb = comp as MonoBehaviour;
					if (mb != null && mb.m_enabledCalled && wasActive) { mb.m_enabledCalled = false; Messages.Call(mb, "OnDisable"); }
				}
			// OnDestroy runs while the tree's other components still exist, as in Unity; then all of it goes.
			foreach (GameObject g in all)
				foreach (Component comp in g.m_components.ToArray()) if (!(comp is Transform)) DestroyComponent(comp);
			foreach (GameObject g in all)
			{
				foreach (Component comp in g.m_components) comp.m_destroyed = true;
				g.m_destroyed = true;
				s_objects.Remove(g);
			}
			go.transform.SetParentRaw(null);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.m_destroyed)
			{
				if (mb.m_enabledCalled) { mb.m_enabledCalled = false; Messages.Call(mb, "OnDisable"); }
				if (mb.m_awake) Messages.Call(mb, "OnDestroy");
				foreach (Coroutine co in mb.m_coroutines) co.m_done = true;
			}
		}

		// ---- level loads ----
		internal static void UnloadScene()
		{
			foreach (GameObject root in s_objects.Where(g => !g.m_destroyed && g.transform.parent == null && !g.m_dontDestroyOnLoad).ToList())
				DestroyNow(root);
			s_pendingDestroy.RemoveAll(p => !p.obj);
		}
	}
}
