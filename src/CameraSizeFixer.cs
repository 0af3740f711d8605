/*
 * Adjusts the orthographic size so the visible width matches the base layout at any screen aspect
 * ratio.
 */
using UnityEngine;

/// <summary>
/// 画面サイズを固定するクラス
/// </summary>
public class CameraSizeFixer : MonoBehaviour
{
	[SerializeField]
	private double baseScreenWidth;
	[SerializeField]
	private double baseScreenHeight;
	[SerializeField]
	private double baseCameraSize;
	private void Awake()
	{
		double baseHalfWidth = baseCameraSize*(baseScreenWidth/baseScreenHeight);
		// For example, base 640×960 at size 480 gives 320. A 1080×1920 screen (aspect 0.5625) then
		// gets 568.9.
		double newSize = baseHalfWidth/((double)Screen.width / (double)Screen.height);
		camera.orthographicSize = (float)newSize;
	}
}
