// Stand-in for the Scoreoid web service: an in-memory replacement on 127.0.0.1 (port = first argument) answering the seven form POSTs of src/UnityEngine/SocialPlatforms/Scoreoid/API.cs in the JSON shapes that API.cs and ScoreoidSocialPlatform.cs read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

var inv = CultureInfo.InvariantCulture;
int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
var players = new Dictionary<string, Dictionary<string, string>>();
var scores = new List<ScoreRow>();
var jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"ScoreoidServer listening on http://127.0.0.1:{port}/api/");

while (true)
{
	var ctx = listener.GetContext();
	string body;
	using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
	object result;
	try { result = Handle(ctx.Request.Url.Segments[^1].Trim('/'), Form(body)); }
	catch (Exception e) { result = Error(e.Message); }
	var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(result, jsonOptions));
	ctx.Response.ContentType = "application/json; charset=utf-8";
	ctx.Response.ContentLength64 = bytes.Length;
	ctx.Response.OutputStream.Write(bytes);
	ctx.Response.Close();
}

object Handle(string method, Dictionary<string, string> f)
{
	string F(string key) => f.TryGetValue(key, out var v) ? v : "";
	players.TryGetValue(F("username"), out var player);
	switch (method)
	{
		case "createPlayer":
			if (F("username") == "") return Error("A username is required");
			if (player != null) return Error("Username already exists");
			player = new[] { "username", "first_name", "unique_id", "platform", "achievements" }.ToDictionary(k => k, F);
			player["created"] = Now();
			players[F("username")] = player;
			return Success("The player has been created");
		case "getPlayer":
			if (player == null) return Error("Player not found");
			return new[] { new Dictionary<string, object> { ["Player"] = player } };
		case "updatePlayerField":
			if (player == null) return Error("Player not found");
			if (F("field") is "" or "username" or "created") return Error("This field can not be updated");
			player[F("field")] = F("value");
			player["updated"] = Now();
			return Success("The player field has been updated");
		case "createScore":
			if (player == null) return Error("Player not found");
			if (!long.TryParse(F("score"), NumberStyles.Integer, inv, out long value)) return Error("The score must be a number");
			scores.Add(new ScoreRow(F("username"), value, F("difficulty"), F("platform"), F("unique_id"), DateTime.UtcNow));
			return Success("The score has been saved");
		case "countBestScores":
			return new Dictionary<string, object> { ["best_scores"] = Best(Matching(f, null)).Count() };
		case "getBestScores":
		{
			var best = Best(Matching(f, null));
			best = F("order_by") == "date" ? best.OrderBy(s => s.Created) : best.OrderBy(s => s.Score).ThenByDescending(s => s.Created);
			if (F("order") != "asc") best = best.Reverse();
			// "limit" is "offset,count" or "count", as in SQL.
			var limit = F("limit").Split(',').Select(x => int.TryParse(x, out int n) ? n : 0).ToArray();
			if (limit.Length == 2) best = best.Skip(limit[0]).Take(limit[1]);
			else if (limit[0] > 0) best = best.Take(limit[0]);
			return best.Select(s => new Dictionary<string, object> { ["Player"] = players[s.User], ["Score"] = Json(s) }).ToList();
		}
		case "getPlayerScores":
		{
			if (player == null) return Error("Player not found");
			var mine = Matching(f, F("username")).OrderByDescending(s => s.Score).ToList();
			if (mine.Count == 0) return Error("No scores");
			return mine.Select(s => new Dictionary<string, object> { ["Score"] = Json(s) }).ToList();
		}
		default:
			return Error("Unknown API call " + method);
	}
}

// Scores of the board ("difficulty") created between start_date and end_date (whole days, inclusive; empty = open).
IEnumerable<ScoreRow> Matching(Dictionary<string, string> f, string user)
{
	DateTime? Day(string key) => f.TryGetValue(key, out var v) && DateTime.TryParse(v, inv, DateTimeStyles.None, out var d) ? d.Date : null;
	DateTime from = Day("start_date") ?? DateTime.MinValue, to = Day("end_date")?.AddDays(1) ?? DateTime.MaxValue;
	f.TryGetValue("difficulty", out var board);
	return scores.Where(s => s.Board == (board ?? "") && s.Created >= from && s.Created < to && (user == null || s.User == user));
}

// The best score of each player (the earlier one on a tie).
IEnumerable<ScoreRow> Best(IEnumerable<ScoreRow> rows) =>
	rows.GroupBy(s => s.User).Select(g => g.OrderByDescending(s => s.Score).ThenBy(s => s.Created).First());

Dictionary<string, string> Json(ScoreRow s) => new()
{
	["score"] = s.Score.ToString(inv), ["difficulty"] = s.Board, ["platform"] = s.Platform,
	["unique_id"] = s.UniqueID, ["created"] = s.Created.ToString("yyyy-MM-dd HH:mm:ss", inv),
};

string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", inv);
object Error(string message) => new Dictionary<string, object> { ["error"] = message };
object Success(string message) => new Dictionary<string, object> { ["success"] = new[] { message } };

// An application/x-www-form-urlencoded body, decoded as a web server does ('+' is a space, %XX a byte of UTF-8).
Dictionary<string, string> Form(string body)
{
	var d = new Dictionary<string, string>();
	foreach (var part in body.Split('&'))
	{
		int i = part.IndexOf('=');
		if (i > 0) d[WebUtility.UrlDecode(part[..i])] = WebUtility.UrlDecode(part[(i + 1)..]);
	}
	return d;
}

record ScoreRow(string User, long Score, string Board, string Platform, string UniqueID, DateTime Created);
