// Stand-in for the teamwork server behind the Teamwork client of CreateTeamworkSessionDialog:
// a TCP server on this machine. A client sends one line "login|password|sessionid"; the ID
// "new" creates a session and is answered "sessionid|ID", an existing ID with the session's
// password joins it and is answered "userlist|login,login,...", anything else "error|text".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class TeamworkServer
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, List<string>> users = new Dictionary<string, List<string>>();
        public int Requests;

        public TeamworkServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        // The port listened at; port 0 in the constructor picks a free one.
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(Talk) { IsBackground = true }.Start(client);
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Talk(object state)
        {
            using (TcpClient client = (TcpClient)state)
            {
                try
                {
                    StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                    string line = reader.ReadLine();
                    if (line == null)
                        return;
                    byte[] answer = Encoding.UTF8.GetBytes(Answer(line.Split('|')) + "\n");
                    client.GetStream().Write(answer, 0, answer.Length);
                    // The connection stays open for the session until the client closes it.
                    while (reader.ReadLine() != null)
                    {
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        private string Answer(string[] fields)
        {
            lock (users)
            {
                Requests++;
                if (fields.Length != 3)
                    return "error|Expected login|password|session ID.";
                string login = fields[0], password = fields[1], id = fields[2];
                if (id == "new")
                {
                    id = (users.Count + 1).ToString();
                    passwords[id] = password;
                    users[id] = new List<string> { login };
                    return "sessionid|" + id;
                }
                if (!users.ContainsKey(id))
                    return "error|There is no session " + id + ".";
                if (passwords[id] != password)
                    return "error|Wrong password for session " + id + ".";
                users[id].Add(login);
                return "userlist|" + string.Join(",", users[id]);
            }
        }
    }
}
