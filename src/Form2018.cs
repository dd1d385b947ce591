/*
 * Sets up the base dashboard form for this layout by passing it its own controls, images and
 * camera settings in the constructor. It also handles three extra network table keys itself: arm
 * position, intake state and auto start delay. Any other key, and the connection event, is passed
 * on to FormBase. The auto delay text box is filtered down to digits and published as a number to
 * the network table whenever its text changes. It is published once more on the first Connected
 * event.
 */
using System;
using System.Windows.Forms;

namespace SelmeNex
{
    public class Form2018 : FormBase
    {
        /// <summary>
        /// Set on the first Connected notification so the delay box is pushed to the network table
        /// once. Nothing in this class clears it again, so later reconnects do not push it.
        /// </summary>
        bool autoDelayWritten = false;

        public Form2018()
        {
            InitializeComponent();
            Text = "Super Cube Finder II Turbo";
            DebugTitle = "Alex and Sam's Savior";

            // LoadImage shows a message box and returns null if the embedded resource cannot be
            // loaded, so these images may be null.
            ControllerAux = LoadImage("2018", "ControlsAux.png");
            ControllerDriver = LoadImage("2018", "ControlsDriver.png");
            TabLightsPsoc42xx = true;
            TabChart = true;

            autoDelayWritten = false;
            // InitializeComponent has already attached textBoxAutoDelay_TextChanged, so this
            // assignment runs the handler right away. The handler publishes a delay of 0 and sets
            // the standard combo box style.
            textBoxAutoDelay.Text = "0";

            CameraPort = 1181;
            CameraFlip = false;
            CameraFeed = cameraControl;
            CameraVisionDelegate = null;

            // Left null, so the base class ignores "selmenex_frontcamera" updates for this form.
            CameraFeedDirection = null;
            RobotDirection = labelReverseDrive;
            AutoModeComboBox = comboBoxAutoMode;
            AutoModeDescriptionsTextBox = autoModeDescriptionsBox;
            AutoModeFromRobot = labelAutoModeValue;
            PanelConnected = panelConnected;
            StatusTextBox = statusTextBox;
        }

        public override void buttonReset_Click(object sender, EventArgs e)
        {
            base.buttonReset_Click(sender, e);
        }

        /// <summary>
        /// Returns false for the three keys handled here and the base result for everything else.
        /// </summary>
        public override bool NetworkTableUpdated(string key, string value)
        {
            switch (key)
            {
                case "selmenex_armpos":
                    meterControlArm.Value = value;
                    break;
                case "selmenex_intake":
                    if (value == "1")
                    {
                        panelIntake.BackColor = System.Drawing.Color.Yellow;
                    }
                    else
                    {
                        panelIntake.BackColor = System.Drawing.SystemColors.Control;
                    }
                    break;
                case "selmenex_auto_start_delay":
                    // An incoming "0" is ignored while the box is empty, so a cleared box stays
                    // blank. For example, box "" with value "0" is left unchanged, but box "5"
                    // with value "0" becomes "0". Writing the text fires TextChanged, which sends
                    // the value back to the table.
                    if (value != "0" || (textBoxAutoDelay.Text != ""))
                    {
                        textBoxAutoDelay.Text = value;
                    }
                    break;
                // Capture the first get of value on connect so we don't write it to the network table on startup
                case DashboardNetworkTable.Connected:
                    if (!autoDelayWritten)
                    {
                        autoDelayWritten = true;
                        // Passing null sender and args is safe because the handler reads only the
                        // text box.
                        textBoxAutoDelay_TextChanged(null, null);
                    }
                    // Still calls the base class so the connected panel, auto mode, camera and PC
                    // address updates happen.
                    return base.NetworkTableUpdated(key, value);
                default:
                    return base.NetworkTableUpdated(key, value);
            }
            // Reached only after one of the three keys handled above.
            return false;
        }
        private void textBoxAutoDelay_TextChanged(object sender, EventArgs e)
        {
            string autoEntry = textBoxAutoDelay.Text;

            // Only allow the user to type numerals, not strings
            string autoEntryCheck = "";
            // Only the first MaxLength characters (2) are scanned. For example, pasted "a12b3"
            // gives limit 2, scans "a1" and keeps "1".
            int limit = autoEntry.Length;
            if(autoEntry.Length > textBoxAutoDelay.MaxLength)
            {
                limit = textBoxAutoDelay.MaxLength;
            }
            for (int i = 0; i < limit; i++)
            {
                if (autoEntry[i] >= '0' && autoEntry[i] <= '9')
                {
                    autoEntryCheck += autoEntry[i].ToString();
                }
            }
            // Setting Text here runs this handler again. That second pass finds only digits and
            // changes nothing, so the recursion stops, though the value is published by both
            // passes. The Select call puts the caret back at the end.
            if (autoEntryCheck != autoEntry)
            {
                textBoxAutoDelay.Text = autoEntryCheck;
                textBoxAutoDelay.Select(textBoxAutoDelay.Text.Length, 0);
            }

            // Update the GUI for delay time and network table
            int delayTime;
            try
            {
                // Need to do this for auto-delete when value is cleared
                if (textBoxAutoDelay.Text == "")
                {
                    delayTime = 0;
                }
                else
                {
                    // After filtering, the text is at most two digits (0 to 99), so this fits an
                    // int. The catch still falls back to 0 for anything else.
                    delayTime = Convert.ToInt32(textBoxAutoDelay.Text);
                }
            }
            catch
            {
                delayTime = 0;
            }
            // A nonzero delay marks the auto mode combo box yellow and flat as a visual warning.
            // Zero restores the default look.
            if (delayTime == 0)
            {
                comboBoxAutoMode.FlatStyle = FlatStyle.Standard;
                comboBoxAutoMode.BackColor = System.Drawing.SystemColors.Window;
            }
            else
            {
                comboBoxAutoMode.FlatStyle = FlatStyle.Flat;
                comboBoxAutoMode.BackColor = System.Drawing.Color.Yellow;
            }
            SelmeNex.DashboardNetworkTable.PutNumber("selmenex_auto_start_delay", Convert.ToDouble(delayTime));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2018));
            this.labelAutoModeRobot = new System.Windows.Forms.Label();
            this.comboBoxAutoMode = new System.Windows.Forms.ComboBox();
            this.labelArmBack = new System.Windows.Forms.Label();
            this.meterControlArm = new SelmeNex.MeterControl();
            this.labelReverseDrive = new System.Windows.Forms.Label();
            this.buttonReset = new System.Windows.Forms.Button();
            this.panelConnected = new System.Windows.Forms.Panel();
            this.autoModeDescriptionsBox = new System.Windows.Forms.TextBox();
            this.labelAutoMode = new System.Windows.Forms.Label();
            this.labelAutoModeValue = new System.Windows.Forms.Label();
            this.cameraControl = new SelmeNex.CameraControl();
            this.statusTextBox = new System.Windows.Forms.TextBox();
            this.labelArmFront = new System.Windows.Forms.Label();
            this.labelArm = new System.Windows.Forms.Label();
            this.panelIntake = new System.Windows.Forms.Panel();
            this.labelIntake = new System.Windows.Forms.Label();
            this.textBoxAutoDelay = new System.Windows.Forms.TextBox();
            this.labelAutoDelay = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cameraControl)).BeginInit();
            this.SuspendLayout();
            // 
            // labelAutoModeRobot
            // 
            this.labelAutoModeRobot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAutoModeRobot.AutoSize = true;
            this.labelAutoModeRobot.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAutoModeRobot.Location = new System.Drawing.Point(702, 438);
            this.labelAutoModeRobot.Name = "labelAutoModeRobot";
            this.labelAutoModeRobot.Size = new System.Drawing.Size(80, 15);
            this.labelAutoModeRobot.TabIndex = 79;
            this.labelAutoModeRobot.Text = "robot will run:";
            // 
            // comboBoxAutoMode
            // 
            this.comboBoxAutoMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxAutoMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAutoMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxAutoMode.FormattingEnabled = true;
            this.comboBoxAutoMode.Location = new System.Drawing.Point(696, 392);
            this.comboBoxAutoMode.Name = "comboBoxAutoMode";
            this.comboBoxAutoMode.Size = new System.Drawing.Size(538, 37);
            this.comboBoxAutoMode.TabIndex = 55;
            // 
            // labelArmBack
            // 
            this.labelArmBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelArmBack.AutoSize = true;
            this.labelArmBack.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelArmBack.Location = new System.Drawing.Point(809, 46);
            this.labelArmBack.Name = "labelArmBack";
            this.labelArmBack.Size = new System.Drawing.Size(20, 80);
            this.labelArmBack.TabIndex = 61;
            this.labelArmBack.Text = "B\r\nA\r\nC\r\nK";
            // 
            // meterControlArm
            // 
            this.meterControlArm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.meterControlArm.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.meterControlArm.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.meterControlArm.Location = new System.Drawing.Point(833, 41);
            this.meterControlArm.Name = "meterControlArm";
            this.meterControlArm.Size = new System.Drawing.Size(363, 88);
            this.meterControlArm.TabIndex = 60;
            this.meterControlArm.ThunderDecimalPlaces = 0;
            this.meterControlArm.ThunderMeterHorizontal = true;
            this.meterControlArm.ThunderMeterLeftToRight = true;
            this.meterControlArm.Value = "0";
            // 
            // labelReverseDrive
            // 
            this.labelReverseDrive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelReverseDrive.AutoSize = true;
            this.labelReverseDrive.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelReverseDrive.Location = new System.Drawing.Point(694, 41);
            this.labelReverseDrive.Name = "labelReverseDrive";
            this.labelReverseDrive.Size = new System.Drawing.Size(64, 203);
            this.labelReverseDrive.TabIndex = 59;
            this.labelReverseDrive.Text = "R \r\nE   D\r\nV   R\r\nE    I\r\nR   V\r\nS   E\r\nE";
            this.labelReverseDrive.Visible = false;
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReset.Image = ((System.Drawing.Image)(resources.GetObject("buttonReset.Image")));
            this.buttonReset.Location = new System.Drawing.Point(728, 332);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(26, 26);
            this.buttonReset.TabIndex = 58;
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // panelConnected
            // 
            this.panelConnected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panelConnected.BackColor = System.Drawing.Color.LightCoral;
            this.panelConnected.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelConnected.Location = new System.Drawing.Point(696, 332);
            this.panelConnected.Name = "panelConnected";
            this.panelConnected.Size = new System.Drawing.Size(26, 26);
            this.panelConnected.TabIndex = 57;
            // 
            // autoModeDescriptionsBox
            // 
            this.autoModeDescriptionsBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.autoModeDescriptionsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.autoModeDescriptionsBox.Location = new System.Drawing.Point(813, 421);
            this.autoModeDescriptionsBox.Multiline = true;
            this.autoModeDescriptionsBox.Name = "autoModeDescriptionsBox";
            this.autoModeDescriptionsBox.ReadOnly = true;
            this.autoModeDescriptionsBox.Size = new System.Drawing.Size(421, 35);
            this.autoModeDescriptionsBox.TabIndex = 56;
            this.autoModeDescriptionsBox.Visible = false;
            // 
            // labelAutoMode
            // 
            this.labelAutoMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAutoMode.AutoSize = true;
            this.labelAutoMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAutoMode.Location = new System.Drawing.Point(695, 366);
            this.labelAutoMode.Name = "labelAutoMode";
            this.labelAutoMode.Size = new System.Drawing.Size(87, 20);
            this.labelAutoMode.TabIndex = 52;
            this.labelAutoMode.Text = "Auto Mode";
            // 
            // labelAutoModeValue
            // 
            this.labelAutoModeValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAutoModeValue.AutoSize = true;
            this.labelAutoModeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAutoModeValue.Location = new System.Drawing.Point(788, 432);
            this.labelAutoModeValue.Name = "labelAutoModeValue";
            this.labelAutoModeValue.Size = new System.Drawing.Size(25, 29);
            this.labelAutoModeValue.TabIndex = 51;
            this.labelAutoModeValue.Text = "?";
            // 
            // cameraControl
            // 
            this.cameraControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cameraControl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.cameraControl.Image = ((System.Drawing.Image)(resources.GetObject("cameraControl.Image")));
            this.cameraControl.Location = new System.Drawing.Point(0, 0);
            this.cameraControl.Name = "cameraControl";
            this.cameraControl.Size = new System.Drawing.Size(682, 512);
            this.cameraControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.cameraControl.TabIndex = 54;
            this.cameraControl.TabStop = false;
            // 
            // statusTextBox
            // 
            this.statusTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusTextBox.Location = new System.Drawing.Point(691, 462);
            this.statusTextBox.Multiline = true;
            this.statusTextBox.Name = "statusTextBox";
            this.statusTextBox.ReadOnly = true;
            this.statusTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.statusTextBox.Size = new System.Drawing.Size(542, 48);
            this.statusTextBox.TabIndex = 53;
            // 
            // labelArmFront
            // 
            this.labelArmFront.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelArmFront.AutoSize = true;
            this.labelArmFront.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelArmFront.Location = new System.Drawing.Point(1201, 36);
            this.labelArmFront.Name = "labelArmFront";
            this.labelArmFront.Size = new System.Drawing.Size(21, 100);
            this.labelArmFront.TabIndex = 80;
            this.labelArmFront.Text = "F\r\nR\r\nO\r\nN\r\nT";
            // 
            // labelArm
            // 
            this.labelArm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelArm.AutoSize = true;
            this.labelArm.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelArm.Location = new System.Drawing.Point(828, 9);
            this.labelArm.Name = "labelArm";
            this.labelArm.Size = new System.Drawing.Size(137, 26);
            this.labelArm.TabIndex = 81;
            this.labelArm.Text = "Arm Position";
            // 
            // panelIntake
            // 
            this.panelIntake.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelIntake.BackColor = System.Drawing.SystemColors.Control;
            this.panelIntake.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelIntake.Location = new System.Drawing.Point(833, 225);
            this.panelIntake.Name = "panelIntake";
            this.panelIntake.Size = new System.Drawing.Size(363, 60);
            this.panelIntake.TabIndex = 82;
            // 
            // labelIntake
            // 
            this.labelIntake.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelIntake.AutoSize = true;
            this.labelIntake.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelIntake.Location = new System.Drawing.Point(828, 196);
            this.labelIntake.Name = "labelIntake";
            this.labelIntake.Size = new System.Drawing.Size(133, 26);
            this.labelIntake.TabIndex = 83;
            this.labelIntake.Text = "Intake Down";
            // 
            // textBoxAutoDelay
            // 
            this.textBoxAutoDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAutoDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxAutoDelay.Location = new System.Drawing.Point(1193, 363);
            this.textBoxAutoDelay.MaxLength = 2;
            this.textBoxAutoDelay.Name = "textBoxAutoDelay";
            this.textBoxAutoDelay.Size = new System.Drawing.Size(40, 23);
            this.textBoxAutoDelay.TabIndex = 85;
            this.textBoxAutoDelay.TextChanged += new System.EventHandler(this.textBoxAutoDelay_TextChanged);
            // 
            // labelAutoDelay
            // 
            this.labelAutoDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelAutoDelay.AutoSize = true;
            this.labelAutoDelay.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAutoDelay.Location = new System.Drawing.Point(1106, 366);
            this.labelAutoDelay.Name = "labelAutoDelay";
            this.labelAutoDelay.Size = new System.Drawing.Size(81, 17);
            this.labelAutoDelay.TabIndex = 86;
            this.labelAutoDelay.Text = "Auto Delay:";
            // 
            // Form2018
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1236, 513);
            this.ControlBox = false;
            this.Controls.Add(this.labelAutoDelay);
            this.Controls.Add(this.textBoxAutoDelay);
            this.Controls.Add(this.labelIntake);
            this.Controls.Add(this.panelIntake);
            this.Controls.Add(this.labelArm);
            this.Controls.Add(this.labelArmFront);
            this.Controls.Add(this.labelAutoModeRobot);
            this.Controls.Add(this.comboBoxAutoMode);
            this.Controls.Add(this.labelArmBack);
            this.Controls.Add(this.meterControlArm);
            this.Controls.Add(this.labelReverseDrive);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.panelConnected);
            this.Controls.Add(this.autoModeDescriptionsBox);
            this.Controls.Add(this.labelAutoMode);
            this.Controls.Add(this.labelAutoModeValue);
            this.Controls.Add(this.cameraControl);
            this.Controls.Add(this.statusTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2018";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "2018";
            ((System.ComponentModel.ISupportInitialize)(this.cameraControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelAutoModeRobot;
        private System.Windows.Forms.ComboBox comboBoxAutoMode;
        private System.Windows.Forms.Label labelArmBack;
        private SelmeNex.MeterControl meterControlArm;
        private System.Windows.Forms.Label labelReverseDrive;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Panel panelConnected;
        private System.Windows.Forms.TextBox autoModeDescriptionsBox;
        private System.Windows.Forms.Label labelAutoMode;
        private System.Windows.Forms.Label labelAutoModeValue;
        private SelmeNex.CameraControl cameraControl;
        private System.Windows.Forms.TextBox statusTextBox;
        private System.Windows.Forms.Label labelArmFront;
        private System.Windows.Forms.Label labelArm;
        private System.Windows.Forms.Panel panelIntake;
        private System.Windows.Forms.Label labelIntake;
        private System.Windows.Forms.TextBox textBoxAutoDelay;
        private System.Windows.Forms.Label labelAutoDelay;
        private System.ComponentModel.IContainer components = null;
    }
}
