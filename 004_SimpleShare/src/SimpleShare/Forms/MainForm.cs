using System;
using System.Threading;
using System.Windows.Forms;
using SimpleShareProxy;

namespace SimpleShare.Forms
{
    /// <summary>
    /// SimpleShareProxy's hidden form: it owns the Invoker that batches the requests arriving on
    /// the pipe "SimpleShare_ProxyServer" and forwards them to the main app.
    /// </summary>
    public class MainForm : Form
    {
        private static Mutex _m;

        [STAThread]
        public static void Main(string[] args)
        {
            bool createdNew;
            // Only one proxy runs at a time.
            _m = new Mutex(true, "SimpleShareProxy", out createdNew);
            if (!createdNew)
            {
                return;
            }
            MainForm form = new MainForm();
            form.StartPipeServer(args);
            // The Invoker's DispatcherTimer needs a Dispatcher loop; it pumps the form's messages too.
            System.Windows.Threading.Dispatcher.Run();
        }

        public MainForm()
        {
            ShowInTaskbar = false;
            // The Invoker marshals its timer onto this form's thread, so the handle must exist.
            CreateHandle();
        }

        public void StartPipeServer(string[] args)
        {
            Pipeserver.owner = this;
            Pipeserver.pipeName = "SimpleShare_ProxyServer";
            Pipeserver.ownerInvoker = new Invoker(this);
            foreach (string arg in args)
            {
                // Encoded as the main app's Pipesclient encodes what reaches the pipe: the main app
                // URL-decodes every batch.
                Pipeserver.ownerInvoker.Invoke(System.Web.HttpUtility.UrlEncode(arg));
            }
            Thread thread = new Thread(Pipeserver.createPipeServer);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
