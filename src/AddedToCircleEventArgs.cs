/*
 * Immutable event data carrying a Ball, an int index and the Circle, set once by the constructor.
 */
using System;

public class AddedToCircleEventArgs : EventArgs
{
	public readonly Ball addedBall;
	public readonly int addedIndex;
	public readonly Circle circle;

	public AddedToCircleEventArgs(Ball addedBall, int addedIndex, Circle circle)
	{
		this.addedBall = addedBall;
		this.addedIndex = addedIndex;
		this.circle = circle;
	}
}
