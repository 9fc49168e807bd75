// Stand-in for Unity's rendering types: renderers, Material, Sprite, Texture2D (real pixel buffers), Graphics, GUI.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Material : Object
	{
		[SerializeField] private Color m_color = new Color(1f, 1f, 1f, 1f);
		[SerializeField] private int m_renderQueue = 2000;

		public Color color { get { return m_color; } set { m_color = value; } }
		public int renderQueue { get { return m_renderQueue; } set { m_renderQueue = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_enabled = true;
		[SerializeField] private int m_sortingOrder = 0;
		[SerializeField] private string m_sortingLayerName = "Default";
		private Material m_material;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
		public string sortingLayerName { get { return m_sortingLayerName; } set { m_sortingLayerName = value; } }

		// Like Unity, the renderer's own material instance, made on first use.
		public Material material
		{
			get
			{
				if (m_material == null)
					m_material = new Material();
				return m_material;
			}
			set { m_material = value; }
		}

		public virtual Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] private float[] m_blendShapeWeights = new float[0];

		public void SetBlendShapeWeight(int index, float value)
		{
			if (index >= m_blendShapeWeights.Length)
				Array.Resize(ref m_blendShapeWeights, index + 1);
			m_blendShapeWeights[index] = value;
		}

	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_sprite;

		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }

		// The sprite's local bounds placed and scaled by the transform (no sprite: the transform's unit box).
		public override Bounds bounds
		{
			get
			{
				if (m_sprite == null)
					return base.bounds;
				Bounds local = m_sprite.bounds;
				Vector3 s = transform.lossyScale;
				Vector3 c = transform.position + transform.rotation * new Vector3(local.center.x * s.x, local.center.y * s.y, local.center.z * s.z);
				return new Bounds(c, new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), Math.Abs(local.size.z * s.z)));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] private Vector3[] m_positions = { Vector3.zero, Vector3.forward }; // Unity starts a line with these two
		[SerializeField] private float m_startWidth = 1f;
		[SerializeField] private float m_endWidth = 1f;

		public float startWidth { get { return m_startWidth; } set { m_startWidth = value; } }
		public float endWidth { get { return m_endWidth; } set { m_endWidth = value; } }

		public int positionCount
		{
			get { return m_positions.Length; }
			set { Array.Resize(ref m_positions, Math.Max(0, value)); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}

		public void SetPositions(Vector3[] positions)
		{
			Array.Copy(positions, m_positions, Math.Min(positions.Length, m_positions.Length));
		}
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_width;
		[SerializeField] internal int m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	// Pixels are kept row-major from the bottom-left, as GetPixels/SetPixels see them.
	public class Texture2D : Texture
	{
		[SerializeField] private TextureFormat m_format = TextureFormat.RGBA32;
		[SerializeField] private Color[] m_pixels = new Color[0];

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_width = width;
			m_height = height;
			m_format = textureFormat;
			m_pixels = new Color[width * height];
		}

		public TextureFormat format { get { return m_format; } }

		private Color[] Pixels
		{
			get
			{
				if (m_pixels.Length != m_width * m_height)
					Array.Resize(ref m_pixels, m_width * m_height);
				return m_pixels;
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])Pixels.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] pixels = Pixels;
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(pixels, (y + row) * m_width + x, block, row * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, Pixels, m_width * m_height);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			Color[] pixels = Pixels;
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * m_width + x, blockWidth);
		}

		public void Apply()
		{
		}
	}

	// Unity's ImageConversion.LoadImage, for PNG files (8-bit grey, grey+alpha, RGB, RGBA or palette; not interlaced).
	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			if (data.Length < 8 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			int width = 0, height = 0, colorType = 0, bitDepth = 0, interlace = 0;
			byte[] palette = new byte[0], paletteAlpha = new byte[0];
			MemoryStream idat = new MemoryStream();
			for (int pos = 8; pos + 8 <= data.Length;)
			{
				int length = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int start = pos + 8;
				if (type == "IHDR")
				{
					width = (data[start] << 24) | (data[start + 1] << 16) | (data[start + 2] << 8) | data[start + 3];
					height = (data[start + 4] << 24) | (data[start + 5] << 16) | (data[start + 6] << 8) | data[start + 7];
					bitDepth = data[start + 8];
					colorType = data[start + 9];
					interlace = data[start + 12];
				}
				else if (type == "PLTE")
					palette = data.AsSpan(start, length).ToArray();
				else if (type == "tRNS")
					paletteAlpha = data.AsSpan(start, length).ToArray();
				else if (type == "IDAT")
					idat.Write(data, start, length);
				else if (type == "IEND")
					break;
				pos = start + length + 4;
			}
			if (bitDepth != 8 || interlace != 0)
				return false;
			int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : 4;
			int stride = width * channels;
			byte[] raw = new byte[height * (stride + 1)];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
			{
				int read, total = 0;
				while (total < raw.Length && (read = z.Read(raw, total, raw.Length - total)) > 0)
					total += read;
			}

			byte[] prev = new byte[stride], cur = new byte[stride];
			Color[] pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				int filter = raw[y * (stride + 1)];
				for (int i = 0; i < stride; i++)
				{
					int x = raw[y * (stride + 1) + 1 + i];
					int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
					if (filter == 1) x += a;
					else if (filter == 2) x += b;
					else if (filter == 3) x += (a + b) / 2;
					else if (filter == 4)
					{
						int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
						x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
					}
					cur[i] = (byte)x;
				}
				// PNG rows run top-down; Unity's pixel rows start at the bottom.
				int row = (height - 1 - y) * width;
				for (int px = 0; px < width; px++)
				{
					int o = px * channels;
					Color col;
					if (colorType == 0) col = new Color(cur[o] / 255f, cur[o] / 255f, cur[o] / 255f, 1f);
					else if (colorType == 4) col = new Color(cur[o] / 255f, cur[o] / 255f, cur[o] / 255f, cur[o + 1] / 255f);
					else if (colorType == 2) col = new Color(cur[o] / 255f, cur[o + 1] / 255f, cur[o + 2] / 255f, 1f);
					else if (colorType == 6) col = new Color(cur[o] / 255f, cur[o + 1] / 255f, cur[o + 2] / 255f, cur[o + 3] / 255f);
					else
					{
						int k = cur[o];
						col = new Color(palette[k * 3] / 255f, palette[k * 3 + 1] / 255f, palette[k * 3 + 2] / 255f, k < paletteAlpha.Length ? paletteAlpha[k] / 255f : 1f);
					}
					pixels[row + px] = col;
				}
				byte[] swap = prev; prev = cur; cur = swap;
			}
			tex.m_width = width;
			tex.m_height = height;
			tex.SetPixels(pixels);
			return true;
		}
	}

	public class Sprite : Object
	{
		[SerializeField] private Texture2D m_texture;
		[SerializeField] private Rect m_rect;
		[SerializeField] private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] private float m_pixelsPerUnit = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { m_texture = texture, m_rect = rect, m_pivot = pivot, m_pixelsPerUnit = pixelsPerUnit };
		}

		public Texture2D texture { get { return m_texture; } }

		// Local bounds: the rect in units, placed by the (normalised) pivot; 0.2 deep like Unity's.
		public Bounds bounds
		{
			get
			{
				float w = (m_rect.xMax - m_rect.xMin) / m_pixelsPerUnit, h = (m_rect.yMax - m_rect.yMin) / m_pixelsPerUnit;
				return new Bounds(new Vector3((0.5f - m_pivot.x) * w, (0.5f - m_pivot.y) * h, 0f), new Vector3(w, h, 0.2f));
			}
		}
	}

	public static class Graphics
	{
		public static void CopyTexture(Texture src, Texture dst)
		{
			Texture2D from = src as Texture2D, to = dst as Texture2D;
			if (from != null && to != null)
				to.SetPixels(from.GetPixels());
		}
	}

	public static class GUI
	{
		public static void Label(Rect position, string text)
		{
		}
	}
}
