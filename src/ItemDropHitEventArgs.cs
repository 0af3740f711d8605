/*
 * Immutable event data naming the hit Ball, its index and the Circle, set once by the constructor.
 */
using System;

public class ItemDropHitEventArgs : EventArgs
{
	public readonly Ball hitBall;
	public readonly int hitBallIndex;
	public readonly Circle circle;

	public ItemDropHitEventArgs(Ball hitBall, int hitBallIndex, Circle circle)
	{
		this.hitBall = hitBall;
		this.hitBallIndex = hitBallIndex;
		this.circle = circle;
	}
}
