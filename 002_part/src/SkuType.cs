namespace Advertisements {

  /// <summary>
  /// Store product kind passed with a purchase.
  /// </summary>
  public enum SkuType {
    Inapp,
  }
}
