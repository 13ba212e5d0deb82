/*
 * Shows a window with a link to the URL passed to the constructor, which the user can open in a
 * browser through Utilityhelper.Browser, copy to the clipboard or dismiss. The constructor builds
 * the controls, stores the URL in a field that both link handlers read, and opens the window
 * itself with the non-blocking Show, so callers need not show it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    public class Messagebox_CustomDialog : Form
    {
        #region Designer
        private IContainer components = null;
        private System.Windows.Forms.Button ok;
        private System.Windows.Forms.Label Message;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.LinkLabel SimpleShare_URL;
        private System.Windows.Forms.Button Copylink;

        /// <summary>
        /// Frees the designer container only on an explicit dispose, not during finalization, then
        /// lets the base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Messagebox_CustomDialog));
            this.ok = new System.Windows.Forms.Button();
            this.Message =  new Label(); 
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.SimpleShare_URL = new System.Windows.Forms.LinkLabel();
            this.Copylink = new System.Windows.Forms.Button();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();

           // ok 
            this.ok.Location = new System.Drawing.Point(462, 113);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(70, 23);
            this.ok.TabIndex = 0;
            this.ok.Text = "Ok";
            this.ok.UseVisualStyleBackColor = true;
            this.ok.Click += new System.EventHandler(this.ok_Click);
        
           // Message
            this.Message.AutoSize = true;
            this.Message.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Message.Location = new System.Drawing.Point(8, 11);
            this.Message.Name = "Message";
            this.Message.Size = new System.Drawing.Size(359, 16);
            this.Message.TabIndex = 3;
            this.Message.Text = "Your capture has been sent and the link is ready to be pasted";

           // groupBox
            this.groupBox.Controls.Add(this.SimpleShare_URL);
            this.groupBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox.Location = new System.Drawing.Point(8, 36);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(524, 72);
            this.groupBox.TabIndex = 4;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "Image Link";
            // linkLabel
            this.SimpleShare_URL.Location = new System.Drawing.Point(6, 20);
            this.SimpleShare_URL.Name = "SimpleShare_URL";
            this.SimpleShare_URL.Size = new System.Drawing.Size(512, 43);
            this.SimpleShare_URL.TabIndex = 0;
            this.SimpleShare_URL.TabStop = true;
            this.SimpleShare_URL.Text = "link";
            this.SimpleShare_URL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SimpleShare_URL_LinkClicked);

            // Copy link
            this.Copylink.Location = new System.Drawing.Point(381, 113);
            this.Copylink.Name = "Copylink";
            this.Copylink.Size = new System.Drawing.Size(75, 23);
            this.Copylink.TabIndex = 5;
            this.Copylink.Text = "Copy Link";
            this.Copylink.UseVisualStyleBackColor = true;
            this.Copylink.Click += new System.EventHandler(this.Copylink_Click);

          // dialogform
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ClientSize = new System.Drawing.Size(540, 140);
            this.Controls.Add(this.Copylink);
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.Message);
            this.Controls.Add(this.ok);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Messagebox_CustomDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SimpleShare by FenroDor";
            groupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Designer

        /// <summary>
        /// Set once by the constructor; the handlers read this field, not the label text.
        /// </summary>
        private string URL  = string.Empty;  

        #region Constructors
        public Messagebox_CustomDialog(string URL)
        {
            InitializeComponent();
            this.URL = URL;
            SimpleShare_URL.Text = URL;
            Show();
        }
        #endregion Constructors

        #region Eventhandlers
        /// <summary>
        /// Close the dialog
        /// </summary>
        /// <param name="sender">Object control</param>
        /// <param name="e">Eventargs</param>
        private void ok_Click(object sender, EventArgs e)
        {
            Close();  
        }
   
        /// <summary>
        /// Launching the SS link in browser
        /// </summary>
        /// <param name="sender">Object control</param>
        /// <param name="e">Eventargs</param>
        private void SimpleShare_URL_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Utilityhelper.Browser(URL);
        }

        /// <summary>
        /// Copies the link to clipboard
        /// </summary>
        /// <param name="sender">Object control</param>
        /// <param name="e">Eventargs</param>
        private void Copylink_Click(object sender, EventArgs e)
        {
           // Clipboard.SetText throws on a null or empty string, so such a URL fails here.
           Clipboard.SetText(URL);
        }
        #endregion Eventhandlers
    }
}
