/*
 * Lists the item kinds and maps them to textures: RemoveAllOfColor and Bomb load a texture from
 * Resources on each call, every other kind gets null. MoneyCostOfItems logs a warning and returns
 * 0 for any list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Item {
	
	public enum Type {
		RemoveAllOfColor,
		Bomb,
		IncreaseTime,
		IncreaseScore,
		WildBall
	}

	const string eraseNextIdTexturePath = "Circle3Match/EraseNextId";
	const string eraseNearBallsTexturePath = "Circle3Match/EraseNearBalls";

	public static Texture2D GetTexture( Type itemType ) {
		switch(itemType){
		case Type.RemoveAllOfColor:
			return Resources.Load(eraseNextIdTexturePath) as Texture2D;
		case Type.Bomb:
			return Resources.Load(eraseNearBallsTexturePath) as Texture2D;
		default:
			return null;
		}
	}

	public static int MoneyCostOfItems(List<Type> items){
		Debug.LogWarning("Calculation of bonus item cost is unimplemented!");
		return 0;
	} 
}
