// Stand-in for the Unity engine: textures, render textures, Graphics.Blit and GUITexture. No pixels are
// kept: a texture has its size only, and copies into it leave it blank.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			return true;
		}

		/// <summary>Copies screen pixels into the texture (blank in the stand-in).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			return new RenderTexture(width, height, depthBuffer, format, readWrite);
		}

		/// <summary>Gives the texture back; it is destroyed.</summary>
		public static void ReleaseTemporary(RenderTexture temp)
		{
			DestroyImmediate(temp);
		}
	}

	public static class Graphics
	{
		/// <summary>Copies source into dest (null: the screen); nothing to copy in the stand-in.</summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
		}
	}

	/// <summary>
	/// A texture drawn on the screen at pixelInset.
	/// </summary>
	public sealed class GUITexture : Behaviour
	{
		public Rect pixelInset { get; set; }
	}
}
