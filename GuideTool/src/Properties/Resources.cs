using System.Drawing;

namespace GuideTool.Properties
{
  /// <summary>
  /// The program's images, embedded from the Resources folder; both are blank placeholders.
  /// </summary>
  internal static class Resources
  {
    internal static Icon IconMediaCenter
    {
      get
      {
        return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("GuideTool.Resources.IconMediaCenter.ico"));
      }
    }

    internal static Bitmap Refresh
    {
      get
      {
        return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("GuideTool.Resources.Refresh.png"));
      }
    }
  }
}
