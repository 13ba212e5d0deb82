/*
 * Sends a batch of argument strings to the SimpleShare_PipeServer pipe on the local machine as one
 * newline-terminated UTF-8 line. CreateMessage joins the strings without adding a separator of its
 * own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Windows.Forms;

namespace SimpleShareProxy
{
    public class Pipesclient
    {
        public static void SendMessage(List<string> Runtime_ArgumentList)
        {
            String Message = CreateMessage(Runtime_ArgumentList);
            try
            {
                // An empty batch sends nothing. If no server accepts within 2000 ms the batch is
                // dropped, and other errors are swallowed as well.
                if (Message.Length > 0)
                {
                    using (var pipe = new NamedPipeClientStream(".", "SimpleShare_PipeServer",
                        PipeDirection.Out, PipeOptions.Asynchronous))
                    {
                        try
                        {
                            pipe.Connect(2000);
                        }
                        catch
                        {
                            return;
                        }

                        // The line goes in one write, so it is one message for the reader, whatever
                        // its length.
                        byte[] line = new UTF8Encoding(false).GetBytes(Message + Environment.NewLine);
                        pipe.Write(line, 0, line.Length);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The list's own "/" items act as separators: ["a", "/", "b", "/"] gives "a/b/". The
        /// one-item branch yields the same result as the loop would.
        /// </summary>
        public static string CreateMessage(List<string> Runtime_ArgumentList)
        {
            String Message = String.Empty;
            if (Runtime_ArgumentList.Count > 0)
            {
                if (Runtime_ArgumentList.Count == 1)
                {
                    Message = Runtime_ArgumentList[0];
                }
                else
                {
                    for (int i = 0; i < Runtime_ArgumentList.Count; i++)
                    {
                        Message = Message + Runtime_ArgumentList[i];
                    }
                }
            }
            return Message;
        }
    }
}
