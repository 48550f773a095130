using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TalviMex.Desktop
{
    /// <summary>
    /// The client of a teamwork server. OpenConnection sends one line "login|password|sessionId"
    /// ("new" as the ID creates a session); every answer line "type|value" ("sessionid|ID",
    /// "userlist|login,login", "error|text") raises onConnectionStatusChanged on a background
    /// thread, which the dialog marshals to its own thread.
    /// </summary>
    public class Teamwork
    {
        public int Port = 8766;
        public event OnConnectionStatusChanged onConnectionStatusChanged;

        private TcpClient client;

        public void OpenConnection(string host, string login, string password, string sessionId)
        {
            Close();
            try
            {
                client = new TcpClient(host, Port);
            }
            catch (SocketException e)
            {
                // No server there: reported on the caller's thread like an answer of the server.
                Raise("error", e.Message);
                return;
            }
            byte[] request = Encoding.UTF8.GetBytes(login + "|" + password + "|" + sessionId + "\n");
            client.GetStream().Write(request, 0, request.Length);
            new Thread(Read) { IsBackground = true }.Start(new StreamReader(client.GetStream(), Encoding.UTF8));
        }

        public void Close()
        {
            if (client != null)
                client.Close();
            client = null;
        }

        private void Read(object reader)
        {
            try
            {
                string line;
                while ((line = ((StreamReader)reader).ReadLine()) != null)
                {
                    int bar = line.IndexOf('|');
                    Raise(line.Substring(0, bar), line.Substring(bar + 1));
                }
            }
            catch (Exception)
            {
                // The connection was closed.
            }
        }

        private void Raise(string type, string value)
        {
            OnConnectionStatusChanged handler = onConnectionStatusChanged;
            if (handler != null)
                handler(type, value);
        }
    }
}
