// Stand-in for Unity's materials, shaders and textures: state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		/// <summary>The same id for the same name for the whole run.</summary>
		public static int PropertyToID(string name)
		{
			int id;
			if (!Ids.TryGetValue(name, out id))
			{
				id = Ids.Count + 1;
				Ids[name] = id;
			}
			return id;
		}
	}

	public class Material : Object
	{
		static readonly int ColorId = Shader.PropertyToID("_Color");

		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		Dictionary<int, Color> _colors = new Dictionary<int, Color>();
		/// <summary>The renderer whose own copy this is (see Renderer.material).</summary>
		internal Renderer owner;

		public Material(Shader shader)
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			_colors = new Dictionary<int, Color>(source._colors);
		}

		public Color color
		{
			get { return GetColor(ColorId); }
			set { SetColor(ColorId, value); }
		}

		public void SetColor(int nameID, Color value) { _colors[nameID] = value; }

		/// <summary>A colour never set reads as white, the default of the usual colour properties.</summary>
		public Color GetColor(int nameID)
		{
			Color value;
			return _colors.TryGetValue(nameID, out value) ? value : Color.white;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class Sprite : Object
	{
		Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite();
		}
	}
}
