/*
 * Event data with one flag, IsItem, set only by the constructor.
 */
using System;

public class DropHitEventArgs : EventArgs
{
	public bool IsItem { get; private set; }

	public DropHitEventArgs(bool isItem)
	{
		IsItem = isItem;
	}
}
