/*
 * Shows a fixed-size About dialog with a logo, a title, license text and a clickable link. The
 * constructor builds the controls, gets the shared Language instance and replaces the caption and
 * license text with localized strings. Clicking the link marks it visited and passes its text to
 * Process.Start. If that call throws, a localized error box appears instead.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;


namespace SimpleShareWPF
{

    public class AboutForm : Form
    {
        private System.ComponentModel.Container components = null;
        private LinkLabel linkLblLicense;
        private Label lblLicense;
        private Label lblTitle;
        private PictureBox pictureBox1;
        /// <summary>
        /// Assigned in the constructor; openLink and updateUI both read it, so it must be set
        /// before either runs.
        /// </summary>
        private Language lang;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Komponentendesigner-generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblLicense = new System.Windows.Forms.Label();
            this.linkLblLicense = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            //
            // lblTitle
            //
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(117, 15);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(227, 19);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "SimpleShare by FenroDor 0.0.2";
            this.lblTitle.Click += new System.EventHandler(this.lblTitle_Click);
            //
            // lblLicense
            //
            this.lblLicense.Location = new System.Drawing.Point(117, 34);
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.Size = new System.Drawing.Size(265, 68);
            this.lblLicense.TabIndex = 3;
            this.lblLicense.Text = "Copyright (C) 2007 Jane Doe, John Roe";
            //
            // linkLblLicense
            //
            this.linkLblLicense.Location = new System.Drawing.Point(117, 65);
            this.linkLblLicense.Name = "linkLblLicense";
            this.linkLblLicense.Size = new System.Drawing.Size(265, 23);
            this.linkLblLicense.TabIndex = 5;
            this.linkLblLicense.TabStop = true;
            this.linkLblLicense.Text = "http://www.fenrodor.com";
            this.linkLblLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelClicked);
            //
            // pictureBox1
            //
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(6, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 86);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            //
            // AboutForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(406, 121);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.linkLblLicense);
            this.Controls.Add(this.lblLicense);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AboutForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private void LinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The cast holds because this handler is wired only to linkLblLicense in
            // InitializeComponent.
            openLink((LinkLabel)sender);
        }

        /// <summary>
        /// The link's visible Text is the launch target, so changing that text changes what gets
        /// opened.
        /// </summary>
        private void openLink(LinkLabel link)
        {
            try
            {
                // Set before Start, so the link stays marked visited even when launching fails.
                link.LinkVisited = true;
                System.Diagnostics.Process.Start(link.Text);
            }
            catch (Exception)
            {
                MessageBox.Show(lang.GetString("error_openlink"), lang.GetString("error"));
            }
        }

        public AboutForm()
        {
            InitializeComponent();
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            lblTitle.Text = "SimpleShare by FenroDor 1.0.9";

            // updateUI must follow both InitializeComponent and this assignment; it touches the
            // controls and lang.
            lang = Language.GetInstance();
            updateUI();
        }

        private void updateUI()
        {
            this.Text = lang.GetString("about_title");
            lblLicense.Text = lang.GetString("about_license");
        }

        private void lblTitle_Click(object sender, EventArgs e)
        {
           
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }
    }

}
