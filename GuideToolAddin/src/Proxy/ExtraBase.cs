using System;

namespace GuideToolAddin.Proxy
{
    /// <summary>
    /// What else the add-in does for the program on the Media Center machine.
    /// </summary>
    public abstract class ExtraBase : MarshalByRefObject
    {
        public abstract bool ShowMessageBox(string text, string caption, int timeoutInSeconds);

        public abstract string GetLastError();
    }
}
