// The start: boots the title scene and plays the commands read from stdin, one a line, until quit or end of input.
using System;

static class Program
{
	public static int Main()
	{
		HostRunner runner = new HostRunner(Console.Out, true);
		runner.Boot();
		string line;
		while ((line = Console.ReadLine()) != null && runner.Execute(line))
		{
		}
		return 0;
	}
}
