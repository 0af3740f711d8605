/*
 * Stores a count and shows a size as text, tinting the body sprite by that size.
 */
using UnityEngine;

public class PlayerBlockBomb : MonoBehaviour {
	public exSpriteFont debugCountSprite;
	public GameObject body;
	public exSprite bodySprite;
	[SerializeField]
	UnityEngine.Color[] colorLevels;
	public int count;
	// Use this for initialization

	public void Init( int count )
	{
		this.count = count;
	}

	public void UpdateView( int size)
	{
		debugCountSprite.text = size.ToString();
		debugCountSprite.Commit();
		// Sizes past the array end use its last colour.
		bodySprite.color = colorLevels[Mathf.Clamp(size , 0 , colorLevels.Length - 1)];
	}
}
