// Stand-in for the game's own web server (which can't be had): the start, reading the settings.
using System;
using Microsoft.AspNetCore.Builder;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = 8765;
		string portSetting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		if (!string.IsNullOrEmpty(portSetting) && (!int.TryParse(portSetting, out port) || port < 0 || port > 65535))
		{
			Console.Error.WriteLine("GAME_SERVER_PORT is not a port number: " + portSetting);
			return 2;
		}
		string dataPath = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		if (string.IsNullOrEmpty(dataPath))
		{
			dataPath = "ranking.json";
		}

		WebApplication app = ServerApp.Create(port, dataPath, Environment.GetEnvironmentVariable("ADS_STATUS"));
		app.Run();
		return 0;
	}
}
