/*
 * Event data carrying only the Circle, fixed by the constructor.
 */
using System;

public class NextShooterBallSetEventArgs : EventArgs
{
	public readonly Circle circle;

	public NextShooterBallSetEventArgs(Circle circle)
	{
		this.circle = circle;
	}
}
