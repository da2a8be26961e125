/// <summary>
/// Ad placement ids, passed to AdsManagerScript.ShowAd(int).
/// </summary>
public static class AdPos {
  public const int game_vibe_details = 2722;
}
