// Stand-in for Unity's rendering objects (UnityEngine): Renderer, Material, Shader, Texture, Texture2D,
// MovieTexture, RenderSettings, QualitySettings, ParticleSystem, LineRenderer. Nothing is drawn: they keep
// their values and property tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		// Visible while enabled on an active object (no camera culling is done).
		public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		// As in Unity, the first access makes this renderer its own copy of the shared material.
		public Material material
		{
			get { return Instance(0); }
			set { sharedMaterial = value; if (value != null) value.m_instanceOwner = this; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < m_materials.Length; i++) Instance(i); return (Material[])m_materials.Clone(); }
			set
			{
				sharedMaterials = value;
				foreach (Material m in m_materials) if (m != null) m.m_instanceOwner = this;
			}
		}
		Material Instance(int i)
		{
			if (i >= m_materials.Length) return null;
			Material m = m_materials[i];
			if (m == null || m.m_instanceOwner == this) return m;
			Material copy = new Material(m) { name = m.name + " (Instance)" };
			copy.m_instanceOwner = this;
			m_materials[i] = copy;
			return copy;
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];

		// Stand-in only: the number of vertices set by SetVertexCount.
		public int positionCount { get { return m_positions.Length; } }
		public void SetVertexCount(int count) { Array.Resize(ref m_positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			m_positions[index] = position;
		}
		// Stand-in only: the vertex set by SetPosition.
		public Vector3 GetPosition(int index) { return m_positions[index]; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static Shader() { Host.s_resetHooks.Add(() => s_shaders.Clear()); }
		Shader() { }

		// Any name gives a shader of that name (the same one each time).
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		[Serializable]
		internal class Property
		{
			public string name;
			public float f;
			public Color color;
			public Texture texture;
			public Vector2 offset, scale = Vector2.one;
		}

		List<Property> m_properties = new List<Property>();
		internal Renderer m_instanceOwner;

		Material() { }
		public Material(Shader shader)
		{
			this.shader = shader;
			m_properties.Add(new Property { name = "_Color", color = Color.white });
			m_properties.Add(new Property { name = "_MainTex" });
		}
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			foreach (Property p in source.m_properties)
				m_properties.Add(new Property { name = p.name, f = p.f, color = p.color, texture = p.texture, offset = p.offset, scale = p.scale });
		}

		public Shader shader { get; set; }

		Property Find(string name, bool create)
		{
			foreach (Property p in m_properties) if (p.name == name) return p;
			if (!create) return null;
			Property n = new Property { name = name };
			m_properties.Add(n);
			return n;
		}
		public bool HasProperty(string propertyName) { return Find(propertyName, false) != null; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetFloat(string propertyName, float value) { Find(propertyName, true).f = value; }
		public float GetFloat(string propertyName) { Property p = Find(propertyName, false); return p == null ? 0f : p.f; }
		public void SetColor(string propertyName, Color color) { Find(propertyName, true).color = color; }
		public Color GetColor(string propertyName) { Property p = Find(propertyName, false); return p == null ? new Color(0f, 0f, 0f, 0f) : p.color; }
		public void SetTexture(string propertyName, Texture texture) { Find(propertyName, true).texture = texture; }
		public Texture GetTexture(string propertyName) { Property p = Find(propertyName, false); return p == null ? null : p.texture; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { Find(propertyName, true).offset = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Property p = Find(propertyName, false); return p == null ? Vector2.zero : p.offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { Find(propertyName, true).scale = scale; }
		public Vector2 GetTextureScale(string propertyName) { Property p = Find(propertyName, false); return p == null ? Vector2.one : p.scale; }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;
		protected Texture() { }
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
	}

	public sealed class MovieTexture : Texture
	{
		MovieTexture() { }
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public static class RenderSettings
	{
		static RenderSettings() { Host.s_resetHooks.Add(() => ambientLight = Default); }
		static readonly Color Default = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Color ambientLight { get; set; } = Default;
	}

	public static class QualitySettings
	{
		static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_level = 3;
		static QualitySettings() { Host.s_resetHooks.Add(() => s_level = 3); }

		public static string[] names { get { return (string[])s_names.Clone(); } }
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = Mathf.Clamp(index, 0, s_names.Length - 1); }
	}

	// Emits nothing. playOnAwake counts as playing from the start while the object is active.
	public sealed class ParticleSystem : Component
	{
		enum State { Initial, Playing, Paused, Stopped }
		State m_state;

		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public bool isPlaying { get { return m_state == State.Playing || m_state == State.Initial && playOnAwake && gameObject.activeInHierarchy; } }

		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_state = State.Playing; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_state = State.Stopped; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_state = State.Paused; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
	}
}
