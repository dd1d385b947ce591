// Stand-in for a NetworkTables library. It keeps string and number entries per table and shares
// them between processes over TCP port 1735 with a line protocol of its own (see
// Native/NtInstance.cs); it does not speak the robot's real wire format.
using System;
using System.Collections.Generic;
using NetworkTables.Native;
using NetworkTables.Tables;

namespace NetworkTables
{
    [Flags]
    public enum NotifyFlags
    {
        NotifyNone = 0,
        NotifyImmediate = 0x01,
        NotifyLocal = 0x02,
        NotifyNew = 0x04,
        NotifyDelete = 0x08,
        NotifyUpdate = 0x10,
    }

    public enum NtType
    {
        Double,
        String,
    }

    public class NetworkTable : ITable
    {
        private static readonly object s_lock = new object();
        private static string s_ipAddress = "127.0.0.1";
        private static bool s_client = false;
        private static NtInstance s_instance = null;

        private readonly NtInstance _instance;
        private readonly string _name;

        private NetworkTable(NtInstance instance, string name)
        {
            _instance = instance;
            _name = name;
        }

        public static void SetIPAddress(string address)
        {
            s_ipAddress = address;
        }

        public static void SetClientMode()
        {
            s_client = true;
        }

        public static void SetServerMode()
        {
            s_client = false;
        }

        // Starts listening (server) or connecting in the background (client); it does not wait
        // for a connection.
        public static void Initialize()
        {
            lock (s_lock)
            {
                if (s_instance != null)
                {
                    return;
                }
                NtInstance instance = new NtInstance(s_client, s_ipAddress);
                instance.Start();
                s_instance = instance;
            }
        }

        // Closes the sockets and forgets every entry and listener.
        public static void Shutdown()
        {
            lock (s_lock)
            {
                if (s_instance != null)
                {
                    s_instance.Stop();
                }
                s_instance = null;
            }
        }

        public static NetworkTable GetTable(string name)
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    throw new InvalidOperationException("NetworkTable is not initialized");
                }
                return new NetworkTable(s_instance, name);
            }
        }

        public bool PutString(string key, string value)
        {
            _instance.Put(_name, key, value);
            // Always true in this stub, as is PutNumber; in NetworkTables a put returns false when
            // the key already holds a value of another type.
            return true;
        }

        public string GetString(string key, string defaultValue)
        {
            string value = _instance.Get(_name, key) as string;
            return value ?? defaultValue;
        }

        public bool PutNumber(string key, double value)
        {
            _instance.Put(_name, key, value);
            return true;
        }

        public double GetNumber(string key, double defaultValue)
        {
            object value = _instance.Get(_name, key);
            return (value is double) ? (double)value : defaultValue;
        }

        public HashSet<string> GetKeys(NtType type)
        {
            return _instance.GetKeys(_name, type == NtType.String ? typeof(string) : typeof(double));
        }

        public void AddTableListenerEx(ITableListener listener, NotifyFlags flags)
        {
            _instance.AddListener(this, _name, listener, flags);
        }
    }
}
