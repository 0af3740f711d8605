/*
 * GetScore and ChainCount are int properties set only by the constructor.
 */
using System;

public class RemovedFromCircleEventArgs : EventArgs
{
	public int GetScore { get; private set; }
	public int ChainCount { get; private set; }

	public RemovedFromCircleEventArgs(int getScore, int chainCount)
	{
		GetScore = getScore;
		ChainCount = chainCount;
	}
}
