extern alias MainApp;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Web;
using Xunit;
using Pipesclient = MainApp::SimpleShare.Pipesclient;

namespace SimpleShare.Tests
{
    /// <summary>A second launch of the main app hands its path to the proxy's pipe.</summary>
    public class MainAppTests
    {
        private static string SendToProxy(List<string> arguments)
        {
            string received = null;
            Thread listener = new Thread(() =>
            {
                using (var server = new NamedPipeServerStream("SimpleShare_ProxyServer", PipeDirection.In, 1, PipeTransmissionMode.Byte))
                {
                    IAsyncResult wait = server.BeginWaitForConnection(null, null);
                    if (wait.AsyncWaitHandle.WaitOne(3000))
                    {
                        server.EndWaitForConnection(wait);
                        received = new StreamReader(server).ReadToEnd();
                    }
                }
            });
            listener.Start();
            Thread.Sleep(200);
            Pipesclient.SendMessage(arguments);
            listener.Join();
            return received;
        }

        [Fact]
        public void PathArrivesUrlEncodedOnOneLine()
        {
            // '+', spaces and a line break would not survive the receiving UrlDecode and ReadLine
            // unencoded.
            string path = "C:\\My Shots\\a+b\nc.png";
            string received = SendToProxy(new List<string> { path });
            Assert.Equal(HttpUtility.UrlEncode(path), received.TrimEnd('\r', '\n'));
            Assert.DoesNotContain("\n", received.TrimEnd('\r', '\n'));
            Assert.Equal(path, HttpUtility.UrlDecode(received.TrimEnd('\r', '\n')));

            // Several paths stay apart: the main app's Invoker splits the text on '/'.
            received = SendToProxy(new List<string> { "C:\\a.png", "C:\\b.png" });
            Assert.Equal(new[] { "C:\\a.png", "C:\\b.png", "" }, HttpUtility.UrlDecode(received.TrimEnd('\r', '\n')).Split('/'));
        }

        [Fact]
        public void AboutAndTourOpen()
        {
            // Both WinForms forms read their images from the resources named after them.
            using (var about = new SimpleShareWPF.AboutForm())
            using (var tour = new SimpleShareWPF.WPFForms.Tour())
            {
                about.Show();
                tour.Show();
                Assert.True(about.Visible && tour.Visible);
            }
        }

        [Fact]
        public void NoArgumentsConnectNowhere()
        {
            Assert.Null(SendToProxy(new List<string>()));
        }
    }
}
