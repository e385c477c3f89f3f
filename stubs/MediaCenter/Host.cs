// Stand-in for Windows Media Center's part in running an add-in: loads the add-in assembly named on
// the command line, creates GuideToolAddin.MyAddIn, calls Initialize and Launch, then Uninitialize.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.MediaCenter.Hosting
{
    public static class Host
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Microsoft.MediaCenter.exe PATH/GuideToolAddin.dll");
                return 2;
            }

            Assembly addIn = Assembly.LoadFrom(args[0]);
            IAddInModule module = (IAddInModule) addIn.CreateInstance("GuideToolAddin.MyAddIn");
            module.Initialize(new Dictionary<String, Object>(), new Dictionary<String, Object>());
            AddInHost.Current = new AddInHost();
            Console.WriteLine("Media Center stand-in: launching " + addIn.GetName().Name);
            ((IAddInEntryPoint) module).Launch(AddInHost.Current);
            module.Uninitialize();
            Console.WriteLine("Media Center stand-in: the add-in has returned");
            return 0;
        }
    }
}
