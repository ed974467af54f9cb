// Stand-in for Unity's GameObject (UnityEngine): components, activation, tags and layers, messages, finding.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		internal bool m_inScene;
		string m_tag = "Untagged";
		int m_layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			Transform t = new Transform();
			t.m_gameObject = this;
			m_components.Add(t);
			if (register) Host.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)m_components[0]; } }
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool CompareTag(string tag) { return m_tag == tag; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			var before = SelfAndDescendants().Select(g => g.activeInHierarchy).ToList();
			m_activeSelf = value;
			int i = 0;
			foreach (GameObject g in SelfAndDescendants().ToList())
			{
				bool was = before[i++], now = g.activeInHierarchy;
				if (was != now) Host.ActivationChanged(g, now);
			}
		}

		internal IEnumerable<GameObject> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform c in transform.m_children.ToArray())
				foreach (GameObject g in c.gameObject.SelfAndDescendants()) yield return g;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (m_inScene) Host.ComponentAdded(c);
			return c;
		}
		public Component AddComponent(string className) { return AddComponent(Host.FindType(className)); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed); }
		public Component GetComponent(string type) { return m_components.FirstOrDefault(c => c.GetType().Name == type && !c.m_destroyed); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			return SelfAndDescendants().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).ToArray();
		}
		/// <summary>
		/// Every object up the chain is searched here, active or not; Unity returns a component
		/// from this search only when it sits on an active game object.
		/// </summary>
		public T GetComponentInParent<T>() { for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default(T); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(new[] { this }, methodName, value, options);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Messages.Send(SelfAndDescendants().ToList(), methodName, parameter, options);
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			var chain = new List<GameObject>();
			for (Transform t = transform; t != null; t = t.parent) chain.Add(t.gameObject);
			Messages.Send(chain, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject root in Host.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
				{
					if (parts.Length == 1) return root;
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// Tags are not checked against any list of defined tags here, so an unknown tag yields an
		/// empty array, and null from the single-object finds; Unity throws a UnityException for a
		/// tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.SceneObjects().Where(g => g.m_tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
