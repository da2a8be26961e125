/// <summary>
/// Messages the more-games plug-in sends to its button by object name.
/// </summary>
public interface IMoreGameInterface {
  void OnMoreGameDownloadImagesFinished(string message);
  void OnMoreGameDidAppear(string message);
  void OnMoreGameDidDisappear(string message);
}
