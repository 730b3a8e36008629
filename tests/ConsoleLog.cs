using System;
using System.IO;

/// <summary>What the stand-in's Debug (and the start) write to the console while an action runs.</summary>
static class ConsoleLog
{
	public static string Of(Action _action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { _action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}
}
