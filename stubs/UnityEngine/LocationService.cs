// Stand-in for UnityEngine.LocationService (Input.location): the fix is GAME_DEVICE_LOCATION ("lat,lon"; "off" = location off), ready the frame after Start.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Status reads after Start's frame parse the setting once, settling on Running or Failed;
	/// LocationInfo lacks Unity's altitude, accuracy and timestamp.
	/// </summary>
	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

	public struct LocationInfo
	{
		public float latitude { get; internal set; }
		public float longitude { get; internal set; }
	}

	public sealed class LocationService
	{
		LocationServiceStatus m_Status;
		int m_StartFrame;
		LocationInfo m_Data;

		static string Setting
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("GAME_DEVICE_LOCATION");
				return string.IsNullOrEmpty(s) ? "35.6812,139.7671" : s.Trim();
			}
		}

		public bool isEnabledByUser { get { return !Setting.Equals("off", StringComparison.OrdinalIgnoreCase); } }

		public void Start()
		{
			m_Status = LocationServiceStatus.Initializing;
			m_StartFrame = Time.frameCount;
		}

		public void Stop() { m_Status = LocationServiceStatus.Stopped; }

		public LocationServiceStatus status
		{
			get
			{
				if (m_Status == LocationServiceStatus.Initializing && Time.frameCount > m_StartFrame)
				{
					string[] parts = Setting.Split(',');
					float lat = 0f, lon = 0f;
					bool ok = parts.Length == 2
						&& float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) && Math.Abs(lat) <= 90f
						&& float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon) && Math.Abs(lon) <= 180f;
					m_Data = new LocationInfo { latitude = lat, longitude = lon };
					m_Status = ok ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
				}
				return m_Status;
			}
		}

		public LocationInfo lastData { get { return m_Data; } }
	}

	public static partial class Input
	{
		static readonly LocationService s_Location = new LocationService();

		public static LocationService location { get { return s_Location; } }
	}
}
