using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using SimpleShareWPF.WPFForm.History;

namespace SimpleShare.Forms
{
    /// <summary>
    /// The main app's hidden form: it owns the Invoker that hands the paths arriving on the pipe
    /// Constant.PIPESERVER (relayed by SimpleShareProxy) to the uploader, runs that pipe's server
    /// and creates the hub, which holds the tray icon.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm(List<string> paths)
        {
            ShowInTaskbar = false;
            // The Invoker marshals onto this form's thread, so the handle must exist.
            CreateHandle();
            Pipeserver.owner = this;
            Pipeserver.pipeName = SimpleShareWPF.Constant.Constant.PIPESERVER;
            Pipeserver.ownerInvoker = new Invoker(this);
            Thread thread = new Thread(Pipeserver.createPipeServer);
            thread.IsBackground = true;
            thread.Start();

            // Created after this form, so that the hub finds the UI thread's synchronization context.
            MS_CaptureHistory captureHistory = MS_CaptureHistory.Instance;
            // This launch's own paths take the way of the relayed ones: '/' after each, URL-encoded.
            if (paths.Count > 0)
            {
                Pipeserver.ownerInvoker.Invoke(HttpUtility.UrlEncode(string.Join("/", paths) + "/"));
            }
        }
    }
}
