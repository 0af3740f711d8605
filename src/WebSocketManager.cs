using System;
using UnityEngine;

/// <summary>
/// The versus connection to the server, and the location used for nearby play.
/// </summary>
public class WebSocketManager : MonoBehaviour
{
	public static WebSocketManager I;

	private string m_GeoHash = string.Empty;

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

	private void Awake()
	{
		I = this;
	}

	public void Finalize()
	{
		// TODO(versus): close the socket.
	}

	public void SearchGeoLocation(Action<string> onOk, Action onFail)
	{
		// TODO(versus): read the device location and answer onOk with its geohash, or call onFail.
	}

	public void CancelGeoLocation()
	{
		// TODO(versus): drop the pending search so neither callback runs.
	}

	/// <summary>
	/// An empty or null hash goes back to online (not nearby) matching.
	/// </summary>
	public void SetGeoLocation(string geoHash)
	{
		m_GeoHash = geoHash;
	}
}
