/*
 * Event data with no fields; the event itself carries the signal.
 */
using System;

public class DisplayReadyEventArgs : EventArgs
{
}
