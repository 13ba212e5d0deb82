/*
 * Turns one argument string into path entries on the shared Runtime_ArgumentList and runs an
 * MS_Uploader check on them on the MainForm thread. If any step throws, the list gathered so far
 * goes out through Pipesclient.SendMessage and is then replaced by an empty one.
 */
using SimpleShare.Forms;
using System;
using System.Windows.Forms;

namespace SimpleShare.Forms
{
    public class Invoker
    {
        public Action<string> sDel;

        private MainForm owner;

        private System.Windows.Threading.DispatcherTimer mobjTimerClose;

        public Invoker(MainForm wOwner)
        {
            owner = wOwner;
        }

        public void Invoke(string sArg)
        {
            try
            {
                if (sArg.Length > 0)
                {
                    sArg = System.Web.HttpUtility.UrlDecode(sArg);
                    string[] dirInvalidPathChars = sArg.Split(System.IO.Path.InvalidPathChars);
                    // Keeps only the text before the first invalid path character; if there is
                    // none, the whole string stays.
                    sArg = dirInvalidPathChars[0];
                    dirInvalidPathChars = sArg.Split('/');
                    // Stops one short of the end, so the piece after the last '/' is dropped:
                    // "a/b/" splits into a, b and an empty piece, and only a and b are added.
                    for (int i = 0; i < dirInvalidPathChars.Length - 1; i++)
                    {
                        SimpleShareWPF.Constant.Constant.Runtime_ArgumentList.Add(dirInvalidPathChars[i]);
                    }
                    // Control.Invoke waits for Uploader to finish and rethrows its exceptions on
                    // this thread, so those also lead to the pipe path in the catch.
                    owner.Invoke(new MethodInvoker(() => Uploader(SimpleShareWPF.Constant.Constant.Runtime_ArgumentList)));
                }
            }
            catch (Exception)
            {
                Pipesclient.SendMessage(SimpleShareWPF.Constant.Constant.Runtime_ArgumentList);
                SimpleShareWPF.Constant.Constant.Runtime_ArgumentList = new System.Collections.Generic.List<string>();
            }
        }

        public void BeginInvoke(string sArg)
        {
        }

        private delegate void UpdateUIDelegate();

        private object Uploader(System.Collections.Generic.List<string> list)
        {
            SimpleShareWPF.WPFForm.MS_Uploader MS_Uploader = new SimpleShareWPF.WPFForm.MS_Uploader();
            MS_Uploader.Checkfile(list);
            return true;
        }
    }
}
