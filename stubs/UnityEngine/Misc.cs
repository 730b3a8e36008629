// Stand-in for the Unity engine: Screen, Time, Application, Debug, Profiler, SystemInfo, SerializeField,
// SendMessageOptions and the yield instructions.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>The screen's size in pixels; the host sets it (640 x 1136 after Host.Reset).</summary>
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;

		/// <summary>Switches the screen to the size; nothing is drawn, so fullscreen changes nothing.</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Time
	{
		/// <summary>The frame's seconds; inside FixedUpdate the fixed step's.</summary>
		public static float deltaTime { get; internal set; }

		/// <summary>The seconds stepped since Host.Reset.</summary>
		public static float realtimeSinceStartup => (float)Host.s_time;
	}

	public static class Application
	{
		/// <summary>The game's data folder; the current directory until the host sets it.</summary>
		public static string dataPath { get; set; } = Environment.CurrentDirectory;

		/// <summary>
		/// Writes a PNG of the screen's size to the path, creating its folder; nothing is drawn, so it
		/// is black.
		/// </summary>
		public static void CaptureScreenshot(string filename)
		{
			int width = Screen.width;
			int height = Screen.height;
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
			{
				// Each row: filter type 0, then 3 bytes (RGB) a pixel.
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; ++y) zlib.Write(row);
			}
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;	// bits a channel
			header[9] = 2;	// RGB

			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
			using FileStream file = File.Create(filename);
			file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			WriteChunk(file, "IHDR", header);
			WriteChunk(file, "IDAT", pixels.ToArray());
			WriteChunk(file, "IEND", new byte[0]);
		}

		/// <summary>Length, type, data and the CRC-32 of type and data.</summary>
		static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; ++i)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; ++k) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(data.Length + 8), ~crc);
			stream.Write(chunk);
		}
	}

	/// <summary>Writes to Console.Out.</summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("Error: " + message);
		}
	}

	public static class Profiler
	{
		/// <summary>Bytes of the managed heap in use.</summary>
		public static uint usedHeapSize => (uint)GC.GetTotalMemory(false);
	}

	public static class SystemInfo
	{
		/// <summary>Megabytes of memory the process may use, read once.</summary>
		public static int systemMemorySize { get; } = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}

	/// <summary>Marks a private field that the serializer (and Instantiate, and Host.SetField) sets.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	/// <summary>Yielded, resumes the coroutine after the seconds of game time.</summary>
	public sealed class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	/// <summary>Yielded, resumes the coroutine at the end of the frame, after the cameras.</summary>
	public sealed class WaitForEndOfFrame
	{
	}
}
