using System;
using System.Collections.Generic;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.UI;
using GuideToolAddin.Proxy;

namespace GuideToolAddin
{
    /// <summary>
    /// Media Center entry point; each launch builds an Application, whose constructor blocks for
    /// the server's lifetime.
    /// </summary>
    public class MyAddIn : IAddInModule, IAddInEntryPoint
    {
        public void Initialize(Dictionary<String, Object> appInfo, Dictionary<String, Object> entryPointInfo)
        {
        }

        public void Uninitialize()
        {
        }

        public void Launch(AddInHost host)
        {
            // The instance is not kept; its constructor does all the work and returns only when
            // the wait loop ends.
            new Application(null, host);
        }
    }
}
