// Stand-in for Unity's message dispatch (UnityEngine): SendMessage and the script callbacks are found by
// name on the scripts of an object, at any access level, with zero or one parameter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (s_cache.TryGetValue((type, name), out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition() && o.GetParameters().Length == m.GetParameters().Length))
						list.Add(m);
				if (list.Count > 0) break;
			}
			found = list.ToArray();
			s_cache[(type, name)] = found;
			return found;
		}

		internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

		static MethodInfo Pick(MethodInfo[] candidates, object value, bool hasValue)
		{
			MethodInfo best = null;
			foreach (MethodInfo m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (hasValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				if (!hasValue && ps.Length == 0) return m;
				if (best == null) best = m;
			}
			return best;
		}

		// Calls the method on one script; a coroutine-returning method is started as Unity does.
		internal static object Invoke(MonoBehaviour target, string name, object value, bool hasValue)
		{
			MethodInfo m = Pick(Find(target.GetType(), name), value, hasValue);
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { hasValue ? value : DefaultOf(m.GetParameters()[0].ParameterType) };
			if (args != null && args[0] != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]))
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the parameter has the wrong type");
				return null;
			}
			object result;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			return result;
		}

		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		// A callback from the engine: returns true when the script has it.
		internal static bool Call(MonoBehaviour target, string name, params object[] args)
		{
			if (!Has(target.GetType(), name)) return false;
			object r = Invoke(target, name, args.Length > 0 ? args[0] : null, args.Length > 0);
			if (r is IEnumerator e) Host.StartCoroutine(target, e);
			return true;
		}

		internal static void Send(IList<GameObject> objects, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in objects)
			{
				if (!go || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_destroyed || !Has(mb.GetType(), name)) continue;
					received = true;
					object r = Invoke(mb, name, value, true);
					if (r is IEnumerator e) Host.StartCoroutine(mb, e);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
