/*
 * Plain event data carrying how a finished ad ended to subscribers.
 */
using UnityEngine;

public class AdFinishedEventArgs : System.EventArgs
{
    public bool WasCallToActionClicked { get; set; }
    public bool IsCompletedView { get; set; }
    public double TimeWatched { get; set; }
}
