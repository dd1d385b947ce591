// Stand-in for a NetworkTables library: one running table instance, the entries, listeners and
// sockets of one Initialize. The server listens on TCP port 1735; a client connects to it and
// keeps retrying until it is connected or stopped. Each side sends one line per entry:
//     P <tab> table <tab> S|D <tab> key <tab> value
// with backslash escapes for tab, CR, LF and backslash. A connecting client gets every entry the
// server holds, and the server passes each change on to every other client.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NetworkTables.Tables;

namespace NetworkTables.Native
{
    internal class NtInstance
    {
        public const int Port = 1735;

        private class Listener
        {
            public ITable Source;
            public string Table;
            public ITableListener Target;
            public NotifyFlags Flags;
        }

        private class Connection
        {
            public TcpClient Client;
            public StreamWriter Writer;
        }

        private readonly bool _client;
        private readonly string _address;
        private readonly object _lock = new object();
        private readonly Dictionary<string, Dictionary<string, object>> _tables = new Dictionary<string, Dictionary<string, object>>();
        private readonly List<Listener> _listeners = new List<Listener>();
        private readonly List<Connection> _connections = new List<Connection>();
        private TcpListener _server = null;
        private TcpClient _connecting = null;
        private volatile bool _stopped = false;

        public NtInstance(bool client, string address)
        {
            _client = client;
            _address = address;
        }

        public void Start()
        {
            if (_client)
            {
                StartThread(ClientLoop);
                return;
            }
            _server = new TcpListener(IPAddress.Any, Port);
            _server.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _server.Start();
            StartThread(AcceptLoop);
        }

        public void Stop()
        {
            _stopped = true;
            lock (_lock)
            {
                try
                {
                    if (_server != null) _server.Stop();
                    if (_connecting != null) _connecting.Close();
                }
                catch { }
                foreach (Connection c in _connections)
                {
                    c.Client.Close();
                }
                _connections.Clear();
                _tables.Clear();
                _listeners.Clear();
            }
        }

        public object Get(string table, string key)
        {
            lock (_lock)
            {
                Dictionary<string, object> entries;
                object value;
                if (_tables.TryGetValue(table, out entries) && entries.TryGetValue(key, out value))
                {
                    return value;
                }
                return null;
            }
        }

        public HashSet<string> GetKeys(string table, Type type)
        {
            HashSet<string> keys = new HashSet<string>();
            lock (_lock)
            {
                Dictionary<string, object> entries;
                if (_tables.TryGetValue(table, out entries))
                {
                    foreach (KeyValuePair<string, object> entry in entries)
                    {
                        if (entry.Value.GetType() == type) keys.Add(entry.Key);
                    }
                }
            }
            return keys;
        }

        public void Put(string table, string key, object value)
        {
            Store(table, key, value, null);
        }

        public void AddListener(ITable source, string table, ITableListener target, NotifyFlags flags)
        {
            List<KeyValuePair<string, object>> existing = new List<KeyValuePair<string, object>>();
            lock (_lock)
            {
                _listeners.Add(new Listener { Source = source, Table = table, Target = target, Flags = flags });
                Dictionary<string, object> entries;
                if ((flags & NotifyFlags.NotifyImmediate) != 0 && _tables.TryGetValue(table, out entries))
                {
                    existing.AddRange(entries);
                }
            }
            foreach (KeyValuePair<string, object> entry in existing)
            {
                target.ValueChanged(source, entry.Key, entry.Value, NotifyFlags.NotifyImmediate | NotifyFlags.NotifyNew);
            }
        }

        // Keeps a changed value, sends it to every connection but the one it came from (null for
        // a local put), then tells the listeners that asked for such a change.
        private void Store(string table, string key, object value, Connection from)
        {
            List<Listener> listeners = new List<Listener>();
            NotifyFlags flags;
            lock (_lock)
            {
                if (_stopped) return;
                Dictionary<string, object> entries;
                if (!_tables.TryGetValue(table, out entries))
                {
                    entries = new Dictionary<string, object>();
                    _tables[table] = entries;
                }
                object old;
                bool isNew = !entries.TryGetValue(key, out old);
                if (!isNew && old.Equals(value)) return;
                // Any value replaces the old one here, even one of another type, while
                // NetworkTables refuses a set whose type differs from the entry's existing type.
                entries[key] = value;

                string line = Encode(table, key, value);
                foreach (Connection c in _connections.ToArray())
                {
                    if (c != from) Send(c, line);
                }

                // This stub never removes an entry, so NotifyDelete, which NetworkTables raises on
                // a delete, is never sent.
                flags = isNew ? NotifyFlags.NotifyNew : NotifyFlags.NotifyUpdate;
                if (from == null) flags |= NotifyFlags.NotifyLocal;
                foreach (Listener l in _listeners)
                {
                    if (l.Table == table && (l.Flags & flags & (NotifyFlags.NotifyNew | NotifyFlags.NotifyUpdate)) != 0
                        && (from != null || (l.Flags & NotifyFlags.NotifyLocal) != 0))
                    {
                        listeners.Add(l);
                    }
                }
            }
            foreach (Listener l in listeners)
            {
                l.Target.ValueChanged(l.Source, key, value, flags);
            }
        }

        private void AcceptLoop()
        {
            while (!_stopped)
            {
                TcpClient client;
                try
                {
                    client = _server.AcceptTcpClient();
                }
                catch
                {
                    return;
                }
                StartThread(() => Serve(client));
            }
        }

        private void ClientLoop()
        {
            while (!_stopped)
            {
                TcpClient client = new TcpClient();
                lock (_lock)
                {
                    if (_stopped) return;
                    _connecting = client;
                }
                try
                {
                    client.Connect(_address, Port);
                }
                catch
                {
                    client.Close();
                    Thread.Sleep(500);
                    continue;
                }
                Serve(client);
                Thread.Sleep(500);
            }
        }

        // Sends every entry this side holds, then reads the other side's lines until the
        // connection ends.
        private void Serve(TcpClient client)
        {
            Connection connection = new Connection { Client = client };
            try
            {
                NetworkStream stream = client.GetStream();
                connection.Writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                lock (_lock)
                {
                    if (_stopped)
                    {
                        client.Close();
                        return;
                    }
                    _connections.Add(connection);
                    foreach (KeyValuePair<string, Dictionary<string, object>> table in _tables)
                    {
                        foreach (KeyValuePair<string, object> entry in table.Value)
                        {
                            Send(connection, Encode(table.Key, entry.Key, entry.Value));
                        }
                    }
                }
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while (!_stopped && (line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 5 || parts[0] != "P") continue;
                    object value;
                    if (parts[2] == "D") value = double.Parse(parts[4], CultureInfo.InvariantCulture);
                    else value = Unescape(parts[4]);
                    Store(Unescape(parts[1]), Unescape(parts[3]), value, connection);
                }
            }
            catch { }
            finally
            {
                lock (_lock)
                {
                    _connections.Remove(connection);
                }
                client.Close();
            }
        }

        private static void Send(Connection connection, string line)
        {
            try
            {
                connection.Writer.WriteLine(line);
            }
            catch
            {
                connection.Client.Close();
            }
        }

        /// <summary>
        /// Only doubles and strings are encoded here, while NetworkTables also carries booleans,
        /// raw values and arrays.
        /// </summary>
        private static string Encode(string table, string key, object value)
        {
            string text = (value is double) ? ((double)value).ToString("R", CultureInfo.InvariantCulture) : Escape((string)value);
            return "P\t" + Escape(table) + "\t" + ((value is double) ? "D" : "S") + "\t" + Escape(key) + "\t" + text;
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    c = text[++i];
                    if (c == 't') c = '\t';
                    else if (c == 'r') c = '\r';
                    else if (c == 'n') c = '\n';
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        private static void StartThread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
