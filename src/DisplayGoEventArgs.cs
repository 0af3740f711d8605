/*
 * Event data with no fields; only the event's firing matters.
 */
using System;

public class DisplayGoEventArgs : EventArgs
{
}
