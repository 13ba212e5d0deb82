// Stand-in for Windows Installer's Microsoft.Deployment.WindowsInstaller (not on this machine):
// only what 001's CustomActions uses. Windows Installer hands a Session to each [CustomAction]
// method; here the session passes its log lines to whoever plays the installer's part.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        SkipRemainingActions,
        UserExit,
        Failure
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    public class Session
    {
        private readonly Action<string> logger;

        public Session(Action<string> logger)
        {
            this.logger = logger;
        }

        public void Log(string msg)
        {
            logger(msg);
        }
    }
}
