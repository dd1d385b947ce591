/*
 * The caller passes a name, its current text and whether the entry is a string, and after
 * ShowDialog returns OK reads GetValueString, or GetValueNumber for a number entry, which
 * buttonOK_Click has parsed.
 */
using System;
using System.Windows.Forms;

namespace SelmeNex
{
    /// <summary>
    /// Modal dialog that edits one table value. OK returns DialogResult.OK; for a number key it is
    /// only accepted when the text is a number.
    /// </summary>
    public class FormNetTblEdit : Form
    {
        private bool _stringType = true;
        /// <summary>
        /// Set only by an OK on a number entry; it stays 0 for string entries.
        /// </summary>
        private decimal _valueNumber = 0;

        public FormNetTblEdit(string name, string value, bool stringType)
        {
            InitializeComponent();
            _stringType = stringType;
            labelName.Text = name;
            textBoxValue.Text = value;
        }

        /// <summary>
        /// The raw text, returned for number entries too.
        /// </summary>
        public string GetValueString
        {
            get { return textBoxValue.Text; }
        }

        public decimal GetValueNumber
        {
            get { return _valueNumber; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!_stringType)
            {
                try
                {
                    // Parsed with the current culture; empty or non-numeric text throws, and the
                    // dialog stays open after the message.
                    _valueNumber = Convert.ToDecimal(textBoxValue.Text);
                }
                catch
                {
                    MessageBox.Show("Value is not a number", "ERROR");
                    return;
                }
            }
            // Setting DialogResult closes the modal dialog; Cancel closes it through the button's
            // own DialogResult, also reached with Escape as the form's CancelButton.
            DialogResult = DialogResult.OK;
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
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 15);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(35, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "name";
            // 
            // textBoxValue
            // 
            this.textBoxValue.Location = new System.Drawing.Point(12, 38);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(260, 20);
            this.textBoxValue.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(116, 70);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(197, 70);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormNetTblEdit
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 105);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormNetTblEdit";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.ComponentModel.IContainer components = null;
    }
}
