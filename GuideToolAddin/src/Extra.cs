using System;
using System.Threading;
using Microsoft.MediaCenter.Hosting;
using DialogResult = Microsoft.MediaCenter.DialogResult;
using System.Windows.Forms;
using Microsoft.MediaCenter;
using GuideToolAddin.Proxy;

namespace GuideToolAddin
{
    public class Extra : ExtraBase
    {
        private string m_lastError=null;


        public Extra()
        {
            
        }
 

        /// <summary>
        /// Returns true as soon as the thread starts, not when the dialog closes; a failure inside
        /// the thread is not reported.
        /// </summary>
        public override bool ShowMessageBox(string text, string caption, int timeoutInSeconds)
        {
            try
            {
                // The dialog is shown on its own thread so this call does not wait for the user or
                // the timeout.
                Thread t = new Thread(
                       new ThreadStart(() =>
                       {
                           AddInHost.Current.MediaCenterEnvironment.Dialog(
                           text,
                           caption, DialogButtons.Ok, timeoutInSeconds, true);
                       }));
                t.Start();
                return true;
            }
            catch (Exception ex)
            {
                // Only a failure to create or start the thread lands here, and it stays until the
                // next such failure.
                m_lastError = ex.ToString();
                return false;
            }

        }



        public override string GetLastError()
        {
            return m_lastError;
            
        }

    }
}
