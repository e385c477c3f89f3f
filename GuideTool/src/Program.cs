using System;
using System.IO;
using System.Windows.Forms;
using GuideToolAddin.Proxy;

namespace GuideTool
{
  internal static class Program
  {
    /// <summary>
    /// Reads GuideTool.xml beside the exe, written with its defaults when there is none, reaches the
    /// add-in on the host that it names and runs the DVBLink window until the window is hidden.
    /// </summary>
    [STAThread]
    private static void Main()
    {
      Application.EnableVisualStyles();

      string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GuideTool.xml");
      Config config = new Config(configPath);
      if ((!File.Exists(configPath) && !config.Write()) || !config.Read())
      {
        MessageBox.Show(
          "Failed to read the settings file '" + configPath + "': " + config.GetLastError(),
          "GuideTool",
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return;
      }

      WndDvbLink wnd = new WndDvbLink(
        Instanciator.CreateInstance<TvSetupBase>(config.AddinHostName),
        Instanciator.CreateInstance<DvbLinkConfigBase>(config.AddinHostName));
      try
      {
        wnd.RefreshData();
      }
      catch (Exception e)
      {
        MessageBox.Show(
          "Failed to reach the add-in on '" + config.AddinHostName + "': " + e.Message,
          wnd.Text,
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return;
      }

      // Closing the window only hides it, so the program ends when it is hidden.
      wnd.VisibleChanged += delegate
      {
        if (!wnd.Visible)
        {
          Application.ExitThread();
        }
      };
      Application.Run(wnd);
    }
  }
}
