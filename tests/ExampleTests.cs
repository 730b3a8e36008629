/*
 * Runs Program.Main on a reset host; it must return 0 and log music, the FPS row and a dark
 * screen, then end with the scene.
 */
using System;
using UnityEngine;
using Xunit;

public class ExampleTests
{
	[Fact]
	public void TheStartRunsTheTitleSceneToItsEnd()
	{
		Host.Reset();
		int code = -1;
		string text = ConsoleLog.Of(() => code = Program.Main(new string[0]));
		Assert.Equal(0, code);
		Assert.Contains("BGM playing: True", text);
		Assert.Contains("row: [－] FPS表示", text);
		Assert.Contains("screen dark: True", text);
		Assert.EndsWith("the title scene has ended" + Environment.NewLine, text);
	}
}
