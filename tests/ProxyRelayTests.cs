using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Web;
using System.Windows.Threading;
using SimpleShare.Forms;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>The proxy batches requests for a second and relays them to the main app's pipe.</summary>
    public class ProxyRelayTests
    {
        private static string RelayThroughProxy(params string[] requests)
        {
            return Relay(() =>
            {
                // The list is static, so it is reset here to keep earlier tests' requests from
                // counting.
                Invoker.Runtime_ArgumentList = new List<string>();
                Invoker invoker = new Invoker(new MainForm());
                foreach (string request in requests)
                {
                    invoker.Invoke(request);
                }
                // Pumps the dispatcher for two seconds so the one-second batch timer can fire and
                // send.
                DispatcherFrame frame = new DispatcherFrame();
                DispatcherTimer stop = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                stop.Tick += (s, e) => { stop.Stop(); frame.Continue = false; };
                stop.Start();
                Dispatcher.PushFrame(frame);
            });
        }

        private static string Relay(Action send)
        {
            string received = null;
            Thread listener = new Thread(() =>
            {
                // The pipe name has to match the one the proxy connects to.
                using (var server = new NamedPipeServerStream("SimpleShare_PipeServer", PipeDirection.In, 1, PipeTransmissionMode.Byte))
                {
                    IAsyncResult wait = server.BeginWaitForConnection(null, null);
                    // If nothing connects within four seconds, received stays null, which is what
                    // an empty batch is expected to give.
                    if (wait.AsyncWaitHandle.WaitOne(4000))
                    {
                        server.EndWaitForConnection(wait);
                        received = new StreamReader(server).ReadToEnd();
                    }
                }
            });
            listener.Start();
            // Gives the listener time to create the pipe before anything tries to connect.
            Thread.Sleep(200);

            send();
            listener.Join();
            return received;
        }

        [Fact]
        public void RequestsAreBatchedAndForwardedToTheMainApp()
        {
            // Each request is followed by "/", and the queue is emptied once sent.
            Assert.Equal("a/b/", RelayThroughProxy("a", "b").TrimEnd());
            Assert.Empty(Invoker.Runtime_ArgumentList);
        }

        [Fact]
        public void ProxyStartedWithPathsRelaysThemEncodedInOneBatch()
        {
            string first = Path.Combine(Path.GetTempPath(), "My Shots", "a+b.png");
            Process proxy = null;
            string received = Relay(() => proxy = Process.Start("mono", "\"" + typeof(MainForm).Assembly.Location + "\" \"" + first + "\" c.png"));
            // The proxy is started as its own process, so it is killed once the batch has been
            // received.
            proxy.Kill();
            // The path with a space and '+' arrives URL-encoded, while "c.png" is unchanged.
            Assert.Equal(HttpUtility.UrlEncode(first) + "/c.png/", received.TrimEnd());
        }

        [Fact]
        public void ImageRequestKeepsItsPayload()
        {
            // The payload follows an invalid path character ('\0' is one on every platform).
            Assert.Equal("Image C:\\shot.png/", RelayThroughProxy("image\0C:\\shot.png").TrimEnd());
        }

        [Fact]
        public void ImageRequestWithoutPayloadIsDropped()
        {
            Invoker.Runtime_ArgumentList = new List<string>();
            new Invoker(new MainForm()).Invoke("IMAGE");
            // A bare image request is never queued.
            Assert.Empty(Invoker.Runtime_ArgumentList);
        }

        [Fact]
        public void EmptyBatchSendsNothing()
        {
            Assert.Null(RelayThroughProxy());
        }
    }
}
