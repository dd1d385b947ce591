using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using NetworkTables;
using NetworkTables.Tables;
using NetworkTables.Native;

namespace SelmeNex
{
    /// <summary>
    /// Holds one connection for the whole app. A single background worker owns connecting and
    /// disconnecting. _lockUpdate keeps Disconnect from clearing the table while the list view is
    /// being rebuilt or read.
    /// </summary>
    static class DashboardNetworkTable
    {
        // Global objects for synchronization
        private static object _lockUpdate = new Object();

        // Robot connection information
        private static string _ipAddress = null;
        /// <summary>
        /// Gets every change as text. It also gets the Connected and Disconnected marker keys, each
        /// with an empty value.
        /// </summary>
        public delegate void DashboardNetworkTableDelegate(string key, string value);
        private static DashboardNetworkTableDelegate _tableDelegate = null;
        private static bool _client = true;

        // Internal state
        private static BackgroundWorker _bw = null;
        /// <summary>
        /// These flags are set on the UI thread and read by the worker loop, so they are volatile.
        /// </summary>
        private static volatile bool _connected = false;
        private static volatile bool _restart = false;
        private static volatile bool _shutdown = false;
        private static NetworkTable _networkTable = null;
        private static string _lastError = "";
        private static DashboardNetworkTableListener _tableListener = null;
        public const string Connected = "$connected$";
        public const string Disconnected = "$disconnected$";
        private const string _networkTableName = "SmartDashboard";

        /// <summary>
        /// Matches the list view rows one to one, including the "" separator rows, so an index here
        /// is also a row index.
        /// </summary>
        private static List<string> _keyNames = new List<string>(); // Keep table key names form one iteration to the next
        private static List<string> _keysThatAreString = new List<string>(); // Remember which tables are strings

        // Called by main form to initiate connection
        public static void Start(string ipAddress, DashboardNetworkTableDelegate tableDelegate, bool client = true)
        {
            // Disconnecting first makes the running worker reconnect with the new address and
            // delegate on its next pass.
            Disconnect();
            _ipAddress = ipAddress;
            _tableDelegate = tableDelegate;
            _client = client;
            // The worker is created only once. Later calls only change the settings that the loop
            // picks up.
            if (_bw == null)
            {
                _bw = new BackgroundWorker();
                _bw.DoWork += new DoWorkEventHandler(DashboardNetworkTables_DoWork);
                _bw.RunWorkerAsync();
            }
        }

        // Called by main form to restart the connection
        public static void Restart(string ipAddress=null)
        {
            if (ipAddress != null)
            {
                _ipAddress = ipAddress;
            }
            // The worker sees this within one 100 ms sleep step, disconnects, and reconnects to
            // the new address.
            _restart = true;
        }

        // Called by main form to shut down the connection
        public static void Stop()
        {
            // The worker stops within one 100 ms sleep step and disconnects on its way out.
            _shutdown = true;
        }

        // Put a string into the current table
        public static bool PutString(string key, string value)
        {
            if (_networkTable == null)
            {
                _lastError = "Table not initialized";
                return false;
            }
            if (key == null)
            {
                _lastError = "Name was null";
                return false;
            }
            try
            {
                // If the value is null, make it an empty string instead
                _networkTable.PutString(key, value == null ? "" : value);
                _lastError = "";
                return true;
            }
            catch (Exception ex)
            {
                _lastError = "PutString Failed:\r\n" + ex.Message;
                return false;
            }
        }

        // Get a string from the current table
        public static bool GetString(string key, ref string value, string defaultValue = "")
        {
            if (_networkTable == null)
            {
                _lastError = "Table not initialized";
                value = defaultValue;
                return false;
            }
            if (key == null)
            {
                _lastError = "Name was null";
                value = defaultValue;
                return false;
            }
            try
            {
                value = _networkTable.GetString(key, defaultValue);
                _lastError = "";
                return true;
            }
            catch (Exception ex)
            {
                _lastError = "GetString Failed:\r\n" + ex.Message;
                value = defaultValue;
                return false;
            }
        }

        // Put a number into the current table
        public static bool PutNumber(string key, decimal value)
        {
            try
            {
                return PutNumber(key, Convert.ToDouble(value));
            }
            catch
            {
                _lastError = "Cannot convert value";
                return false;
            }
        }
        public static bool PutNumber(string key, double value)
        {
            if (_networkTable == null)
            {
                _lastError = "Table not initialized";
                return false;
            }
            if (key == null)
            {
                _lastError = "Name was null";
                return false;
            }
            try
            {
                _networkTable.PutNumber(key, value);
                _lastError = "";

                // Manually trigger a change notification
                if (_tableListener != null)
                {
                    // The listener gets the number read back from the table, with the written
                    // value as the fallback.
                    _tableListener.ValueChanged(null, key,
                        _networkTable.GetNumber(key, value),
                        NotifyFlags.NotifyLocal);
                }
                return true;
            }
            catch (Exception ex)
            {
                _lastError = "PutSNumber Failed:\r\n" + ex.Message;
                return false;
            }
        }

        // Get a number from the current table
        public static bool GetNumber(string key, ref double value, double defaultValue = 0)
        {
            if (_networkTable == null)
            {
                _lastError = "Table not initialized";
                value = defaultValue;
                return false;
            }
            if (key == null)
            {
                _lastError = "Name was null";
                value = defaultValue;
                return false;
            }
            try
            {
                value = _networkTable.GetNumber(key, defaultValue);
                _lastError = "";
                return true;
            }
            catch (Exception ex)
            {
                _lastError = "GetNumber Failed:\r\n" + ex.Message;
                value = defaultValue;
                return false;
            }
        }

        // Get last error after failure
        public static string LastError()
        {
            return _lastError;
        }

        // Put values into the list view
        public static bool ShowTableItem(ref ListView listView, string key, string value)
        {
            // Uses the same lock as Disconnect, so _networkTable cannot become null partway
            // through a rebuild.
            lock (_lockUpdate)
            {
                // If the dashboard is not connected there is no list
                if (!_connected)
                {
                    return false;
                }

                // If the key is not in the list view, rebuild the list
                int index = _keyNames.IndexOf(key);
                // A key not seen before means the whole list is rebuilt. Sorting and the separator
                // rows can shift every row after it.
                if (index < 0)
                {
                    string valueString = "";
                    double valueDouble = 0;

                    // Make a sorted list of keys
                    // Get all the names currently being used, which means all the current keys
                    index = UpdateEntireList(key);

                    // Write the entire list from scratch
                    listView.SuspendLayout();
                    listView.Items.Clear();
                    foreach (string k in _keyNames)
                    {
                        // Blank separator rows have no value.
                        if (String.IsNullOrEmpty(k))
                        {
                            valueString = "";
                        }
                        else if (_keysThatAreString.Contains(k))
                        {
                            // "$empty$" and -99 show up when the read fails.
                            GetString(k, ref valueString, "$empty$");
                        }
                        else
                        {
                            GetNumber(k, ref valueDouble, -99);
                            valueString = ValueToString(valueDouble);
                        }
                        ListViewItem lvi = new ListViewItem(new[] { k, valueString });
                        listView.Items.Add(lvi);
                    }
                    listView.ResumeLayout();
                    // The key is still missing after the rebuild, for example when the key was
                    // null. The rows have been rewritten anyway.
                    if (index < 0)
                    {
                        return false;
                    }
                }

                // Write the value out to the list view
                listView.Items[index].SubItems[1].Text = value;
                return true;
            }
        }

        // See if an item is double clicked and it is an editable entry
        public static void EditItem(ref ListView listView, MouseEventArgs e)
        {
            // Calculate which item has been double-clicked
            ListViewHitTestInfo info;
            string name = "";
            string value = "";
            bool stringType = true;

            lock (_lockUpdate)
            {
                // Exit if dashboard is not connected
                if (!_connected)
                {
                    return;
                }

                // Get the index of the item clicked
                try
                {
                    info = listView.HitTest(e.X, e.Y);
                    // A click on empty space gives a null Item. The catch below handles the
                    // exception that follows.
                    if (info == null || info.Item.SubItems.Count < 2)
                    {
                        return;
                    }
                    name = info.Item.SubItems[0].Text;
                    value = info.Item.SubItems[1].Text;
                    // Keys not in the string list are treated as numbers.
                    stringType = _keysThatAreString.Contains(name);

                    // Exit if item is not editable
                    if (!name.EndsWith("_e"))
                    {
                        // Only keys ending in "_e" can be edited.
                        return;
                    }
                }
                catch
                {
                    return;
                }
            }

            // Put up a dialog to allow user to edit the item
            FormNetTblEdit dlgEdit = new FormNetTblEdit(name, value, stringType);
            // The lock is already released, so the worker can disconnect while the dialog is open.
            // The put below then fails with "Table not initialized".
            if (DialogResult.OK != dlgEdit.ShowDialog())
            {
                return;
            }

            // Update the element
            if (stringType)
            {
                // The result is not checked. A failure shows only through LastError.
                DashboardNetworkTable.PutString(name, dlgEdit.GetValueString);
            }
            else
            {
                DashboardNetworkTable.PutNumber(name, dlgEdit.GetValueNumber);
            }
            return;
        }

        // Background processing of network table connection
        private static void DashboardNetworkTables_DoWork(object obj, DoWorkEventArgs eEventArgs)
        {
            // Drops any restart requested before the loop began, since Start has already
            // disconnected.
            _restart = false;

            // Execute until user shuts down the app, which executes in main GUI
            while (!_shutdown)
            {
                // If supposed to be connected, ping the client to see if it is alive
                bool alive;
                // In server mode there is nothing to ping, so the robot always counts as alive.
                // The branch below is taken while connected, while the robot does not answer, or
                // when a restart is requested.
                alive = !_client || Program.PingRobot(_ipAddress);

                // If not connected, constantly ping the client to see if it is alive
                if (!(!_connected && alive) || _restart)
                {
                    // If we should be connected and are not, clean up
                    if (!alive && _connected)
                    {
                        Disconnect();
                    }

                    // Delay for 0.1 * N seconds to loop and sleep again
                    for (int i = 0; i < 30 && !_restart && !_shutdown; i++)
                    {
                        // Waits up to 30 × 100 ms = 3 s, and stops early on restart or shutdown.
                        System.Threading.Thread.Sleep(100);
                    }

                    if (_shutdown)
                    {
                        Disconnect();
                        return;
                    }
                    if (_restart)
                    {
                        _restart = false;
                        Disconnect();
                    }
                    continue;
                }

                // Connected, so initialize the connection to the remote Network Table
                try
                {
                    // Use the network table as the client
                    if (_client)
                    {
                        // The address and mode have to be set before Initialize.
                        NetworkTable.SetIPAddress(_ipAddress);
                        NetworkTable.SetClientMode();
                    }
                    else
                    {
                        NetworkTable.SetServerMode();
                    }
                    NetworkTable.Initialize();
                    _networkTable = NetworkTable.GetTable(_networkTableName);

                    // Add a listener if the main app has registered a delegate
                    if (_tableDelegate != null)
                    {
                        // A new listener is made for each connection because Disconnect clears it.
                        _tableListener = new DashboardNetworkTableListener(_tableDelegate);
                        _networkTable.AddTableListenerEx(
                            _tableListener,
                            NotifyFlags.NotifyImmediate | NotifyFlags.NotifyNew | NotifyFlags.NotifyDelete |
                            NotifyFlags.NotifyUpdate | NotifyFlags.NotifyLocal);

                        // Fake up an arriving event for "connected"
                        _tableListener.ValueChanged(null, Connected, "",
                            NotifyFlags.NotifyLocal);
                    }

                    // Only when a connection is made, set up listeners
                    _connected = true;
                }
                catch
                {
                    // Exception, so shut it all down
                    Disconnect();
                    // Setup failed. The next pass tries again right away, without sleeping, as
                    // long as the robot still answers.
                    continue;
                }
            }
            Disconnect();
        }

        // Disconnect
        private static void Disconnect()
        {
            lock (_lockUpdate)
            {
                try
                {
                    // Shutdown is called only after a full setup. Errors are ignored so the state
                    // below is always reset.
                    if (_connected)
                    {
                        NetworkTable.Shutdown();
                    }
                }
                catch
                {
                }

                // Simulate a disconnect message
                if (_tableListener != null)
                {
                    // Sent whenever a listener exists, including after a setup that failed
                    // partway.
                    _tableListener.ValueChanged(null, Disconnected, "",
                            NotifyFlags.NotifyLocal);
                }

                // Make sure all the pointers are dead
                _connected = false;
                _networkTable = null;
                _tableListener = null;
            }
        }

        // Listener handlers
        // Listener for string
        private class DashboardNetworkTableListener : ITableListener
        {
            // Callback to main form
            private DashboardNetworkTableDelegate _delegate = null;

            public DashboardNetworkTableListener(DashboardNetworkTableDelegate tableDelegate)
            {
                _delegate = tableDelegate;
            }

            // Called when a key-value changes (or is created) = from ITableListener
            public void ValueChanged(ITable source, string key, object value, NotifyFlags flags)
            {
                if (_delegate != null)
                {
                    if (value is double)
                    {
                        // Numbers are shown without an exponent and without trailing zeros, so
                        // 2.50 shows as "2.5" and 3.0 as "3".
                        _delegate(key, ValueToString((double)value));
                    }
                    else
                    {
                        _delegate(key, value.ToString());
                    }
                }
             }
        }

        // Build missing lists
        // Rebuild the _keyNames list from scratch
        // Return the index of a particular key, or -1 if not found
        static private int UpdateEntireList(string key)
        {
            // Cleared before any check, so a failure leaves an empty list.
            _keyNames.Clear();

            if (_networkTable == null)
            {
                _lastError = "Table not initialized";
                return -1;
            }
            if (key == null)
            {
                _lastError = "Key was null";
                return -1;
            }

            // String keys come first, then numbers. Sort puts keys with the same prefix next to
            // each other.
            HashSet<string> setKeys = _networkTable.GetKeys(NtType.String);
            foreach (string k in setKeys)
            {
                _keyNames.Add(k);
                _keysThatAreString.Add(k);
            }

            // Make a sorted list of keys
            setKeys = _networkTable.GetKeys(NtType.Double);
            foreach (string k in setKeys)
            {
                _keyNames.Add(k);
            }
            _keyNames.Sort();

            // Put blank rows in between names with different prefixes
            string prevPrefix = "";
            for (int i = 0; i < _keyNames.Count; i++)
            {
                string prefix = "";
                // The prefix is the text before the first underscore. Names with no underscore get
                // the prefix "".
                string[] splitName = _keyNames[i].Split('_');
                if (splitName.Length > 1)
                {
                    prefix = splitName[0];
                }
                if (i == 0)
                {
                    prevPrefix = prefix;
                }
                else if (prevPrefix != prefix)
                {
                    prevPrefix = prefix;
                    // For example, "Arm_Angle", "Arm_Speed", "Drive_L" becomes "Arm_Angle",
                    // "Arm_Speed", "", "Drive_L".
                    _keyNames.Insert(i, "");
                    // Skips past the inserted row so the shifted name is not compared a second
                    // time.
                    i++;
                }
            }

            // Return index of the new name
            return _keyNames.IndexOf(key);
        }

        // Convert double value to a string
        static private string ValueToString(double value)
        {
            // Make the number format have up to 339 digits after the decimal
            // Anything more will be NaN, -NaN, Infinity, -Infinity, etc.
            return value.ToString("0." + new String('#', 339));
        }

    }
}
