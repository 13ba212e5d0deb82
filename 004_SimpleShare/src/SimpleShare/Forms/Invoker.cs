/*
 * Collects argument strings that arrive through Invoke into a shared static list, each followed by
 * "/", and forwards them in batches. The first argument of a batch starts a one-second
 * DispatcherTimer on the owner form's thread. When the timer ticks, the list is swapped for a new
 * one under argumentLock, and the old list goes to Pipesclient.SendMessage. Arguments that arrive
 * during that second join the same batch.
 */
using System;
using System.Collections.Generic;
using SimpleShareProxy;
using System.Windows.Threading;
using System.Windows.Forms;
using System.IO;
namespace SimpleShare.Forms
{
    public class Invoker
    {
        delegate void UpdateUIDelegate();
        public Action<string> sDel;
        private MainForm owner;
        public static List<string> Runtime_ArgumentList = new List<string>();
        private static readonly object argumentLock = new object();
        DispatcherTimer mobjTimerClose;

        public Invoker(MainForm wOwner)
        {
            owner = wOwner;
        }

        public void Invoke(string sArg)
        {           
            try
            {
                // Empty input is ignored. Text after the first invalid path character, such as the
                // newline a sender appends, is dropped. An IMAGE head (any case) keeps the second
                // part instead: "IMAGE|x.png\r\n" becomes "Image x.png". With no second part the
                // index throws, and the catch drops the argument.
                if (sArg.Length > 0)
                {
                    string[] argtwo= sArg.Split(Path.InvalidPathChars);
                    sArg = argtwo[0];
                    if (sArg.ToUpper().Equals("IMAGE"))
                    {
                        sArg = "Image " + argtwo[1];
                    }
                    bool startTimer;
                    lock (argumentLock)
                    {
                        Runtime_ArgumentList.Add(sArg);
                        Runtime_ArgumentList.Add("/");
                        // Count is 2 only right after the first argument and its "/" land in an
                        // empty list, so one timer starts per batch.
                        startTimer = Runtime_ArgumentList.Count == 2;
                    }
                    if (startTimer)
                    {
                        // Runs on the form's thread, so the DispatcherTimer belongs to that
                        // thread's dispatcher, which raises Tick.
                        this.owner.Invoke(new MethodInvoker(delegate
                        {
                            StartCloseTimerJob();
                        }));
                    }
                }
            }
            catch{}      
        }

        public void BeginInvoke(string sArg)
        {

        }

        public void StartCloseTimerJob()
        {     
            mobjTimerClose = new DispatcherTimer();
            mobjTimerClose.Tick += new EventHandler(mobjTimerClose_Tick);
            mobjTimerClose.Interval = TimeSpan.FromSeconds(1);
            mobjTimerClose.Start();
        }

        private void mobjTimerClose_Tick(object sender, EventArgs e)
        {
            // Stopping at once makes each timer tick only once. Swapping the list rather than
            // clearing it lets Invoke keep adding to a fresh list while the batch is sent.
            mobjTimerClose.Stop();
            List<string> batch;
            lock (argumentLock)
            {
                batch = Runtime_ArgumentList;
                Runtime_ArgumentList = new List<string>();
            }
            Pipesclient.SendMessage(batch);
        }
    }
}
