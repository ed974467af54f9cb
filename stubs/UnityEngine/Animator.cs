// Stand-in for Unity's Animator (UnityEngine): Mecanim parameters, layer weights and one current state per
// layer. The controller asset is engine content and is not written: states change only by Play/CrossFade
// (a cross-fade is a transition for its duration). A state's normalized time advances one per second of
// animator time (Time.time times speed); every state is one second long. Root motion deltas are zero.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarTarget { Root = 0, Body = 1, LeftFoot = 2, RightFoot = 3, LeftHand = 4, RightHand = 5 }

	public struct MatchTargetWeightMask
	{
		/// <summary>
		/// Both arguments are dropped here; Unity keeps them as the position and rotation weights
		/// of the match.
		/// </summary>
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { }
	}

	public struct AnimatorStateInfo
	{
		internal int m_nameHash;
		internal float m_normalizedTime, m_length;

		public int nameHash { get { return m_nameHash; } }
		public float normalizedTime { get { return m_normalizedTime; } }
		public float length { get { return m_length; } }
	}

	public class Animator : Behaviour
	{
		[Serializable]
		internal class Layer
		{
			public string name;
			public float weight;
			public string state, next;
			public int stateHash, nextHash;
			public float stateStart, nextStart, transitionEnd;
		}

		[Serializable]
		internal class Parameter
		{
			public int id;
			public float f;
			public int i;
			public bool b;
			public Vector3 v;
			public Quaternion q = Quaternion.identity;
		}

		static readonly Dictionary<int, string> s_hashNames = new Dictionary<int, string>();

		List<Layer> m_layers = new List<Layer> { new Layer { name = "Base Layer", weight = 1f } };
		List<Parameter> m_parameters = new List<Parameter>();
		float m_speed = 1f, m_clockBase, m_clockAnchor = Time.time;

		public float speed
		{
			get { return m_speed; }
			set { m_clockBase = Clock(); m_clockAnchor = Time.time; m_speed = value; }
		}
		public int layerCount { get { return m_layers.Count; } }
		public Vector3 rootPosition { get { return transform.position; } }
		public Quaternion rootRotation { get { return transform.rotation; } }
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		// A deterministic 32-bit FNV-1a hash of the name.
		public static int StringToHash(string name)
		{
			// Unity's StringToHash gives different values (a CRC32 of the name), so hashes taken
			// from Unity do not match these.
			uint h = 2166136261;
			foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
			int id = unchecked((int)h);
			lock (s_hashNames) s_hashNames[id] = name;
			return id;
		}

		// ---- parameters ----
		Parameter Param(int id, bool create)
		{
			// A Set call on an unknown id adds the parameter here; Unity warns that a parameter
			// missing from the controller does not exist and stores nothing.
			foreach (Parameter p in m_parameters) if (p.id == id) return p;
			if (!create) return null;
			Parameter n = new Parameter { id = id };
			m_parameters.Add(n);
			return n;
		}
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { Param(id, true).f = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { Parameter p = Param(id, false); return p == null ? 0f : p.f; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { Param(id, true).b = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { Parameter p = Param(id, false); return p != null && p.b; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { Param(id, true).i = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { Parameter p = Param(id, false); return p == null ? 0 : p.i; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		/// <summary>
		/// The trigger stays set, since no transition here consumes it; Unity clears a trigger when
		/// a transition uses it.
		/// </summary>
		public void SetTrigger(int id) { Param(id, true).b = true; }
		public void SetVector(string name, Vector3 value) { SetVector(StringToHash(name), value); }
		public void SetVector(int id, Vector3 value) { Param(id, true).v = value; }
		public Vector3 GetVector(string name) { return GetVector(StringToHash(name)); }
		public Vector3 GetVector(int id) { Parameter p = Param(id, false); return p == null ? Vector3.zero : p.v; }
		public void SetQuaternion(string name, Quaternion value) { SetQuaternion(StringToHash(name), value); }
		public void SetQuaternion(int id, Quaternion value) { Param(id, true).q = value; }
		public Quaternion GetQuaternion(string name) { return GetQuaternion(StringToHash(name)); }
		public Quaternion GetQuaternion(int id) { Parameter p = Param(id, false); return p == null ? Quaternion.identity : p.q; }

		// ---- layers ----
		// Stand-in only: the controller's layers by name (layer 0 first, usually "Base Layer").
		public void SetLayers(params string[] names)
		{
			SetLayerCount(names.Length);
			for (int i = 0; i < names.Length; i++) m_layers[i].name = names[i];
		}
		// Stand-in only: how many layers the controller has; new layers are named "Layer N" with weight 0.
		public void SetLayerCount(int count)
		{
			while (m_layers.Count < count) m_layers.Add(new Layer { name = "Layer " + m_layers.Count, weight = 0f });
			if (count >= 1 && m_layers.Count > count) m_layers.RemoveRange(count, m_layers.Count - count);
		}
		Layer GetLayer(int index, bool grow)
		{
			if (index < 0) return null;
			if (index >= m_layers.Count) { if (!grow) return null; SetLayerCount(index + 1); }
			Layer l = m_layers[index];
			if (l.next != null && Clock() >= l.transitionEnd)
			{
				l.state = l.next; l.stateHash = l.nextHash; l.stateStart = l.nextStart;
				l.next = null; l.nextHash = 0;
			}
			return l;
		}
		// Unity puts an Animator back in its default state, parameters unset, when its object is deactivated.
		internal void ResetState() { foreach (Layer l in m_layers) { l.state = l.next = null; l.stateHash = l.nextHash = 0; } m_parameters.Clear(); }
		public float GetLayerWeight(int layerIndex) { Layer l = GetLayer(layerIndex, false); return l == null ? 0f : l.weight; }
		/// <summary>
		/// An index past the last layer adds layers up to it here; Unity reports an invalid layer
		/// index instead.
		/// </summary>
		public void SetLayerWeight(int layerIndex, float weight) { Layer l = GetLayer(layerIndex, true); if (l != null) l.weight = weight; }

		// ---- states ----
		float Clock() { return m_clockBase + (Time.time - m_clockAnchor) * m_speed; }

		AnimatorStateInfo Info(string path, int hash, float start)
		{
			return new AnimatorStateInfo { m_nameHash = hash, m_normalizedTime = hash == 0 && path == null ? 0f : Clock() - start, m_length = 1f };
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex, false);
			return l == null ? new AnimatorStateInfo() : Info(l.state, l.stateHash, l.stateStart);
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex, false);
			return l == null || l.next == null ? new AnimatorStateInfo() : Info(l.next, l.nextHash, l.nextStart);
		}
		public bool IsInTransition(int layerIndex) { Layer l = GetLayer(layerIndex, false); return l != null && l.next != null; }

		// "Run" on a layer means "<layer name>.Run"; a name with a dot is taken as the full path, and with
		// layer -1 it picks the layer of that name (else layer 0).
		Layer Resolve(string stateName, int layer, out string path)
		{
			int dot = stateName.IndexOf('.');
			if (layer < 0)
			{
				layer = 0;
				if (dot > 0) for (int i = 0; i < m_layers.Count; i++) if (m_layers[i].name == stateName.Substring(0, dot)) { layer = i; break; }
			}
			Layer l = GetLayer(layer, true);
			path = dot > 0 ? stateName : l.name + "." + stateName;
			return l;
		}
		static string NameOf(int hash) { string s; lock (s_hashNames) return s_hashNames.TryGetValue(hash, out s) ? s : null; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		/// <summary>
		/// Any state name is taken here, since no controller states are known; Unity warns and
		/// keeps the current state when the layer has no state of that name.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			string path;
			Layer l = Resolve(stateName, layer, out path);
			SetState(l, path, StringToHash(path), normalizedTime);
		}
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			string path = NameOf(stateNameHash);
			if (path != null) { Play(path, layer, normalizedTime); return; }
			SetState(GetLayer(Math.Max(layer, 0), true), null, stateNameHash, normalizedTime);
		}
		void SetState(Layer l, string path, int hash, float normalizedTime)
		{
			l.next = null; l.nextHash = 0;
			l.state = path; l.stateHash = hash;
			l.stateStart = Clock() - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void CrossFade(string stateName, float transitionDuration) { CrossFade(stateName, transitionDuration, -1, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { CrossFade(stateName, transitionDuration, layer, float.NegativeInfinity); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
		{
			string path;
			Layer l = Resolve(stateName, layer, out path);
			if (transitionDuration <= 0f) { SetState(l, path, StringToHash(path), normalizedTime); return; }
			float now = Clock();
			l.next = path; l.nextHash = StringToHash(path);
			l.nextStart = now - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
			l.transitionEnd = now + transitionDuration;
		}

		/// <summary>
		/// Both overloads do nothing here; Unity moves the chosen body part to the target position
		/// and rotation between the given normalized times.
		/// </summary>
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime) { }
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime) { }

		// Unity sends OnAnimatorMove to the scripts beside each updating Animator (enabled or not) after
		// Update and before LateUpdate, then OnAnimatorIK(layer) in its IK pass; the host loop may call this there.
		internal static void SendAnimatorMoves()
		{
			foreach (GameObject g in Host.SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				Animator a = g.GetComponent<Animator>();
				if (a == null || !a.enabled) continue;
				foreach (Component c in g.m_components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_awake && Messages.Has(mb.GetType(), "OnAnimatorMove")) Messages.Call(mb, "OnAnimatorMove");
				// Every layer gets OnAnimatorIK here; Unity calls it only for layers whose IK Pass
				// is switched on.
				for (int layer = 0; layer < a.layerCount; layer++)
					foreach (Component c in g.m_components.ToArray())
						if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_awake) Messages.Call(mb, "OnAnimatorIK", layer);
			}
		}
	}
}
