using System;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.UI;
using Microsoft.MediaCenter;
using System.Windows.Forms;
using System.IO.Pipes;
using System.Threading;
using System.Reflection;
using System.Xml.Serialization;
using GuideToolAddin.Proxy;


namespace GuideToolAddin
{
    public class Application : ModelItem
    {
        public Application(HistoryOrientedPageSession session, AddInHost host)
        {
            bool createdNew;
            // Named mutex owned from creation, so only the first add-in process starts the server;
            // later launches skip to the end.
            System.Threading.Mutex instanceMutex = new Mutex(true, "{E536FECC-0E68-465b-9F09-49742FE625AA}", out createdNew);
            if (createdNew)
            {
                // Must run before the server starts; the method throws if no loaded assembly
                // defines the markup visibility type.
                Unrestrict();

                string error;
                // The wait only happens when the server started; on failure the error text is
                // dropped and the constructor returns at once.
                if (Instanciator.StartServer(out error, typeof(TvSetup), typeof(DvbLinkConfig), typeof(Extra)))
                    WaitUntilMediaCenterExits(host);
            }
            // Keeps the mutex reachable until the constructor returns, so the collector cannot
            // release ownership while the server runs.
            GC.KeepAlive(instanceMutex);
        }

        private void Unrestrict()
        {
            Type markupVisibilityType = null;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
            {
                markupVisibilityType = a.GetType("Microsoft.MediaCenter.UI.Template.MarkupVisibility");
                if (markupVisibilityType != null)
                    break;
            }

            var info = markupVisibilityType.GetMethod("AllowUnrestrictedAccess", BindingFlags.Static | BindingFlags.Public);
            info.Invoke(null, null);
        }

        private void WaitUntilMediaCenterExits(AddInHost host)
        {

            try
            {
                // Loops until a call throws; sleeping 100 ms between message pumps keeps the
                // thread responsive without spinning.
                for (; ; )
                {
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception)
            { }

        }
    }
}
