/*
 * Holds one light colour's display name and four integer values under 2200K, 2700K, 6500K and blue
 * property names, with no logic.
 */
namespace RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent
{
  public class ColorItem
  {
    public int LightColor2200Kproc { get; set; }
    public int LightColor2700Kproc { get; set; }
    public int LightColor6500Kproc { get; set; }
    public int LightColorBlueproc { get; set; }
    public string LightColorName { get; set; }
  }
}
