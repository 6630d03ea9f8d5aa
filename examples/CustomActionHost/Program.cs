// Example host for the setup custom action. It does the installer's part that Mono's installutil
// leaves out: creates class1, sets Context from its arguments, and calls Install then Commit,
// or Uninstall when given /u.
// Usage: CustomActionHost.exe [/u] [/LogFile=path]
using System;
using System.Collections;
using System.Configuration.Install;
using WinAppSetupCustomAction;

namespace CustomActionHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            class1 action = new class1();
            action.Context = new InstallContext(null, args);
            IDictionary state = new Hashtable();
            if (Array.IndexOf(args, "/u") >= 0)
            {
                action.Uninstall(state);
            }
            else
            {
                action.Install(state);
                action.Commit(state);
            }
        }
    }
}
