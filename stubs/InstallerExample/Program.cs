// Example host that plays Windows Installer's part for 001's custom actions: it runs them in
// install order with a session that prints their log lines.
using System;
using InsatllCustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace InstallerExample
{
    public static class Program
    {
        public static void Main()
        {
            Session session = new Session(line => Console.WriteLine("MSI: " + line));
            Console.WriteLine("BeforeCustomAction: " + CustomActions.BeforeCustomAction(session));
            Console.WriteLine("AfterinstallCustomAction: " + CustomActions.AfterinstallCustomAction(session));
            Console.WriteLine("BeforeUninstallCustomAction: " + CustomActions.BeforeUninstallCustomAction(session));
        }
    }
}
