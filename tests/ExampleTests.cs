using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests
{
	[Fact]
	public void TheStartRunsTheTitleSceneToItsEnd()
	{
		Host.Reset();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		int code;
		try { code = Program.Main(new string[0]); }
		finally { Console.SetOut(console); }

		string text = output.ToString();
		Assert.Equal(0, code);
		Assert.Contains("BGM playing: True", text);
		Assert.Contains("row: [－] FPS表示", text);
		Assert.Contains("screen dark: True", text);
		Assert.EndsWith("the title scene has ended" + Environment.NewLine, text);
	}
}
