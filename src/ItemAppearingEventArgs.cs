/*
 * Event data with no fields; only the event's firing carries meaning.
 */
using System;

public class ItemAppearingEventArgs : EventArgs
{
}
