// Stand-in for the game's own web server (which can't be had): the ranking store, in memory and saved to a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

public class RankingStore
{
	// The client's RANKING_TYPE, SCORE_CONDITION and RANKING_TERM values.
	public const int INCREMENT = 0;
	public const int HIGH_SCORE = 1;
	public const int HIGHSCORE = 0;
	public const int BESTTIME = 1;
	public const int TOTAL = 0;
	public const int DAILY = 1;
	public const int WEEKLY = 2;

	// A user's stored total on one board (app_id, ranking_id).
	public class Row
	{
		public int AppId;
		public int RankingId;
		public string UserKey;
		public string UserName;
		public string Data;
		public long Score;
		public long Seq;
	}

	// One accepted send, kept for the daily and weekly terms.
	public class Send
	{
		public int AppId;
		public int RankingId;
		public string UserKey;
		public int Type;
		public int Condition;
		public long Score;
		public DateTimeOffset Time;
		public long Seq;
	}

	// One ranked line of a reply.
	public class Ranked
	{
		public string UserKey;
		public string UserName;
		public string Data;
		public long Score;
		public long Seq;
	}

	class Contents
	{
		public long NextSeq = 1;
		public List<Row> Rows = new List<Row>();
		public List<Send> Sends = new List<Send>();
	}

	static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions
	{
		IncludeFields = true,
		WriteIndented = true,
		PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
	};

	readonly object m_Lock = new object();
	readonly string m_Path;
	Contents m_Contents = new Contents();

	public RankingStore(string path)
	{
		m_Path = path;
		if (File.Exists(path))
		{
			// A file that can't be read stops the start rather than being overwritten.
			m_Contents = JsonSerializer.Deserialize<Contents>(File.ReadAllText(path), s_JsonOptions) ?? new Contents();
		}
	}

	// INCREMENT adds; HIGH_SCORE keeps the better by the condition.
	static long Combine(long stored, long sent, int type, int condition)
	{
		if (type == INCREMENT)
		{
			return stored + sent;
		}
		return condition == HIGHSCORE ? Math.Max(stored, sent) : Math.Min(stored, sent);
	}

	public static DateTimeOffset TermStart(int term, DateTime now)
	{
		DateTime day = now.Date;
		if (term != DAILY)
		{
			day = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
		}
		return new DateTimeOffset(day);
	}

	// Stores one send; returns the user name now on the row.
	public string Add(int appId, int rankingId, string userKey, int type, int condition, long score, string userName, string data)
	{
		lock (m_Lock)
		{
			long seq = m_Contents.NextSeq++;
			Row row = m_Contents.Rows.Find(r => r.AppId == appId && r.RankingId == rankingId && r.UserKey == userKey);
			if (row == null)
			{
				row = new Row { AppId = appId, RankingId = rankingId, UserKey = userKey, Score = score, Seq = seq };
				m_Contents.Rows.Add(row);
			}
			else
			{
				row.Score = Combine(row.Score, score, type, condition);
			}
			row.UserName = userName;
			row.Data = data;

			DateTimeOffset now = DateTimeOffset.Now;
			DateTimeOffset weekStart = TermStart(WEEKLY, now.LocalDateTime);
			m_Contents.Sends.RemoveAll(s => s.Time < weekStart);
			m_Contents.Sends.Add(new Send { AppId = appId, RankingId = rankingId, UserKey = userKey, Type = type, Condition = condition, Score = score, Time = now, Seq = seq });
			Save();
			return row.UserName;
		}
	}

	void Save()
	{
		string folder = Path.GetDirectoryName(m_Path);
		if (!string.IsNullOrEmpty(folder))
		{
			Directory.CreateDirectory(folder);
		}
		string temp = m_Path + ".tmp";
		File.WriteAllText(temp, JsonSerializer.Serialize(m_Contents, s_JsonOptions));
		File.Move(temp, m_Path, true);
	}

	// The whole board for a term, best first by the order; ties go to the one stored first.
	public List<Ranked> Ranking(int appId, int rankingId, int term, bool descending)
	{
		lock (m_Lock)
		{
			List<Ranked> lines = new List<Ranked>();
			List<Row> rows = m_Contents.Rows.FindAll(r => r.AppId == appId && r.RankingId == rankingId);
			if (term == TOTAL)
			{
				foreach (Row row in rows)
				{
					lines.Add(new Ranked { UserKey = row.UserKey, UserName = row.UserName, Data = row.Data, Score = row.Score, Seq = row.Seq });
				}
			}
			else
			{
				DateTimeOffset start = TermStart(term, DateTime.Now);
				Dictionary<string, Ranked> byUser = new Dictionary<string, Ranked>();
				foreach (Send send in m_Contents.Sends.Where(s => s.AppId == appId && s.RankingId == rankingId && s.Time >= start).OrderBy(s => s.Seq))
				{
					Ranked line;
					if (byUser.TryGetValue(send.UserKey, out line))
					{
						line.Score = Combine(line.Score, send.Score, send.Type, send.Condition);
						continue;
					}
					Row row = rows.Find(r => r.UserKey == send.UserKey);
					if (row != null)
					{
						line = new Ranked { UserKey = row.UserKey, UserName = row.UserName, Data = row.Data, Score = send.Score, Seq = send.Seq };
						byUser.Add(send.UserKey, line);
						lines.Add(line);
					}
				}
			}
			IOrderedEnumerable<Ranked> ordered = descending ? lines.OrderByDescending(l => l.Score) : lines.OrderBy(l => l.Score);
			return ordered.ThenBy(l => l.Seq).ToList();
		}
	}
}
