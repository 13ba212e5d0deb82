/*
 * Runs a blocking receive loop for a single-instance, inbound, message-mode named pipe called
 * pipeName, so pipeName and ownerInvoker must be set before createPipeServer is called. Each
 * client is served until it closes, and every complete message is decoded with Encoding.Default
 * and handed to ownerInvoker.Invoke. The pipe then disconnects and waits for the next client. Any
 * exception ends the loop silently.
 */
using System;
using System.IO.Pipes;
using System.Text;

namespace SimpleShare.Forms
{
    public class Pipeserver
    {
        public static MainForm owner;
        public static Invoker ownerInvoker;

        public static string pipeName;
        static NamedPipeServerStream pipeServer;
        static readonly int BufferSize = 256;
        static void SetTextbox(string text) { }
        public static void createPipeServer()
        {
            Decoder decoder = Encoding.Default.GetDecoder();
            Byte[] bytes = new Byte[BufferSize];
            char[] chars = new char[BufferSize];
            int numBytes = 0;
            StringBuilder msg = new StringBuilder();
            ownerInvoker.sDel = SetTextbox;
            try
            {
                pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.In, 1,
                                            PipeTransmissionMode.Message,
                                            PipeOptions.Asynchronous);
                while (true)
                {
                    pipeServer.WaitForConnection();                   
                    do
                    {
                        msg.Length = 0;
                        // A message longer than BufferSize bytes arrives in several reads. Because
                        // flush is false, the decoder holds a split multibyte sequence between
                        // reads, and it is reset once the message is complete.
                        do
                        {
                            numBytes = pipeServer.Read(bytes, 0, BufferSize);
                            if (numBytes > 0)
                            {
                                int nCount = decoder.GetCharCount(bytes, 0, numBytes);
                                decoder.GetChars(bytes, 0, numBytes, chars, 0, false);
                                msg.Append(chars, 0, nCount);                                
                            }
                        } while (numBytes > 0 && !pipeServer.IsMessageComplete);
                        decoder.Reset();
                        if (numBytes > 0)
                        {
                            ownerInvoker.Invoke(msg.ToString());
                        }
                    } while (numBytes != 0);
                    pipeServer.Disconnect();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
