/*
 * Checks a POP3 account by connecting over TCP, reading the greeting, sending USER and PASS, then
 * QUIT, and returns a Level value for the first step that fails. Login drives the exchange through
 * WriteLine and ReadLine, which share one NetworkStream, and each reply must start with +OK before
 * the next command is sent.
 */
namespace MailClient
{
    using System;
    using System.Net.Sockets;
    using System.Text;

    public class Pop3Client {
        private string host;
        private int port;

        public Pop3Client(string host, int port) {
            this.host = host;
            this.port = port;
        }

        /// <summary>
        /// Appends bytes one at a time as chars until a byte of 10 (line feed) or lower, or -1 at
        /// end of stream, ends the loop. The ending byte is dropped, but a carriage return before
        /// it stays in the returned text.
        /// </summary>
        private string ReadLine(NetworkStream stream) {
            int b;
            string line = "";
            for (b = stream.ReadByte(); b > 10; b = stream.ReadByte())
            {
                char ch = (char) b;
                line = line + ch;
            }
            return line;
        }

        private void WriteLine(NetworkStream stream, string text) {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            // The byte count comes from the string length, which matches because ASCII encoding
            // gives one byte per char.
            stream.Write(bytes, 0, text.Length);
            stream.Flush();
        }

        public Level Login(string user, string password)
        {
            TcpClient client = null;
            try {
                client = new TcpClient(this.host, this.port);
            }
            catch (Exception) {
                return Level.TCPConnectioonClosed;
            }
            NetworkStream stream = client.GetStream();
            string response = this.ReadLine(stream);
            // The index must be exactly 0, so "-ERR" (giving -1) and a "+OK" found later in the
            // line (a positive index) both stop the login.
            if (response.IndexOf("+OK") != 0) {
                stream.Close();
                return Level.ServerStatusNotOK;
            }
            string command = "USER " + user + "\n";
            this.WriteLine(stream, command);
            response = this.ReadLine(stream);
            if (response.IndexOf("+OK") != 0) {
                stream.Close();
                return Level.UserNameNotOK;
            }
            command = "PASS " + password + "\n";
            this.WriteLine(stream, command);
            response = this.ReadLine(stream);
            if (response.IndexOf("+OK") != 0)
            {
                stream.Close();
                return Level.UserNameNotOK;
            }
            // QUIT's reply is read but not checked, so Success is returned whatever it says.
            command = "QUIT\n";
            this.WriteLine(stream, command);
            response = this.ReadLine(stream);
            client.Close();
            return Level.Success;
        }
    }
}
