using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps objects in PlayerPrefs as XML strings (public fields and get/set properties).
/// </summary>
public static class SerializeHelper
{
	public static void Serialize<T>(string key, T obj)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringWriter writer = new StringWriter())
		{
			serializer.Serialize(writer, obj);
			PlayerPrefs.SetString(key, writer.ToString());
		}
	}

	public static T Deserialize<T>(string key) where T : class
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(T));
		try
		{
			using (StringReader reader = new StringReader(PlayerPrefs.GetString(key)))
			{
				return (T)serializer.Deserialize(reader);
			}
		}
		catch (InvalidOperationException e)
		{
			// Unreadable data counts as absent, so the defaults stay.
			Debug.LogWarning("SerializeHelper: " + key + " unreadable: " + e.Message);
			return null;
		}
	}
}
