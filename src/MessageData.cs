/*
 * Holds one language's message strings by id, with suffixes ordered like LANGUAGE; GetString
 * returns an empty string when the list is null or the id is past its end.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageData : DataClassBase
{
	public LANGUAGE language;

	public static string[] language_suffix = new string[]
 {
		"ja",
		"en",
		"kr",
		"ch",
	};
	
	public List<string> data = new List<string>();

	public enum LANGUAGE
	{
		JAPAN,
		ENGLISH,
		KOREAN,
		CHINESE,

		MAX_NUM,
	};

	public static string GetCurrentSuffix (LANGUAGE lang = LANGUAGE.JAPAN)
	{ 
		return language_suffix[(int)lang]; 
	}
	
	
	public string GetString(int id)
	{
		if (data == null)
			return string.Empty;
			
		if (id >= data.Count)
			return string.Empty;

		return data[id];
	}
};
