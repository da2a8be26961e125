// Stand-in for the Vungle SDK's onAdFinishedEvent: its argument type AdFinishedEventArgs lives in the game (002_part/src), which this assembly cannot name, so handlers are kept as plain delegates.
using System;
using System.Collections.Generic;

public class AdFinishedEvent
{
    readonly List<Delegate> _handlers = new List<Delegate>();

    public static AdFinishedEvent operator +(AdFinishedEvent finishedEvent, Delegate handler)
    {
        if (finishedEvent == null)
        {
            finishedEvent = new AdFinishedEvent();
        }
        finishedEvent._handlers.Add(handler);
        return finishedEvent;
    }
}
