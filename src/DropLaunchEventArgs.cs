/*
 * Event data with one flag, IsItem, fixed when it is constructed.
 */
using System;

public class DropLaunchEventArgs : EventArgs
{
	public bool IsItem { get; private set; }

	public DropLaunchEventArgs(bool isItem)
	{
		IsItem = isItem;
	}
}
