// Stand-in for the game's own web server (which can't be had): the ads check and the pages its web views show.
using System;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class AdsApi
{
	static readonly string[] s_Fortunes =
	{
		"Great luck. A long chain is waiting for you today.",
		"Good luck. Turn the ring slowly and the colours will meet.",
		"Small luck. Keep a spare ball for the last seconds.",
		"Fair luck. A rival you meet today becomes a friend.",
		"Luck is rising. Aim for the gap nobody else sees.",
		"Calm luck. Three of a kind is enough; do not rush.",
		"Bright luck. Today is a day for a new best time.",
	};

	static readonly string[] s_Colours = { "red", "blue", "green", "yellow", "purple", "orange", "white" };

	static readonly string[,] s_Apps =
	{
		{ "Example Blocks", "Stack the blocks, clear the rows.", "http://apps.example.com/blocks" },
		{ "Example Solitaire", "A quiet card game for one.", "http://apps.example.com/solitaire" },
		{ "Example Word Hunt", "Find the hidden words in the grid.", "http://apps.example.com/wordhunt" },
	};

	public static void Map(WebApplication app, string adsStatus)
	{
		app.MapGet("/ads/intchk", () => ServerApp.JsonReply(new JsonObject { ["status"] = adsStatus }));
		app.MapGet("/ads/fortune", () => Page("Today's fortune", FortuneBody(DateTime.Today)));
		app.MapGet("/ads/create", () => Page("Banner",
			"<div style=\"background:#336;color:#fff;padding:8px;text-align:center\">New puzzles every week! "
			+ Link("http://www.example.com/banner", "Have a look") + "</div>"));
		app.MapGet("/ads/pickuplist", () => Page("Recommended apps", PickupBody()));
	}

	static string FortuneBody(DateTime day)
	{
		int dayNumber = (int)(day.Ticks / TimeSpan.TicksPerDay);
		return "<h2>Today's fortune</h2><p>" + day.ToString("yyyy-MM-dd") + "</p>"
			+ "<p>" + s_Fortunes[dayNumber % s_Fortunes.Length] + "</p>"
			+ "<p>Lucky colour: " + s_Colours[(dayNumber / 7) % s_Colours.Length] + "</p>"
			+ "<p>" + Link("http://fortune.example.com/?date=" + day.ToString("yyyyMMdd"), "Read more") + "</p>";
	}

	static string PickupBody()
	{
		StringBuilder body = new StringBuilder("<h2>Recommended apps</h2><ul>");
		for (int i = 0; i < s_Apps.GetLength(0); i++)
		{
			body.Append("<li>" + Link(s_Apps[i, 2], s_Apps[i, 0]) + "<br>" + s_Apps[i, 1] + "</li>");
		}
		return body.Append("</ul>").ToString();
	}

	// The unity-webview plug-in hands a page's Unity.call(message) to the app's callback.
	static string Link(string url, string text)
	{
		return "<a href=\"#\" onclick=\"Unity.call('" + url + "'); return false;\">" + text + "</a>";
	}

	static IResult Page(string title, string body)
	{
		return Results.Content("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\">"
			+ "<title>" + title + "</title></head>\n<body style=\"font-family:sans-serif\">\n" + body + "\n</body></html>\n",
			"text/html; charset=utf-8");
	}
}
