// Stand-in for Windows Media Center's hosting types that the add-in names; a host program, not
// rebuilt here: its dialog prints caption and text instead of showing them on the TV screen.
using System;
using System.Collections.Generic;

namespace Microsoft.MediaCenter
{
    public enum DialogButtons
    {
        Ok = 1,
    }

    public enum DialogResult
    {
        Ok = 1,
    }

    public class MediaCenterEnvironment
    {
        /// <summary>
        /// Prints the dialog and answers as if its only button were pressed.
        /// </summary>
        public DialogResult Dialog(string text, string caption, DialogButtons buttons, int timeout, bool isModal)
        {
            Console.WriteLine("Media Center dialog '" + caption + "': " + text);
            return DialogResult.Ok;
        }
    }
}

namespace Microsoft.MediaCenter.Hosting
{
    public class AddInHost
    {
        public static AddInHost Current;

        private readonly MediaCenterEnvironment m_environment = new MediaCenterEnvironment();

        public MediaCenterEnvironment MediaCenterEnvironment
        {
            get { return m_environment; }
        }
    }

    public interface IAddInModule
    {
        void Initialize(Dictionary<String, Object> appInfo, Dictionary<String, Object> entryPointInfo);
        void Uninitialize();
    }

    public interface IAddInEntryPoint
    {
        void Launch(AddInHost host);
    }

    public class HistoryOrientedPageSession
    {
    }
}

namespace Microsoft.MediaCenter.UI
{
    public class ModelItem
    {
    }
}

namespace Microsoft.MediaCenter.UI.Template
{
    public static class MarkupVisibility
    {
        /// <summary>
        /// The stand-in has no markup whose access could be restricted.
        /// </summary>
        public static void AllowUnrestrictedAccess()
        {
        }
    }
}
