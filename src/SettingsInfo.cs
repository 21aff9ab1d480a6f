/// <summary>
/// A flag and three links; Load sets only the links, so showSettings stays false.
/// </summary>
[System.Serializable]
public class SettingsInfo {
  public bool showSettings;
  public string commentLink;
  public string moreProductsLink;
  public string officialWebsite;
}
