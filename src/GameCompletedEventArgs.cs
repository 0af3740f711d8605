/*
 * Event data with no fields; raising the event is the whole signal.
 */
using System;

public class GameCompletedEventArgs : EventArgs
{
}
