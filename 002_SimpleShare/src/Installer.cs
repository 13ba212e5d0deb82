/*
 * Hooks the application into the installer lifecycle. Before install it calls the helper
 * ExitApplication and ignores any failure. After install it adds context menu entries for all
 * files ("*") and for folders, pointing at the built executable path with the selected item as
 * argument. Uninstall first runs the base sequence. That sequence calls OnBeforeUninstall, which
 * calls Startup(false) and starts a background deletion of the SimpleShare folder under
 * ApplicationData. It then calls OnAfterUninstall, which calls ExitApplication and removes both
 * menu entries. Only after that is the assembly's COM registration removed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace SimpleShare
{
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Holds the directory deletion delegate that OnBeforeUninstall starts on its own thread.
        /// </summary>
        private static ThreadStart c;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        public override void Uninstall(IDictionary savedState)
        {
            // Runs first, so both uninstall hooks have finished before the registration is
            // removed.
            base.Uninstall(savedState);
            RegistrationServices registrationServices = new RegistrationServices();
            registrationServices.UnregisterAssembly(GetType().Assembly);
        }

        public override void Install(IDictionary savedState)
        {
            base.Install(savedState);
        }

        protected override void OnBeforeInstall(IDictionary savedState)
        {
            try
            {
                SimpleShareWPF.Helpers.Utilityhelper.ExitApplication();
            }
            catch (Exception)
            {
            }
        }

        public override void Commit(IDictionary savedState)
        {
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {
            try
            {
                // Sets the process working directory to the folder that holds this assembly before
                // the helpers build and register the path.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                string PathValue = SimpleShareWPF.Constant.Constant.DesktopShortcut_ExecutablePAth;
                PathValue = SimpleShareWPF.Helpers.Utilityhelper.Create_Path(PathValue);
                // "*" adds the entry for every file type and "Folder" for directories; "%1" passes
                // the selected path, spaces included, to the executable.
                SimpleShareWPF.Helpers.Utilityhelper.AddContextMenuItem(@"*", "Open to SimpleShare", "Open with SimpleShare", $"{PathValue} \"%1\"");
                SimpleShareWPF.Helpers.Utilityhelper.AddContextMenuItem(@"Folder", "Open to SimpleShare", "Open with SimpleShare", $"{PathValue} \"%1\"");
            }
            catch (Exception ee)
            {
                // Failures are only shown to the user; OnAfterInstall still returns normally, so
                // the install itself is not failed or rolled back.
                MessageBox.Show(ee.Message);
            }
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        protected override void OnAfterUninstall(IDictionary savedState)
        {
            string PathValue = SimpleShareWPF.Constant.Constant.DesktopShortcut_ExecutablePAth;
            PathValue = SimpleShareWPF.Helpers.Utilityhelper.Create_Path(PathValue);
            // Nothing here catches exceptions, so a failing helper call propagates out of the
            // uninstall.
            SimpleShareWPF.Helpers.Utilityhelper.ExitApplication();
            SimpleShareWPF.Helpers.Utilityhelper.DeleteContextMenuItem(@"*", "Open to SimpleShare", "Open with SimpleShare", $"{PathValue} \"%1\"");
            SimpleShareWPF.Helpers.Utilityhelper.DeleteContextMenuItem(@"Folder", "Open to SimpleShare", "Open with SimpleShare", $"{PathValue} \"%1\"");
        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            SimpleShareWPF.Helpers.Utilityhelper.Startup(false);
            c = delegate
            {
                SimpleShareWPF.Helpers.Utilityhelper.DeleteDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SimpleShare"));
            };
            // The thread is started but not joined, so uninstall continues while the folder is
            // still being deleted.
            var thread = new Thread(c);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}
