/// <summary>
/// Holder for the analytics plug-in. The game sends no analytics through it.
/// </summary>
public class AnalyticsSDKScript {

  public AnalyticsSDKScript() {}
}
