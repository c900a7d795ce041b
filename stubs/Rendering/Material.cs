// Stand-in for UnityEngine.Material and Shader: named property values kept in dictionaries, nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader { get; set; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Material(Shader shader)
		{
			this.shader = shader;
			// Every shader gives just these two properties here, where Unity takes them from the
			// shader.
			colors["_Color"] = Color.white;
			textures["_MainTex"] = null;
		}

		/// <summary>Unity 3.5 builds a material from shader source text; here the text only names a dummy shader.</summary>
		public Material(string contents) : this(Shader.Find(contents)) { }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName); }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public bool isSupported { get { return true; } }

		/// <summary>Gives the same dummy shader for the same name.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (name == null) return null;
			// Any name gets a shader here; Unity's Find gives null for a name it has no shader
			// for.
			if (!found.TryGetValue(name, out s) || !s) found[name] = s = new Shader { name = name };
			return s;
		}
	}
}
