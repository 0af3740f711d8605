using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The versus connection to the server, and the location used for nearby play. Messages are the
/// *Model classes as JSON {"h":header,"b":body}; what arrives is handed on in Update, on the main
/// thread, in the order it came.
/// </summary>
public class WebSocketManager : MonoBehaviour
{
	// HeaderModel.cmd of a request and of the server's answer to it; LEAVE is the server's notice
	// that the other member of the room has gone.
	public const int CMD_LOGIN = 1;
	public const int CMD_JOIN = 2;
	public const int CMD_ROOM_REFRESH = 3;
	public const int CMD_SEND_DATA = 4;
	public const int CMD_UPDATE_STATUS = 5;
	public const int CMD_REQUEST_STATUS = 6;
	public const int CMD_LEAVE = 7;

	private const int OPENED = -1;
	private const int CLOSED = -2;
	private const int RETRY_MILLISECONDS = 3000;
	private const float LOCATION_TIMEOUT = 20f;
	// Six characters: a cell of about 1.2 x 0.6 km.
	private const int GEOHASH_LENGTH = 6;
	private const string GEOHASH_DIGITS = "0123456789bcdefghjkmnpqrstuvwxyz";

	private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
	{
		IncludeFields = true,
		DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
	};

	public static WebSocketManager I;

	/// <summary>
	/// One connection; a new Connect or Finalize leaves the old one behind, so nothing it still
	/// receives is handed on.
	/// </summary>
	private class Link
	{
		public ClientWebSocket Socket;
		public CancellationTokenSource Cancel = new CancellationTokenSource();
		public ConcurrentQueue<KeyValuePair<int, string>> Received = new ConcurrentQueue<KeyValuePair<int, string>>();
		public Task Sending = Task.CompletedTask;
	}

	private Link m_Link;
	private Action m_OnOpen;
	private Action<int, string> m_OnReceive;
	private Action m_OnClose;

	private string m_GeoHash = string.Empty;
	private Action<string> m_OnLocation;
	private Action m_OnLocationFail;

	/// <summary>
	/// True while a geohash is set, i.e. the last match was a nearby one; Finalize keeps it so a
	/// rematch stays nearby.
	/// </summary>
	public bool UsingGeoHash
	{
		get
		{
			return !string.IsNullOrEmpty(m_GeoHash);
		}
	}

	public string GeoHash { get { return m_GeoHash; } }

	/// <summary>
	/// True from Connect until Finalize or the loss of the connection.
	/// </summary>
	public bool Connected { get { return m_Link != null; } }

	private void Awake()
	{
		I = this;
	}

	/// <summary>
	/// Connects to the server beside Property.ApiUrl, trying again every few seconds until it
	/// answers. onOpen runs once connected, onReceive(cmd, json) for each message the server
	/// accepts, onClose if the connection is lost afterwards.
	/// </summary>
	public void Connect(Action onOpen, Action<int, string> onReceive, Action onClose)
	{
		Finalize();
		m_OnOpen = onOpen;
		m_OnReceive = onReceive;
		m_OnClose = onClose;
		Link link = new Link();
		m_Link = link;
		Uri uri = new Uri("ws" + Property.ApiUrl.Substring("http".Length) + "pvp");
		Task.Run(() => Run(link, uri));
	}

	public void Send(object message)
	{
		Link link = m_Link;
		if (link == null)
		{
			return;
		}
		byte[] data = JsonSerializer.SerializeToUtf8Bytes(message, message.GetType(), s_Json);
		link.Sending = link.Sending.ContinueWith(t => link.Socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, link.Cancel.Token)).Unwrap();
	}

	public static T Read<T>(string json)
	{
		return JsonSerializer.Deserialize<T>(json, s_Json);
	}

	public void Finalize()
	{
		Link link = m_Link;
		m_Link = null;
		if (link != null)
		{
			link.Sending.ContinueWith(t => Close(link));
		}
	}

	private void OnDestroy()
	{
		Finalize();
	}

	private void Update()
	{
		Link link = m_Link;
		KeyValuePair<int, string> item;
		while (link != null && link == m_Link && link.Received.TryDequeue(out item))
		{
			if (item.Key == OPENED)
			{
				m_OnOpen();
			}
			else if (item.Key == CLOSED)
			{
				m_Link = null;
				m_OnClose();
			}
			else
			{
				Dispatch(item.Value);
			}
		}
	}

	private void Dispatch(string json)
	{
		HeaderModel header;
		try
		{
			header = Read<ReplyModel>(json).h;
		}
		catch (JsonException e)
		{
			Debug.LogWarning("Versus: unreadable message: " + e.Message);
			return;
		}
		if (header == null || header.code != "0")
		{
			Debug.LogWarning("Versus: server refused: " + json);
			return;
		}
		m_OnReceive(header.cmd, json);
	}

	private static async Task Run(Link link, Uri uri)
	{
		CancellationToken token = link.Cancel.Token;
		try
		{
			while (true)
			{
				link.Socket = new ClientWebSocket();
				try
				{
					await link.Socket.ConnectAsync(uri, token);
					break;
				}
				catch (WebSocketException)
				{
					link.Socket.Dispose();
					await Task.Delay(RETRY_MILLISECONDS, token);
				}
			}
			link.Received.Enqueue(new KeyValuePair<int, string>(OPENED, null));
			byte[] buffer = new byte[8192];
			MemoryStream text = new MemoryStream();
			while (true)
			{
				WebSocketReceiveResult result = await link.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					break;
				}
				text.Write(buffer, 0, result.Count);
				if (result.EndOfMessage)
				{
					link.Received.Enqueue(new KeyValuePair<int, string>(0, Encoding.UTF8.GetString(text.GetBuffer(), 0, (int)text.Length)));
					text.SetLength(0);
				}
			}
		}
		catch (Exception e)
		{
			if (token.IsCancellationRequested)
			{
				return;
			}
			Debug.LogWarning("Versus: connection lost: " + e.Message);
		}
		link.Received.Enqueue(new KeyValuePair<int, string>(CLOSED, null));
	}

	private static async Task Close(Link link)
	{
		try
		{
			if (link.Socket != null && link.Socket.State == WebSocketState.Open)
			{
				await link.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
			}
		}
		catch (Exception)
		{
		}
		link.Cancel.Cancel();
	}

	/// <summary>
	/// Waits for the device's location and answers onOk with its geohash, or calls onFail.
	/// </summary>
	public void SearchGeoLocation(Action<string> onOk, Action onFail)
	{
		CancelGeoLocation();
		m_OnLocation = onOk;
		m_OnLocationFail = onFail;
		StartCoroutine("WaitForLocation");
	}

	/// <summary>
	/// Drops the pending search so neither callback runs.
	/// </summary>
	public void CancelGeoLocation()
	{
		StopCoroutine("WaitForLocation");
		Input.location.Stop();
	}

	/// <summary>
	/// An empty or null hash goes back to online (not nearby) matching.
	/// </summary>
	public void SetGeoLocation(string geoHash)
	{
		m_GeoHash = geoHash;
	}

	private IEnumerator WaitForLocation()
	{
		LocationService location = Input.location;
		if (location.isEnabledByUser)
		{
			location.Start();
			float limit = Time.time + LOCATION_TIMEOUT;
			while (location.status == LocationServiceStatus.Initializing && Time.time < limit)
			{
				yield return null;
			}
		}
		bool found = location.status == LocationServiceStatus.Running;
		LocationInfo data = location.lastData;
		location.Stop();
		if (found)
		{
			m_OnLocation(ToGeoHash(data.latitude, data.longitude));
		}
		else
		{
			m_OnLocationFail();
		}
	}

	/// <summary>
	/// The standard geohash: longitude and latitude halved in turn, five bits a character.
	/// </summary>
	private static string ToGeoHash(double latitude, double longitude)
	{
		double[] lat = { -90, 90 };
		double[] lon = { -180, 180 };
		StringBuilder hash = new StringBuilder();
		int bits = 0;
		int value = 0;
		bool even = true;
		while (hash.Length < GEOHASH_LENGTH)
		{
			double[] range = even ? lon : lat;
			double mid = (range[0] + range[1]) / 2;
			value <<= 1;
			if ((even ? longitude : latitude) >= mid)
			{
				value |= 1;
				range[0] = mid;
			}
			else
			{
				range[1] = mid;
			}
			even = !even;
			if (++bits == 5)
			{
				hash.Append(GEOHASH_DIGITS[value]);
				bits = 0;
				value = 0;
			}
		}
		return hash.ToString();
	}
}
