// Stand-in for the game's own web server (which can't be had): builds the app on 127.0.0.1 and maps every route.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class ServerApp
{
	// port 0 binds any free port; after Start, app.Urls holds the bound address.
	public static WebApplication Create(int port, string dataPath, string adsStatus)
	{
		string fullDataPath = Path.GetFullPath(dataPath);
		RankingStore store = new RankingStore(fullDataPath);
		adsStatus = (adsStatus ?? "").Trim().ToUpperInvariant();
		if (adsStatus != "ALWAYS" && adsStatus != "DAY")
		{
			adsStatus = "DISABLE";
		}

		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions());
		builder.Logging.ClearProviders();
		builder.WebHost.UseKestrel(options => options.Listen(IPAddress.Loopback, port));
		WebApplication app = builder.Build();

		app.Lifetime.ApplicationStarted.Register(() =>
			Console.WriteLine("Server listening on " + string.Join(", ", app.Urls) + ", data " + fullDataPath + ", ads " + adsStatus));
		app.Use(async (context, next) =>
		{
			Stopwatch watch = Stopwatch.StartNew();
			await next(context);
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + context.Request.Method + " " + context.Request.Path + context.Request.QueryString
				+ " -> " + context.Response.StatusCode + " (" + watch.ElapsedMilliseconds + " ms)");
		});
		app.UseWebSockets();
		MapRoutes(app, store, adsStatus);
		return app;
	}

	// Every route is mapped here (the versus relay adds its own line).
	static void MapRoutes(WebApplication app, RankingStore store, string adsStatus)
	{
		AdsApi.Map(app, adsStatus);
		RankingApi.Map(app, store);
		Relay.Map(app);
	}

	public static IResult JsonReply(JsonObject reply)
	{
		return Results.Text(reply.ToJsonString(), "application/json");
	}
}
