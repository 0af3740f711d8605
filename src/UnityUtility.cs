using UnityEngine;

namespace Telsatix.GameLibrary
{
	public static class UnityUtility
	{
		/// <summary>
		/// Instantiates the prefab at resourcePath as a new root object and returns its T.
		/// </summary>
		public static T InstantiateAsset<T>(string resourcePath, bool dontDestroyOnLoad) where T : Component
		{
			GameObject asset = (GameObject)Resources.Load(resourcePath);
			GameObject obj = (GameObject)Object.Instantiate(asset);
			if (dontDestroyOnLoad)
			{
				Object.DontDestroyOnLoad(obj);
			}
			return obj.GetComponent<T>();
		}
	}
}
