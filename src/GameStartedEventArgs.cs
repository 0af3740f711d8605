/*
 * Event data with no fields; raising the event is the whole message.
 */
using System;

public class GameStartedEventArgs : EventArgs
{
}
