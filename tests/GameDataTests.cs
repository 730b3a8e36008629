/*
 * Covers the game's data path. AssetLoader finds a file under the data path's Resources folder, in
 * a zip package there, or on an HTTP host. GameDataManager reads scripts into its GDS tables, and
 * the tests also drive the text and binary script interpreter, the MaterialAnime parser and
 * GDSBase.Collection. Each test resets the host and writes the files it needs into its own temp
 * folder, which Dispose deletes. Bin builds binary scripts in the layout the interpreter reads,
 * and Zip builds packages. Serve answers one download, while ClosedPort gives a port where nothing
 * listens. Root adds the game root's loader and data manager, pointed at the given data path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class GameDataTests : IDisposable
{
	const float FRAME = 1.0f / 30.0f;
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a fresh folder.
	/// </summary>
	readonly string m_dir = Directory.CreateTempSubdirectory("gamedata").FullName;

	public void Dispose() { Directory.Delete(m_dir, true); }

	// The game root as the program builds it, reading data from _data_path; downloads go to a closed local port.
	static void Root(string _data_path)
	{
		Application.dataPath = _data_path;
		// The port was just freed, so nothing listens there and any download attempt fails.
		AssetLoader.AssetHostURL = "http://127.0.0.1:" + ClosedPort() + "/";
		GameObject root = new GameObject("GameRoot");
		root.AddComponent<AssetLoader>();
		root.AddComponent<GameDataManager>();
	}

	[Fact]
	public void SystemText_IsLoadedFromTheShippedScriptAtStart()
	{
		Host.Reset();
		// The shipped data under src/ is the data path, so the real system text script is read.
		Root(SrcDir());
		// The frame lets GameDataManager load its start data; no line with "Error" may be logged.
		Assert.DoesNotContain("Error", ConsoleLog.Of(() => Host.Step(FRAME)));
		GDSText text = GameDataManager.SystemText;
		Assert.Equal("タッチしてスタート", text.SearchTextString("SYS_TITLE"));
		Assert.Equal("Touch to start", text.SearchText("SYS_TITLE", 1).m_text);
		// Index 0 is the Japanese text, the one given when no index is passed, and index 1 is the
		// English.
		Assert.Equal("読み込み中", text.SearchTextString("SYS_LOADING", 0));
		GDSText.Noun noun = text.SearchNoun("NOUN_NOTE");
		Assert.Equal(("ノーツ", "", 1, 0, 1), (noun.m_text, noun.m_singular_article_definite, noun.m_type1, noun.m_type2, noun.m_sort));
	}

	[Fact]
	public void Lyrics_LoadInOrder_ClearEmpties_AsyncLoadsTheQueueInTurn()
	{
		Host.Reset();
		Directory.CreateDirectory(m_dir + "/Resources/data/sound");
		File.WriteAllBytes(m_dir + "/Resources/data/sound/lyric.bytes", Bin(
			new object[] { "LYRIC_INFO_BEGIN" }, new object[] { "LYRIC_INFO", 1.5f, 3 }, new object[] { "LYRIC_INFO", 4, 7 },
			new object[] { "LYRIC_INFO_END" }, new object[] { "SONG_NO_INFO_BEGIN" },
			new object[] { "SONG_NO_INFO", 0.5f, 2.5f, 9, 1 }, new object[] { "SONG_NO_INFO", 1, 2, 10, 0 }, new object[] { "SONG_NO_INFO_END" }));
		Root(m_dir);
		Host.Step(FRAME);

		GameDataManager.LoadGameData(GameDataManager.DataType.SoundLyric, "data/sound/lyric.bytes");
		GDSLyric lyric = GameDataManager.SoundLyric;
		Assert.Equal((1.5f, 3), (lyric.GetLyricInfo(0).m_time, lyric.GetLyricInfo(0).m_spr_id));
		// This time was written as the int 4 and still reads as 4f.
		Assert.Equal((4f, 7), (lyric.GetLyricInfo(1).m_time, lyric.GetLyricInfo(1).m_spr_id));
		GDSLyric.SongNoInfo song = lyric.GetSongNoInfo(0);
		Assert.Equal((0.5f, 2.5f, 9, true), (song.m_time_p, song.m_time_k, song.m_no, song.m_actv));
		song = lyric.GetSongNoInfo(1);
		// An actv argument of 0 reads false and 1 reads true.
		Assert.Equal((1f, 2f, 10, false), (song.m_time_p, song.m_time_k, song.m_no, song.m_actv));

		GameDataManager.ClearGameData(GameDataManager.DataType.SoundLyric);
		// Clearing empties the same GDSLyric object the test still holds.
		Assert.Throws<ArgumentOutOfRangeException>(() => lyric.GetLyricInfo(0));

		// From the package, each load waits for its download: the second request waits for the first.
		Application.dataPath = Zip(m_dir + "/game.apk",
			("assets/one.bytes.unity3d", Bin(new object[] { "LYRIC_INFO", 1, 1 }, new object[] { "LYRIC_INFO", 2, 2 })),
			("assets/two.bytes.unity3d", Bin(new object[] { "LYRIC_INFO", 5, 6 })));
		// Each name is looked up in the package as assets/<name>.unity3d; each load replaces the
		// table, so only two.bytes's single record is left at the end.
		GameDataManager.LoadAsyncGameData(GameDataManager.DataType.SoundLyric, "one.bytes");
		GameDataManager.LoadAsyncGameData(GameDataManager.DataType.SoundLyric, "two.bytes");
		int frames = 0;
		for (; GameDataManager.IsLoadingGameData && frames < 10; ++frames) { Host.Step(FRAME); }
		// The queue can't finish within one step, and it must finish before the cap of 10 frames.
		Assert.InRange(frames, 2, 9);
		Assert.Equal((5f, 6), (lyric.GetLyricInfo(0).m_time, lyric.GetLyricInfo(0).m_spr_id));
		Assert.Throws<ArgumentOutOfRangeException>(() => lyric.GetLyricInfo(1));
	}

	[Fact]
	public async Task AssetLoader_FindsResourcesThenPackageThenHost_ElseError()
	{
		Host.Reset();
		Directory.CreateDirectory(m_dir + "/Resources");
		File.WriteAllText(m_dir + "/Resources/a.txt", "res");
		Root(m_dir);
		Host.Step(FRAME);
		// Load returns a handle whose asset is already there.
		Assert.Equal("res", Text(AssetLoader.Load("a.txt")));

		// Deleted while loading: its slot serves the next request, which the old load leaves alone.
		int hdl = AssetLoader.LoadRequest("x.txt");
		AssetLoader.Delete(hdl);
		int next = AssetLoader.LoadRequest("a.txt");
		// x.txt exists nowhere, yet once its handle is deleted no error is logged.
		Assert.DoesNotContain("Error", ConsoleLog.Of(() => Host.Step(FRAME)));
		Assert.Equal("res", Text(next));

		Application.dataPath = Zip(m_dir + "/game.apk", ("assets/b.txt.unity3d", Encoding.UTF8.GetBytes("zip")));
		hdl = AssetLoader.LoadRequest("b.txt");
		Assert.False(AssetLoader.IsDone(hdl));
		Host.Step(FRAME);
		// A package load takes a frame: not done right after the request, done after one step.
		Assert.True(AssetLoader.IsDone(hdl));
		Assert.Equal("zip", Text(hdl));
		AssetLoader.Delete(hdl);
		// After Delete, the handle gives no asset.
		Assert.Null(AssetLoader.GetAsset<TextAsset>(hdl));

		Task<string> request;
		AssetLoader.AssetHostURL = Serve(Encoding.UTF8.GetBytes("web"), out request);
		// c.txt is neither in Resources nor in the package, so it comes from the host, and Load
		// returns only once the body has arrived.
		Assert.Equal("web", Text(AssetLoader.Load("c.txt")));
		Assert.StartsWith("GET /c.txt.unity3d ", await request);

		AssetLoader.AssetHostURL = "http://127.0.0.1:" + ClosedPort() + "/";
		hdl = AssetLoader.Load("d.txt");
		// With nothing listening, the handle ends up done and in error.
		Assert.True(AssetLoader.IsDone(hdl) && AssetLoader.IsError(hdl));
	}

	[Fact]
	public void MaterialAnime_ScriptFillsTheAnime_AFailingScriptLeavesItAsItWas()
	{
		Host.Reset();
		MaterialAnime anime = new MaterialAnime();
		Assert.True(MaterialAnimeParser.Parse(
			"MOTION run\nSTEP 2\nANIME body mat_body\nDATA COLOR\nSET 0 1 0.5 0\nSET 10 0 0 1\nEDATA\n" +
			"DATA TEXP_UV 1\nSET 5 0.25 0.5\nEDATA\nEANIME\nANIME mat_face\nDATA ALPHA\nSET 3 1\nEDATA\nEANIME", anime));

		Assert.Equal(("run", 2f, 2), (anime.MotionName, anime.StepTime, anime.ObjectList.Length));
		MaterialAnime.ObjectData body = anime.ObjectList[0];
		Assert.Equal(("body", "mat_body", 2), (body.m_object_name, body.m_material_name, body.m_anime_data_list.Length));
		MaterialAnime.AnimeData color = body.m_anime_data_list[0];
		// COLOR takes three values after each SET's frame: "SET 10 0 0 1" is frame 10 with the
		// value (0, 0, 1).
		Assert.Equal((MaterialAnime.AnimeType.Color, 3, 2), (color.m_type, color.m_value_num, color.m_frame_list.Length));
		Assert.Equal(10f, color.m_frame_list[1].m_frame);
		Assert.Equal(new[] { 0f, 0f, 1f }, color.m_frame_list[1].m_value);
		MaterialAnime.AnimeData uv = body.m_anime_data_list[1];
		// TEXP_UV takes its projection index from the DATA line and two values per SET.
		Assert.Equal((MaterialAnime.AnimeType.TexUVOfs, 1), (uv.m_type, uv.m_proj_idx));
		Assert.Equal(new[] { 0.25f, 0.5f }, uv.m_frame_list[0].m_value);
		MaterialAnime.ObjectData face = anime.ObjectList[1];
		// An ANIME line with one word names only the material, and the object name is then empty.
		Assert.Equal(("", "mat_face", MaterialAnime.AnimeType.Alpha), (face.m_object_name, face.m_material_name, face.m_anime_data_list[0].m_type));

		Assert.False(MaterialAnimeParser.Parse("MOTION walk\nANIME mat\nDATA GLOW\nEANIME", anime));
		Assert.False(MaterialAnimeParser.Parse("MOTION walk\nANIME mat\nDATA COLOR\nSET 0 1\nEDATA\nEANIME", anime));
		Assert.Equal("run", anime.MotionName);
		// GLOW is not a known DATA type, and a COLOR SET with one value is too short; both parses
		// fail and leave the earlier motion and its ObjectData in place.
		Assert.Same(body, anime.ObjectList[0]);
	}

	/// <summary>
	/// Cases: a quoted "a b" stays one argument, commas and semicolons split, 1.0 reads "1" and //
	/// starts a comment; inside quotes // is text, 4294967295 reads -1, "" is empty and 1e5 is
	/// 100000; an unclosed quote keeps its mark and splits at spaces; CRLF works and the unknown U
	/// is skipped; a failing F stops the parse, so the later T never runs.
	/// </summary>
	[Theory]
	[InlineData("T \"a b\", 100;1.0 x // note", true, "a b|100|1|x")]
	[InlineData("T \"http://h\" 4294967295 -2 2.5 \"\" 1e5", true, "http://h|-1|-2|2.5||100000")]
	[InlineData("T \"a b\" \"c d", true, "a b|\"c|d")]
	[InlineData("\r\nU 1\r\nT 2\n", true, "2")]
	[InlineData("T 1\nF\nT 2", false, "1")]
	public void TextScript_QuotesCommentsArgumentKinds_UnknownTagSkipped_FailingTagStops(string _script, bool _ok, string _seen)
	{
		Host.Reset();
		List<string> seen = new List<string>();
		Assert.Equal(_ok, ScriptInterpreter.Parse(_script, seen, sm_tags));
		Assert.Equal(_seen, string.Join("/", seen));
	}

	[Fact]
	public void BinaryScript_AlignedRecords_TypeIds_EmptyString_FailingRecordLoggedRestRun()
	{
		Host.Reset();
		List<string> seen = new List<string>();
		bool ok = false;
		string log = ConsoleLog.Of(() => ok = ScriptInterpreter.Parse(Bin(new object[] { "T", "あい", 7, 2.5f, "", -1 }, new object[] { "F" },
			new object[] { "X", 1 }, new object[] { "T", "z" }), seen, sm_tags));

		// Unlike in a text script, a failing or unknown record is logged and the rest still run,
		// and Parse still returns true; X is logged by the CRC of its name.
		Assert.True(ok);
		Assert.Equal("あい|7|2.5||-1/z", string.Join("/", seen));
		Assert.Contains("Tag Error >> F", log);
		Assert.Contains("Tag Error >> " + CRC.CRC32("X"), log);
	}

	[Fact]
	public void Collection_SearchesByNameOrKey_SetupPublishesInAddOrder()
	{
		Host.Reset();
		GDSBase.Collection<string> table = new GDSBase.Collection<string>();
		table.Add("b", "B");
		table.Add(5, "five");
		Assert.Equal(("B", "five", (string)null), (table.Search("b"), table.Search(5), table.Search("none")));
		// Entries can be found as soon as they are added, but Count stays 0 until Setup.
		Assert.Equal(0, table.Count);
		table.Setup();
		table.Add("a", "A");
		table.Setup();
		table.Setup();
		// Setups with nothing new add no duplicates, and Array keeps the order of adding.
		Assert.Equal(new[] { "B", "five", "A" }, table.Array);
		// A key that is already added throws, even one published by an earlier Setup.
		Assert.Throws<ArgumentException>(() => table.Add("a", "again"));
	}

	[Fact]
	public void AssetLoader_ThirtyTwoSlots_DeleteFreesOne_UnknownHandle()
	{
		Host.Reset();
		Directory.CreateDirectory(m_dir + "/Resources");
		File.WriteAllText(m_dir + "/Resources/a.txt", "res");
		Root(m_dir);
		List<int> handles = new List<int>();
		for (int i = 0; i < 32; ++i) { handles.Add(AssetLoader.Load("a.txt")); }
		// Handles count up from 1; with all 32 slots taken, Load gives 0, a handle that is done,
		// in error and without an asset.
		Assert.Equal(Enumerable.Range(1, 32), handles);
		Assert.Equal(0, AssetLoader.Load("a.txt"));
		Assert.True(AssetLoader.IsDone(0) && AssetLoader.IsError(0));
		Assert.Null(AssetLoader.GetAsset<TextAsset>(0));

		AssetLoader.Delete(handles[5]);
		Assert.True(AssetLoader.IsError(handles[5]));
		// The freed slot takes the next load under the new number 33; handle 7 still reads its
		// asset.
		Assert.Equal(33, AssetLoader.Load("a.txt"));
		Assert.Equal("res", Text(handles[6]));
	}

	//------------------------------------------------------------

	// Tags that note their arguments' string values (T) or fail (F).
	static readonly ScriptInterpreter.Tag[] sm_tags =
	{
		new ScriptInterpreter.Tag("T", (p, a) => { ((List<string>)p).Add(string.Join("|", a.Select(x => x.StringValue))); return ScriptInterpreter.Result.Success; }),
		new ScriptInterpreter.Tag("F", (p, a) => ScriptInterpreter.Result.Failure),
	};

	// A binary script as ScriptInterpreter.Parse(byte[]) reads it; each row is a tag name and its arguments.
	static byte[] Bin(params object[][] _rows)
	{
		// The file is a 16-byte header, then the record block, then the text block that the string
		// arguments point into.
		MemoryStream recs = new MemoryStream(), text = new MemoryStream(), file = new MemoryStream();
		BinaryWriter w = new BinaryWriter(recs);
		foreach (object[] row in _rows)
		{
			int n = row.Length - 1;
			// A record names its tag by the complement of the CRC-32 of the name, not by the name
			// itself.
			w.Write(~CRC.CRC32((string)row[0]));
			w.Write((byte)n);
			byte[] types = new byte[(n + 3) / 4];
			// Two bits per argument, four to a byte from the low bits: 0 string, 1 int, 2 float;
			// ("T", 7, 2.5f) has n = 2 and the type byte 1 | 2 << 2 = 9.
			for (int i = 0; i < n; ++i) { types[i / 4] |= (byte)((row[i + 1] is int ? 1 : row[i + 1] is float ? 2 : 0) << (i % 4 * 2)); }
			w.Write(types);
			// Arguments start on a 4-byte boundary: that record's 4 + 1 + 1 = 6 bytes pad to 8,
			// and 8 bytes of arguments follow.
			Pad(recs, 4);
			foreach (object arg in row.Skip(1))
			{
				// A string is written as its byte offset in the text block, where it is stored as
				// UTF-8 with a zero terminator; "" is written as 0xFFFFFFFF instead.
				if (arg is int k) { w.Write(k); }
				else if (arg is float f) { w.Write(f); }
				else if ((string)arg == "") { w.Write(0xFFFFFFFFu); }
				else { w.Write((int)text.Length); text.Write(Encoding.UTF8.GetBytes((string)arg + "\0")); }
			}
		}
		// With the records padded to 16 bytes, the text block's offset is a multiple of 16.
		Pad(recs, 16);
		BinaryWriter h = new BinaryWriter(file);
		// Header: the record count, the text block's offset (16 header bytes plus the records),
		// the text length and a zero word.
		h.Write(_rows.Length);
		h.Write(16 + (int)recs.Length);
		h.Write((int)text.Length);
		h.Write(0);
		recs.WriteTo(file);
		text.WriteTo(file);
		return file.ToArray();
	}

	/// <summary>
	/// Appends zero bytes until the length is a multiple of _align; a stream that is already
	/// aligned gets none.
	/// </summary>
	static void Pad(Stream _s, int _align) { while (_s.Length % _align != 0) { _s.WriteByte(0); } }

	/// <summary>
	/// Reads the handle's TextAsset bytes as UTF-8.
	/// </summary>
	static string Text(int _hdl) { return Encoding.UTF8.GetString(AssetLoader.GetAsset<TextAsset>(_hdl).bytes); }

	static string Zip(string _path, params (string name, byte[] data)[] _entries)
	{
		using (ZipArchive zip = ZipFile.Open(_path, ZipArchiveMode.Create))
		{
			foreach (var e in _entries) { using (Stream s = zip.CreateEntry(e.name).Open()) { s.Write(e.data); } }
		}
		// The path is returned so the tests can assign it straight to Application.dataPath.
		return _path;
	}

	static int ClosedPort()
	{
		// Port 0 lets the system pick a free port; stopping right away leaves it with no listener.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// Answers one GET on 127.0.0.1 with _body; _request gets the request line. Returns the host URL.
	static string Serve(byte[] _body, out Task<string> _request)
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		// The listener is started before the URL is returned, so a connection that comes before
		// the task accepts it waits in the backlog.
		_request = Task.Run(() =>
		{
			using (TcpClient c = l.AcceptTcpClient())
			{
				NetworkStream s = c.GetStream();
				StreamReader r = new StreamReader(s);
				string line = r.ReadLine();
				// Reads and drops the header lines, up to the blank line that ends the request.
				while (!string.IsNullOrEmpty(r.ReadLine())) { }
				s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + _body.Length + "\r\nConnection: close\r\n\r\n"));
				s.Write(_body);
				// Stopping after one answer means the host serves a single request.
				l.Stop();
				return line;
			}
		});
		return "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
	}

	// src/, found upward from the test binaries or, when they are built elsewhere, from this file.
	static string SrcDir([CallerFilePath] string _source = "")
	{
		// The second start is this source file's folder, which [CallerFilePath] supplies.
		foreach (string start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(_source) })
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				// The first ancestor holding src/Resources wins; if neither start has one,
				// DirectoryNotFoundException is thrown.
				if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) { return Path.Combine(d.FullName, "src"); }
			}
		}
		throw new DirectoryNotFoundException("src/Resources");
	}
}
