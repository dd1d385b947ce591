/*
 * Keeps a combo box of numbered modes in step with a comma-separated mode list and with per-mode
 * descriptions that arrive as prefixed key/value updates. It stores the list, the descriptions and
 * the chosen mode in application settings. Initialize wires the combo box and fills it from the
 * saved list. UpdateValue then sends the list key to SetList and any other prefixed key to
 * SetDescription, which keeps descriptions in one flat StringCollection of alternating key and
 * value entries that GetAutoText reads back. Items are built as "number: description" and
 * ModeFromString recovers the number; each selection change shows its description, publishes the
 * number to DashboardNetworkTable and saves it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Specialized;
using SelmeNex.Properties;

namespace SelmeNex
{
    public class AutoMode
    {
        private ComboBox _comboBoxAutoSelection = null;
        private TextBox _textBoxAutoDescription = null;
        private string _autoModeKey = null;
        private string _keyPrefix = "";
        /// <summary>
        /// The fields are assigned before SetList runs because building item text reads _keyPrefix
        /// to look up descriptions. The handler is attached only when a combo box is given, and
        /// SetList does nothing without one.
        /// </summary>
        public void Initialize(ComboBox comboBoxAutoSelection, TextBox textBoxAutoDescription, string autoModeKey = "Auto_Mode", string keyPrefix = "selmenex_auto_")
        {
            _comboBoxAutoSelection = comboBoxAutoSelection;
            if (_comboBoxAutoSelection != null)
            {
                _comboBoxAutoSelection.SelectedIndexChanged += new System.EventHandler(this.comboBoxAutoSelection_SelectedIndexChanged);
            }

            _textBoxAutoDescription = textBoxAutoDescription;

            _autoModeKey = autoModeKey;
            _keyPrefix = keyPrefix;

            SetList(Settings.Default.AutoList);
        }

        /// <summary>
        /// Rebuilds the items from the saved list. Because that list equals the stored one, nothing
        /// is saved again here.
        /// </summary>
        public void Connected()
        {
            SetList(Settings.Default.AutoList);
        }

        /// <summary>
        /// Keys without the prefix are ignored. With the default prefix, "selmenex_auto_list"
        /// replaces the mode list. A key such as "selmenex_auto_3" is stored in full as the
        /// description for mode 3.
        /// </summary>
        public void UpdateValue(string key, string value)
        {
            if (key.StartsWith(_keyPrefix) == false)
            {
                return;
            }

            if (key == (_keyPrefix + "list"))
            {
                SetList(value);
            }
            else
            {
                SetDescription(key, value);
            }
        }

        private void SetList(string list)
        {
            if (_comboBoxAutoSelection == null)
            {
                return;
            }

            string[] autoList;

            // A null list gives no modes, so the placeholder branch below runs.
            if (list == null)
            {
                autoList = new string[] { };
            }
            else
            {
                // "1,,3" yields "1" and "3", as empty entries are dropped.
                autoList = list.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            }

            // The selection is read before the items are cleared so it can be restored afterwards.
            // When nothing is selected yet, the saved mode is used instead.
            int selectedAuto;

            if (_comboBoxAutoSelection.SelectedIndex < 0)
            {
                selectedAuto = Settings.Default.AutoMode;
            }
            else
            {
                selectedAuto = ModeFromString(_comboBoxAutoSelection.SelectedItem.ToString());
            }

            _comboBoxAutoSelection.SuspendLayout();

            _comboBoxAutoSelection.Items.Clear();

            // With no modes, a bare "0" stands in and the saved mode is reset to 0.
            if (autoList.Length == 0)
            {
                _comboBoxAutoSelection.Items.Add("0");
                Settings.Default.AutoMode = 0;
            }
            else
            {
                for (int i = 0; i < autoList.Length; i++)
                {
                    _comboBoxAutoSelection.Items.Add(ModeToString(autoList[i]));
                }
            }

            _comboBoxAutoSelection.ResumeLayout();

            // Saving happens only when the list differs from the stored one. A failed save is
            // swallowed, and the items still show the new list.
            if (list != Settings.Default.AutoList)
            {
                try
                {
                    Settings.Default.AutoList = list;
                    Settings.Default.Save();
                }
                catch { }
            }

            // Items are matched by their whole text, description included, so a rebuilt "n: ..."
            // string never equals the bare "0" placeholder. When no item matches, the index stays
            // negative and the first item is chosen.
            _comboBoxAutoSelection.SelectedItem = ModeToString(selectedAuto.ToString());

            if (_comboBoxAutoSelection.SelectedIndex < 0 && _comboBoxAutoSelection.Items.Count > 0)
            {
                _comboBoxAutoSelection.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// "3" with a stored description "Left" becomes "3: Left", and without a description it
        /// becomes "3: ". A non-numeric entry keeps its text but takes mode 0's description.
        /// </summary>
        private string ModeToString(string number)
        {
            string description = GetAutoText(ModeFromString(number));

            return number + ": " + description;
        }

        /// <summary>
        /// Entries are kept as pairs, key first and its value right after it. A new key appends
        /// both. A known key has its value replaced only when it differs, so a repeated update
        /// causes no save.
        /// </summary>
        private void SetDescription(string key, string value)
        {
            var autoDescription = Settings.Default.AutoDesc;

            bool change = false;

            if (autoDescription == null)
            {
                autoDescription = new StringCollection();

                autoDescription.Add(key);
                autoDescription.Add(value);

                change = true;
            }
            else
            {
                int index = autoDescription.IndexOf(key);

                if (index < 0)
                {
                    autoDescription.Add(key);
                    autoDescription.Add(value);

                    change = true;
                }
                else
                {
                    if (index >= autoDescription.Count)
                    {
                        autoDescription.Add(value);
                        change = true;
                    }
                    else
                    {
                        if (autoDescription[index + 1] != value)
                        {
                            autoDescription[index + 1] = value;
                            change = true;
                        }
                    }
                }
            }

            // After saving, the selection handler is called directly to refresh the shown
            // description and republish the current mode. An exception from either step is
            // swallowed here.
            if (change)
            {
                try
                {
                    Settings.Default.AutoDesc = autoDescription;
                    Settings.Default.Save();

                    comboBoxAutoSelection_SelectedIndexChanged(null, null);
                }
                catch { }
            }
        }

        private string GetAutoText(int autoMode)
        {
            // For example, mode 3 with the default prefix looks up "selmenex_auto_3".
            string key = _keyPrefix + autoMode.ToString();

            var autoDescription = Settings.Default.AutoDesc;

            if (autoDescription == null)
            {
                return "";
            }

            int index = autoDescription.IndexOf(key);

            // A missing key, or no collection at all, gives an empty description.
            if (index < 0 || index >= autoDescription.Count)
            {
                return "";
            }

            return autoDescription[index + 1];
        }

        /// <summary>
        /// Takes the text before the first ": ", so "12: Centre" gives 12 and a bare "0" gives 0.
        /// Text that does not parse, or null, also gives 0.
        /// </summary>
        private int ModeFromString(string mode)
        {
            try
            {
                var parts = mode.Split(new string[] { ": " }, StringSplitOptions.None);

                return Convert.ToInt32(parts[0]);
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Also called from SetDescription with null arguments, which it never reads. With no item
        /// selected, mode 0 is shown, published and saved. The number is sent under _autoModeKey as
        /// a double.
        /// </summary>
        private void comboBoxAutoSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            int autoMode = 0;

            try
            {
                if (_comboBoxAutoSelection.SelectedIndex >= 0)
                {
                    autoMode = ModeFromString(_comboBoxAutoSelection.SelectedItem.ToString());
                }
            }
            catch { }

            if (_textBoxAutoDescription != null)
            {
                _textBoxAutoDescription.Text = GetAutoText(autoMode);
            }

            if (_autoModeKey != null)
            {
                DashboardNetworkTable.PutNumber(_autoModeKey, Convert.ToDouble(autoMode));
            }

            try
            {
                Settings.Default.AutoMode = autoMode;
                Settings.Default.Save();
            }
            catch { }
        }
    }
}
