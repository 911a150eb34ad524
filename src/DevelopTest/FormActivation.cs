/*
 * Small activation window: the constructor fills the read-only serial key box from
 * Form1.GetSerialKey, and Save writes the two typed keys, trimmed, under Form1.RegPath and closes.
 */
using System;
using System.Windows.Forms;

namespace DevelopTest
{
    /// <summary>
    /// Shows this machine's serial key and stores the activation key and the secret key that
    /// Form1.EnableTabs reads at the next start.
    /// </summary>
    public class FormActivation : Form
    {
        private Label lblSerialKey;
        private TextBox txtSerialKey;
        private Label lblActivationKey;
        private TextBox txtActivationKey;
        private Label lblSecretKey;
        private TextBox txtSecretKey;
        private Button btnSave;

        public FormActivation()
        {
            InitializeComponent();
            txtSerialKey.Text = Form1.GetSerialKey();
        }

        private void InitializeComponent()
        {
            this.lblSerialKey = new System.Windows.Forms.Label();
            this.txtSerialKey = new System.Windows.Forms.TextBox();
            this.lblActivationKey = new System.Windows.Forms.Label();
            this.txtActivationKey = new System.Windows.Forms.TextBox();
            this.lblSecretKey = new System.Windows.Forms.Label();
            this.txtSecretKey = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSerialKey
            // 
            this.lblSerialKey.Location = new System.Drawing.Point(12, 15);
            this.lblSerialKey.Name = "lblSerialKey";
            this.lblSerialKey.Size = new System.Drawing.Size(100, 20);
            this.lblSerialKey.Text = "Serial key";
            // 
            // txtSerialKey
            // 
            this.txtSerialKey.Location = new System.Drawing.Point(118, 12);
            this.txtSerialKey.Name = "txtSerialKey";
            this.txtSerialKey.ReadOnly = true;
            this.txtSerialKey.Size = new System.Drawing.Size(260, 20);
            this.txtSerialKey.TabIndex = 0;
            // 
            // lblActivationKey
            // 
            this.lblActivationKey.Location = new System.Drawing.Point(12, 45);
            this.lblActivationKey.Name = "lblActivationKey";
            this.lblActivationKey.Size = new System.Drawing.Size(100, 20);
            this.lblActivationKey.Text = "Activation key";
            // 
            // txtActivationKey
            // 
            this.txtActivationKey.Location = new System.Drawing.Point(118, 42);
            this.txtActivationKey.Name = "txtActivationKey";
            this.txtActivationKey.Size = new System.Drawing.Size(260, 20);
            this.txtActivationKey.TabIndex = 1;
            // 
            // lblSecretKey
            // 
            this.lblSecretKey.Location = new System.Drawing.Point(12, 75);
            this.lblSecretKey.Name = "lblSecretKey";
            this.lblSecretKey.Size = new System.Drawing.Size(100, 20);
            this.lblSecretKey.Text = "Secret key";
            // 
            // txtSecretKey
            // 
            this.txtSecretKey.Location = new System.Drawing.Point(118, 72);
            this.txtSecretKey.Name = "txtSecretKey";
            this.txtSecretKey.Size = new System.Drawing.Size(260, 20);
            this.txtSecretKey.TabIndex = 2;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(268, 104);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(110, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // FormActivation
            // 
            this.AcceptButton = this.btnSave;
            this.ClientSize = new System.Drawing.Size(392, 140);
            this.Controls.Add(this.lblSerialKey);
            this.Controls.Add(this.txtSerialKey);
            this.Controls.Add(this.lblActivationKey);
            this.Controls.Add(this.txtActivationKey);
            this.Controls.Add(this.lblSecretKey);
            this.Controls.Add(this.txtSecretKey);
            this.Controls.Add(this.btnSave);
            this.Name = "FormActivation";
            this.Text = "Activation";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Also runs on Enter, since the form's AcceptButton is this button; blank input is stored
        /// as an empty value, not skipped.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Read by EnableTabs at the next start, which checks them.
            cSimpleRegistry.WriteValue(Form1.RegPath, "ActivationKey", txtActivationKey.Text.Trim());
            cSimpleRegistry.WriteValue(Form1.RegPath, "SecretKey", txtSecretKey.Text.Trim());
            Close();
        }
    }
}
