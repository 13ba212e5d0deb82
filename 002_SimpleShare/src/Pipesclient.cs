/*
 * Sends the argument list to another process over the local named pipe "SimpleShare_ProxyServer"
 * as one URL-encoded line. An empty list gives an empty message, and nothing is sent. If no server
 * accepts within 2000 ms, or any write fails, the method returns silently, so callers get no
 * signal of failure.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Web;

namespace SimpleShare
{
    class Pipesclient
    {
        public static void SendMessage(List<string> Runtime_ArgumentList)
        {
            string message = CreateMessage(Runtime_ArgumentList);

            try
            {
                if (message.Length > 0)
                {
                    using (var PipesClient = new NamedPipeClientStream(".", "SimpleShare_ProxyServer", PipeDirection.Out, PipeOptions.Asynchronous))
                    {
                        try
                        {
                            // Throws TimeoutException when no server is listening within two
                            // seconds; the catch then returns without writing anything.
                            PipesClient.Connect(2000);
                        }
                        catch
                        {
                            return;
                        }

                        using (var sw = new StreamWriter(PipesClient))
                        {
                            // URL-encoding escapes line breaks, so the whole message goes out as
                            // the single line written below; disposing the writer flushes it.
                            string data = HttpUtility.UrlEncode(message);
                            sw.WriteLine(data);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        private static string CreateMessage(List<string> Runtime_ArgumentList)
        {
            string message = string.Empty;

            if (Runtime_ArgumentList.Count > 0)
            {
                //if Count == 1, Message = only one argument
                if (Runtime_ArgumentList.Count == 1)
                {
                    message = Runtime_ArgumentList[0];
                }
                else
                {
                    // Each item is followed by '/'; the receiving Invoker splits the text on
                    // '/'.
                    for (int item = 0; item < Runtime_ArgumentList.Count; item++)
                    {
                        // For example, the items a and b give "a/b/", which ends with a separator.
                        message += Runtime_ArgumentList[item] + "/";
                    }
                }
            }
            return message;
        }
    }

}
