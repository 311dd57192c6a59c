// Stand-in for the engine's Texture, Texture2D and RenderTexture (UnityEngine): sizes and pixels, drawn nowhere; PNG in and out.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public TextureFormat format;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			m_pixels = new Color[width * height];
		}

		/// <summary>
		/// Out-of-range coordinates always clamp to the edge here, even with a repeating wrapMode,
		/// where Unity repeats them.
		/// </summary>
		public Color GetPixel(int x, int y) { return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		/// <summary>
		/// There is no bounds check, unlike Unity, which clamps or repeats: on a 4x4 texture (4, 0)
		/// gives index 4 and writes pixel (0, 1), and (0, 4) throws IndexOutOfRangeException.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { m_pixels[y * width + x] = color; }
		/// Would copy screen pixels: nothing is drawn, so the texture keeps what it has.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }

		protected internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			t.m_pixels = (Color[])m_pixels.Clone();
			return t;
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < width; x++)
					{
						Color c = m_pixels[y * width + x];
						z.Write(new byte[] { B(c.r), B(c.g), B(c.b), B(c.a) }, 0, 4);
					}
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] head = new byte[13];
			BE(head, 0, width); BE(head, 4, height);
			head[8] = 8; head[9] = 6;	// 8 bits, RGBA
			Chunk(png, "IHDR", head);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// A texture from downloaded bytes: a PNG (8-bit RGB or RGBA) is read in full, any other image is a blank 2x2.
		internal static Texture2D FromBytes(byte[] b)
		{
			if (b == null || b.Length < 33 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return new Texture2D(2, 2, TextureFormat.ARGB32, false);
			Texture2D t = new Texture2D(BE(b, 16), BE(b, 20), TextureFormat.ARGB32, false);
			try { t.Decode(b); } catch (Exception) { }
			return t;
		}

		void Decode(byte[] b)
		{
			int bpp = b[25] == 6 ? 4 : b[25] == 2 ? 3 : 0;
			// Greyscale, palette, 16-bit and interlaced PNGs stop here, which Unity decodes; the
			// texture keeps the PNG's size but every pixel stays an all-zero colour.
			if (b[24] != 8 || bpp == 0 || b[28] != 0) return;
			MemoryStream idat = new MemoryStream(), raw = new MemoryStream();
			for (int p = 8; p + 8 <= b.Length; p += 12 + BE(b, p))
				if (Encoding.ASCII.GetString(b, p + 4, 4) == "IDAT") idat.Write(b, p + 8, BE(b, p));
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
			byte[] d = raw.ToArray();
			int stride = width * bpp;
			byte[] prev = new byte[stride], cur = new byte[stride];
			for (int y = 0; y < height; y++)
			{
				int f = d[y * (stride + 1)];
				Array.Copy(d, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= bpp ? cur[i - bpp] : 0, up = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
					int pa = Math.Abs(up - c), pb = Math.Abs(a - c), pc = Math.Abs(a + up - 2 * c);
					int pred = f == 1 ? a : f == 2 ? up : f == 3 ? (a + up) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? up : c) : 0;
					cur[i] = (byte)(cur[i] + pred);
				}
				for (int x = 0; x < width; x++)
					m_pixels[(height - 1 - y) * width + x] = new Color(cur[x * bpp] / 255f, cur[x * bpp + 1] / 255f, cur[x * bpp + 2] / 255f, bpp == 4 ? cur[x * bpp + 3] / 255f : 1f);
				byte[] t = prev; prev = cur; cur = t;
			}
		}

		static byte B(float v) { return (byte)Mathf.RoundToInt(Math.Clamp(v, 0f, 1f) * 255f); }
		static int BE(byte[] b, int o) { return b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]; }
		static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] c = new byte[data.Length + 8];
			BE(c, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, c, 4);
			data.CopyTo(c, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < c.Length; i++)
			{
				crc ^= c[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
			}
			s.Write(c, 0, c.Length);
			byte[] end = new byte[4];
			BE(end, 0, (int)~crc);
			s.Write(end, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTextureFormat format;
		public int depth;
		public bool isPowerOfTwo, useMipMap;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width; this.height = height; this.depth = depth; this.format = format;
		}
		public bool Create() { return true; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}
}
