/// <summary>
/// Names of the pause and resume events that popups dispatch through Messenger.
/// </summary>
public class Director
{
    public const string EVENT_PAUSE = "EVENT_PAUSE";

    public const string EVENT_RESUME = "EVENT_RESUME";
}
