/*
 * Event data carrying CurrentCircleStep, readable publicly and set only by the constructor.
 */
using System;

public class RemovedAllFromCircleEventArgs : EventArgs
{
	public int CurrentCircleStep { get; private set; }

	public RemovedAllFromCircleEventArgs(int currentCircleStep)
	{
		CurrentCircleStep = currentCircleStep;
	}
}
