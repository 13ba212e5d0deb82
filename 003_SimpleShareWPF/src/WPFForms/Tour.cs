/*
 * Runs a borderless, always-on-top guided tour that opens on a welcome screen and then pages
 * through eight steps. Load hides every tour control, so at first only the welcome icon, heading,
 * text and start button show. The start button (and the Restart Tour link) switch to step mode and
 * show step 1. The arrow images move the shared click counter, and SetPreview redraws the screen
 * for that step: steps 1 to 7 each show one preview image with a caption, and step 8 shows a
 * thanks screen. Closing through the cross image closes the form and, when the stored
 * configuration has no session cookie, starts the settings form's login flow.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SimpleShareWPF.Configuration;
using Settings = SimpleShareWPF.WPFForm.MS_Setting;

namespace SimpleShareWPF.WPFForms
{
    public class Tour : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel title_Bar;
        private System.Windows.Forms.PictureBox image_Cross;
        private System.Windows.Forms.Label lbl_Tiltle;
        private System.Windows.Forms.PictureBox image_LeftBtn;
        private System.Windows.Forms.PictureBox image_RightBtn;
        private System.Windows.Forms.PictureBox image_Previews1;
        private System.Windows.Forms.Label lbl_PreviewTitle;
        private System.Windows.Forms.Button btn_ClickTour;
        private System.Windows.Forms.PictureBox image_Previews2;
        private System.Windows.Forms.PictureBox image_Previews3;
        private System.Windows.Forms.PictureBox image_Previews4;
        private System.Windows.Forms.PictureBox image_Previews5;
        private System.Windows.Forms.PictureBox image_Icon;
        private System.Windows.Forms.Label lbl_Heading;
        private System.Windows.Forms.Label lbl_Text;
        private System.Windows.Forms.PictureBox image_Previews6;
        private System.Windows.Forms.PictureBox image_Icon_Thanks;
        private System.Windows.Forms.Label lbl_ThanksScreen;
        private System.Windows.Forms.LinkLabel lbl_StartTour;
        private System.Windows.Forms.PictureBox image_Previews7;

        public Tour()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Current tour step, from 1 to 8; the arrow handlers move it and Restart Tour resets it.
        /// </summary>
        int click = 1;

        /// <summary>
        /// Hides the welcome controls and shows the title, caption and right arrow; the left arrow
        /// stays hidden because step 1 has no previous step. sender and e are not read, so the
        /// Restart handler can pass null for both.
        /// </summary>
        private void btn_ClickTour_Click(object sender, EventArgs e)
        {
            
            image_Icon.Visible = false;
            lbl_Text.Visible = false;
            lbl_Heading.Visible = false;
            image_LeftBtn.Visible = false;
            image_RightBtn.Visible = true;
            lbl_Tiltle.Visible = true;
            lbl_PreviewTitle.Visible = true;
            btn_ClickTour.Visible = false;
            // Uses the literal 1 rather than the click field, so the screen is right even before
            // the caller resets click.
            SetPreview(1);
        }

        private void title_Bar_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Runs before the form first shows, hiding all step controls so that the welcome controls
        /// set up in InitializeComponent are all that appear.
        /// </summary>
        private void Tour_Load(object sender, EventArgs e)
        {
            image_Previews1.Visible = false; image_Previews2.Visible = false; image_Previews3.Visible = false;
            image_Previews4.Visible = false; image_Previews5.Visible = false; image_Previews6.Visible = false;
            image_LeftBtn.Visible = false; image_RightBtn.Visible = false; lbl_Tiltle.Visible = false;
            lbl_PreviewTitle.Visible = false; lbl_ThanksScreen.Visible = false; image_Icon_Thanks.Visible = false;
            lbl_StartTour.Visible = false;
        }

        /// <summary>
        /// Example: with click at 7, click becomes 8 and SetPreview(8) shows the thanks screen; the
        /// left-arrow test fails (8 is not below 8) and the right arrow is hidden. From 1, click
        /// becomes 2 and the left arrow appears.
        /// </summary>
        private void image_RightBtn_Click(object sender, EventArgs e)
        {
            if(click < 9)
            {
                click++;
                SetPreview(click);
            }

            if(click > 1 && click < 8)
            {
                image_LeftBtn.Visible = true;
            }

            // Hiding the right arrow at 8 is what stops further forward clicks from the UI, so the
            // counter stays at 8 or below.
            if (click == 8)
            {
                image_RightBtn.Visible = false;
            }

        }

        /// <summary>
        /// Each case sets the visibility of every preview image and of the thanks controls itself,
        /// so any step can follow any other without stale images showing. A value outside 1 to 8
        /// matches no case and leaves the screen unchanged.
        /// </summary>
        private void SetPreview(int click)
        {
            switch (click)
            {
                case 1:
                    image_Previews1.Visible = true; image_Previews2.Visible = false; image_Previews3.Visible = false;
                    image_Previews4.Visible = false; image_Previews5.Visible = false; image_Previews6.Visible = false;
                    lbl_ThanksScreen.Visible = false; image_Icon_Thanks.Visible = false; image_Previews7.Visible = false;
                    lbl_Tiltle.Visible = true; lbl_Tiltle.Visible = true; lbl_PreviewTitle.Visible = true;
                    lbl_StartTour.Visible = false;
                    lbl_PreviewTitle.Text = "Click on the SimpleShare shortcut to launch the client.";
                    break;

                case 2:
                    image_Previews1.Visible = false; image_Previews2.Visible = true; image_Previews3.Visible = false;
                    image_Previews4.Visible = false; image_Previews5.Visible = false; image_Previews6.Visible = false;
                    lbl_ThanksScreen.Visible = false; image_Icon_Thanks.Visible = false; image_Previews7.Visible = false;
                    lbl_Tiltle.Visible = true; lbl_Tiltle.Visible = true; lbl_PreviewTitle.Visible = true;
                    lbl_StartTour.Visible = false;
                    lbl_PreviewTitle.Text = "Click on the SimpleShare icon in the tray to get access to capture options, recently captured list and your account ";
                    break;

                case 3:
                    image_Previews1.Visible = false; image_Previews2.Visible = false; image_Previews3.Visible = true;
                    image_Previews4.Visible = false; image_Previews5.Visible = false; image_Previews6.Visible = false;
                    lbl_ThanksScreen.Visible = false; image_Icon_Thanks.Visible = false; image_Previews7.Visible = false;
                    lbl_Tiltle.Visible = true; lbl_Tiltle.Visible = true; lbl_PreviewTitle.Visible = true;
                    lbl_StartTour.Visible = false;
                    lbl_PreviewTitle.Text = "Hold and drag your mouse cursor to draw the region to be captured. You will see the X.Y coordinates of the region change as you move the mouse cursor which indicates the size of captured area.";
                    break;

                case 4:
                    image_Previews1.Visible = false; image_Previews2.Visible = false; image_Previews3.Visible = false;
                    image_Previews4.Visible = true; image_Previews5.Visible = false; image_Previews6.Visible = false;
                    lbl_ThanksScreen.Visible = false; image_Icon_Thanks.Visible = false; image_Previews7.Visible = false;
                    lbl_Tiltle.Visible = true; lbl_Tiltle.Visible = true; lbl_PreviewTitle.Visible = true;
                    lbl_StartTour.Visible = false;
                    lbl_PreviewTitle.Text = "Annotate on the captured region. Upload to FenroDor with just 1-click.";
                    break;

                case 5:
                    image_Previews1.Visible = false; image_Previews2.Visible = false; image_Previews3.Visible = false;
                    image_Previews4.Visible = false; image_Previews6.Visible = false; image_Previews5.Visible = true;
                    lbl_ThanksScreen.Visible = false; image_Previews7.Visible = false; image_Icon_Thanks.Visible = false;
                    lbl_Tiltle.Visible = true; lbl_Tiltle.Visible = true; lbl_PreviewTitle.Visible = true;
                    lbl_StartTour.Visible = false;
                    lbl_PreviewTitle.Text = "Get notified in real time once the upload to FenroDor is complete. The link to the uploaded image is already copied to the clipboard for you to share via IM, Feed or Email by just pasting it.";
                    break;

                case 6:
                    image_Previews1.Visible = false; image_Previews2.Visible = false; image_Previews3.Visible = false;
                    image_Previews4.Visible = false; image_Previews6.Visible = true; image_Previews5.Visible = false;
                    image_Previews7.Visible = false;
                    lbl_ThanksScreen.Visible = false; image_Icon_Thanks.Visible = false;
                    lbl_Tiltle.Visible = true; lbl_Tiltle.Visible = true; lbl_PreviewTitle.Visible = true;
                    lbl_StartTour.Visible = false;
                    lbl_PreviewTitle.Text = "Enter your FenroDor account details. If you don't have one, register for FREE.";
                    break;

                case 7:
                    image_Previews1.Visible = false; image_Previews2.Visible = false; image_Previews3.Visible = false;
                    image_Previews4.Visible = false; image_Previews6.Visible = false; image_Previews5.Visible = false; 
                    image_Previews7.Visible = true;
                    lbl_ThanksScreen.Visible = false; image_Icon_Thanks.Visible = false;
                    lbl_Tiltle.Visible = true; lbl_Tiltle.Visible = true; lbl_PreviewTitle.Visible = true;
                    lbl_StartTour.Visible = false;
                    lbl_PreviewTitle.Text = "Drag and Drop an image here, annotate on it and upload with 1-click.";
                    break;

                // The thanks screen hides the title and caption and also the left arrow, so from
                // here the only way on is Restart Tour or the cross. lbl_PreviewTitle.Text is left
                // as it was.
                case 8:
                    image_Previews1.Visible = false; image_Previews2.Visible = false; image_Previews3.Visible = false;
                    image_Previews4.Visible = false; image_Previews6.Visible = false; image_Previews5.Visible = false;
                    image_Previews7.Visible = false;
                    lbl_ThanksScreen.Visible = true; image_Icon_Thanks.Visible = true;
                    lbl_Tiltle.Visible = false; lbl_PreviewTitle.Visible = false;
                    image_LeftBtn.Visible = false;
                    lbl_StartTour.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Example: with click at 2, click becomes 1 and step 1 is shown; the right arrow is shown
        /// because 1 is below 8, and the left arrow is hidden because click is now 1. At 1 the
        /// guard leaves click unchanged.
        /// </summary>
        private void image_LeftBtn_Click(object sender, EventArgs e)
        {
            if (click > 1)
            {
                click--;
                SetPreview(click);
            }

            if (click < 8)
            {
                image_RightBtn.Visible = true;
            }

            if(click == 1)
            {
                image_LeftBtn.Visible = false;
            }
        }

        private void image_Cross_Click(object sender, EventArgs e)
        {
            CloseTour();
        }

        /// <summary>
        /// Reads the AppConfig singleton after closing; SessionCookie must not be null, because its
        /// Length is read directly.
        /// </summary>
        void CloseTour()
        {
            Close();

            AppConfig c = AppConfig.GetInstance();

            String uname = c.UserName, Email = c.Email, SessionCookie = c.SessionCookie;

            // An empty session cookie is the case that leads to a new settings form and a call to
            // pre_Login.
            if(SessionCookie.Length == 0)
            {
                Settings obj = new Settings();

                if(obj != null)
                {
                    // Init is called before pre_Login on the new settings object.
                    obj.Init();
                }

                obj.pre_Login();
            }
        }

        /// <summary>
        /// Reuses the start button's handler to return to step 1, which also hides the thanks
        /// screen controls through SetPreview(1).
        /// </summary>
        private void lbl_StartTour_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            btn_ClickTour_Click(null, null);
            // Resets the counter so that the next arrow click moves from step 1 rather than from
            // step 8.
            click = 1;
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the welcome icon, heading, text and start button as visible. The arrow images,
        /// preview images, caption and thanks icon are set hidden here, so only Tour_Load and
        /// SetPreview change their visibility afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Tour));
            this.title_Bar = new System.Windows.Forms.Panel();
            this.image_Cross = new System.Windows.Forms.PictureBox();
            this.lbl_Tiltle = new System.Windows.Forms.Label();
            this.image_LeftBtn = new System.Windows.Forms.PictureBox();
            this.image_RightBtn = new System.Windows.Forms.PictureBox();
            this.image_Previews1 = new System.Windows.Forms.PictureBox();
            this.lbl_PreviewTitle = new System.Windows.Forms.Label();
            this.btn_ClickTour = new System.Windows.Forms.Button();
            this.image_Previews2 = new System.Windows.Forms.PictureBox();
            this.image_Previews3 = new System.Windows.Forms.PictureBox();
            this.image_Previews4 = new System.Windows.Forms.PictureBox();
            this.image_Previews5 = new System.Windows.Forms.PictureBox();
            this.image_Icon = new System.Windows.Forms.PictureBox();
            this.lbl_Heading = new System.Windows.Forms.Label();
            this.lbl_Text = new System.Windows.Forms.Label();
            this.image_Previews6 = new System.Windows.Forms.PictureBox();
            this.image_Icon_Thanks = new System.Windows.Forms.PictureBox();
            this.lbl_ThanksScreen = new System.Windows.Forms.Label();
            this.lbl_StartTour = new System.Windows.Forms.LinkLabel();
            this.image_Previews7 = new System.Windows.Forms.PictureBox();
            this.title_Bar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.image_Cross)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_LeftBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_RightBtn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Icon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Icon_Thanks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews7)).BeginInit();
            this.SuspendLayout();
            //
            // title_Bar
            //
            this.title_Bar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(248)))), ((int)(((byte)(248)))));
            this.title_Bar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.title_Bar.Controls.Add(this.image_Cross);
            this.title_Bar.Controls.Add(this.lbl_Tiltle);
            this.title_Bar.Location = new System.Drawing.Point(-12, -2);
            this.title_Bar.Name = "title_Bar";
            this.title_Bar.Size = new System.Drawing.Size(775, 36);
            this.title_Bar.TabIndex = 1;
            this.title_Bar.Paint += new System.Windows.Forms.PaintEventHandler(this.title_Bar_Paint);
            //
            // image_Cross
            //
            this.image_Cross.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("image_Cross.BackgroundImage")));
            this.image_Cross.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.image_Cross.Location = new System.Drawing.Point(728, 0);
            this.image_Cross.Name = "image_Cross";
            this.image_Cross.Size = new System.Drawing.Size(36, 31);
            this.image_Cross.TabIndex = 1;
            this.image_Cross.TabStop = false;
            this.image_Cross.Click += new System.EventHandler(this.image_Cross_Click);
            //
            // lbl_Tiltle
            //
            this.lbl_Tiltle.AutoSize = true;
            this.lbl_Tiltle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Tiltle.Location = new System.Drawing.Point(14, 9);
            this.lbl_Tiltle.Name = "lbl_Tiltle";
            this.lbl_Tiltle.Size = new System.Drawing.Size(188, 16);
            this.lbl_Tiltle.TabIndex = 0;
            this.lbl_Tiltle.Text = "SimpleShare by FenroDor";
            //
            // image_LeftBtn
            //
            this.image_LeftBtn.Image = ((System.Drawing.Image)(resources.GetObject("image_LeftBtn.Image")));
            this.image_LeftBtn.Location = new System.Drawing.Point(48, 221);
            this.image_LeftBtn.Name = "image_LeftBtn";
            this.image_LeftBtn.Size = new System.Drawing.Size(38, 37);
            this.image_LeftBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.image_LeftBtn.TabIndex = 16;
            this.image_LeftBtn.TabStop = false;
            this.image_LeftBtn.Visible = false;
            this.image_LeftBtn.Click += new System.EventHandler(this.image_LeftBtn_Click);
            //
            // image_RightBtn
            //
            this.image_RightBtn.Image = ((System.Drawing.Image)(resources.GetObject("image_RightBtn.Image")));
            this.image_RightBtn.Location = new System.Drawing.Point(652, 221);
            this.image_RightBtn.Name = "image_RightBtn";
            this.image_RightBtn.Size = new System.Drawing.Size(38, 37);
            this.image_RightBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.image_RightBtn.TabIndex = 15;
            this.image_RightBtn.TabStop = false;
            this.image_RightBtn.Visible = false;
            this.image_RightBtn.Click += new System.EventHandler(this.image_RightBtn_Click);
            //
            // image_Previews1
            //
            this.image_Previews1.Image = ((System.Drawing.Image)(resources.GetObject("image_Previews1.Image")));
            this.image_Previews1.Location = new System.Drawing.Point(123, 130);
            this.image_Previews1.Name = "image_Previews1";
            this.image_Previews1.Size = new System.Drawing.Size(489, 293);
            this.image_Previews1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.image_Previews1.TabIndex = 13;
            this.image_Previews1.TabStop = false;
            this.image_Previews1.Visible = false;
            //
            // lbl_PreviewTitle
            //
            this.lbl_PreviewTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_PreviewTitle.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_PreviewTitle.ForeColor = System.Drawing.Color.Black;
            this.lbl_PreviewTitle.Location = new System.Drawing.Point(27, 48);
            this.lbl_PreviewTitle.Name = "lbl_PreviewTitle";
            this.lbl_PreviewTitle.Size = new System.Drawing.Size(719, 69);
            this.lbl_PreviewTitle.TabIndex = 14;
            this.lbl_PreviewTitle.Text = "Get notified in real time once the upload to FenroDor is complete. The link to the uploaded image is already copied to the clipboard for you to share via IM, Feed or Email by just pasting it.";
            this.lbl_PreviewTitle.Visible = false;
            //
            // btn_ClickTour
            //
            this.btn_ClickTour.BackColor = System.Drawing.Color.Orange;
            this.btn_ClickTour.FlatAppearance.BorderSize = 0;
            this.btn_ClickTour.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_ClickTour.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_ClickTour.ForeColor = System.Drawing.Color.White;
            this.btn_ClickTour.Location = new System.Drawing.Point(527, 441);
            this.btn_ClickTour.Name = "btn_ClickTour";
            this.btn_ClickTour.Size = new System.Drawing.Size(212, 45);
            this.btn_ClickTour.TabIndex = 12;
            this.btn_ClickTour.TabStop = false;
            this.btn_ClickTour.Text = "TAKE THE GUIDED TOUR";
            this.btn_ClickTour.UseVisualStyleBackColor = false;
            this.btn_ClickTour.Click += new System.EventHandler(this.btn_ClickTour_Click);
            //
            // image_Previews2
            //
            this.image_Previews2.Image = ((System.Drawing.Image)(resources.GetObject("image_Previews2.Image")));
            this.image_Previews2.Location = new System.Drawing.Point(123, 132);
            this.image_Previews2.Name = "image_Previews2";
            this.image_Previews2.Size = new System.Drawing.Size(489, 293);
            this.image_Previews2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.image_Previews2.TabIndex = 17;
            this.image_Previews2.TabStop = false;
            this.image_Previews2.Visible = false;
            //
            // image_Previews3
            //
            this.image_Previews3.Image = ((System.Drawing.Image)(resources.GetObject("image_Previews3.Image")));
            this.image_Previews3.Location = new System.Drawing.Point(123, 133);
            this.image_Previews3.Name = "image_Previews3";
            this.image_Previews3.Size = new System.Drawing.Size(489, 293);
            this.image_Previews3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.image_Previews3.TabIndex = 18;
            this.image_Previews3.TabStop = false;
            this.image_Previews3.Visible = false;
            //
            // image_Previews4
            //
            this.image_Previews4.Image = ((System.Drawing.Image)(resources.GetObject("image_Previews4.Image")));
            this.image_Previews4.Location = new System.Drawing.Point(123, 133);
            this.image_Previews4.Name = "image_Previews4";
            this.image_Previews4.Size = new System.Drawing.Size(489, 293);
            this.image_Previews4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.image_Previews4.TabIndex = 19;
            this.image_Previews4.TabStop = false;
            this.image_Previews4.Visible = false;
            //
            // image_Previews5
            //
            this.image_Previews5.Image = ((System.Drawing.Image)(resources.GetObject("image_Previews5.Image")));
            this.image_Previews5.Location = new System.Drawing.Point(123, 133);
            this.image_Previews5.Name = "image_Previews5";
            this.image_Previews5.Size = new System.Drawing.Size(489, 293);
            this.image_Previews5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.image_Previews5.TabIndex = 20;
            this.image_Previews5.TabStop = false;
            this.image_Previews5.Visible = false;
            //
            // image_Icon
            //
            this.image_Icon.Image = ((System.Drawing.Image)(resources.GetObject("image_Icon.Image")));
            this.image_Icon.Location = new System.Drawing.Point(141, 156);
            this.image_Icon.Name = "image_Icon";
            this.image_Icon.Size = new System.Drawing.Size(66, 68);
            this.image_Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.image_Icon.TabIndex = 21;
            this.image_Icon.TabStop = false;
            //
            // lbl_Heading
            //
            this.lbl_Heading.AutoSize = true;
            this.lbl_Heading.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Heading.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Heading.Location = new System.Drawing.Point(220, 162);
            this.lbl_Heading.Name = "lbl_Heading";
            this.lbl_Heading.Size = new System.Drawing.Size(335, 22);
            this.lbl_Heading.TabIndex = 22;
            this.lbl_Heading.Text = "Welcome to SimpleShare Take a Tour!";
            //
            // lbl_Text
            //
            this.lbl_Text.AutoSize = true;
            this.lbl_Text.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Text.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Text.ForeColor = System.Drawing.Color.Gray;
            this.lbl_Text.Location = new System.Drawing.Point(221, 196);
            this.lbl_Text.Name = "lbl_Text";
            this.lbl_Text.Size = new System.Drawing.Size(190, 18);
            this.lbl_Text.TabIndex = 23;
            this.lbl_Text.Text = "Capture. Comment. Share";
            //
            // image_Previews6
            //
            this.image_Previews6.Image = ((System.Drawing.Image)(resources.GetObject("image_Previews6.Image")));
            this.image_Previews6.Location = new System.Drawing.Point(123, 130);
            this.image_Previews6.Name = "image_Previews6";
            this.image_Previews6.Size = new System.Drawing.Size(489, 296);
            this.image_Previews6.TabIndex = 24;
            this.image_Previews6.TabStop = false;
            this.image_Previews6.Visible = false;
            //
            // image_Icon_Thanks
            //
            this.image_Icon_Thanks.Image = ((System.Drawing.Image)(resources.GetObject("image_Icon_Thanks.Image")));
            this.image_Icon_Thanks.Location = new System.Drawing.Point(314, 152);
            this.image_Icon_Thanks.Name = "image_Icon_Thanks";
            this.image_Icon_Thanks.Size = new System.Drawing.Size(126, 128);
            this.image_Icon_Thanks.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.image_Icon_Thanks.TabIndex = 25;
            this.image_Icon_Thanks.TabStop = false;
            this.image_Icon_Thanks.Visible = false;
            //
            // lbl_ThanksScreen
            //
            this.lbl_ThanksScreen.AutoSize = true;
            this.lbl_ThanksScreen.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_ThanksScreen.Location = new System.Drawing.Point(202, 290);
            this.lbl_ThanksScreen.Name = "lbl_ThanksScreen";
            this.lbl_ThanksScreen.Size = new System.Drawing.Size(395, 22);
            this.lbl_ThanksScreen.TabIndex = 26;
            this.lbl_ThanksScreen.Text = "Thanks for using SimpleShare by FenroDor";
            //
            // lbl_StartTour
            //
            this.lbl_StartTour.AutoSize = true;
            this.lbl_StartTour.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_StartTour.LinkColor = System.Drawing.Color.RoyalBlue;
            this.lbl_StartTour.Location = new System.Drawing.Point(655, 467);
            this.lbl_StartTour.Name = "lbl_StartTour";
            this.lbl_StartTour.Size = new System.Drawing.Size(91, 18);
            this.lbl_StartTour.TabIndex = 27;
            this.lbl_StartTour.TabStop = true;
            this.lbl_StartTour.Text = "Restart Tour";
            this.lbl_StartTour.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbl_StartTour_LinkClicked);
            //
            // image_Previews7
            //
            this.image_Previews7.Image = ((System.Drawing.Image)(resources.GetObject("image_Previews7.Image")));
            this.image_Previews7.Location = new System.Drawing.Point(123, 129);
            this.image_Previews7.Name = "image_Previews7";
            this.image_Previews7.Size = new System.Drawing.Size(489, 296);
            this.image_Previews7.TabIndex = 28;
            this.image_Previews7.TabStop = false;
            this.image_Previews7.Visible = false;
            //
            // Tour
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.ClientSize = new System.Drawing.Size(755, 497);
            this.Controls.Add(this.image_Previews7);
            this.Controls.Add(this.lbl_StartTour);
            this.Controls.Add(this.lbl_ThanksScreen);
            this.Controls.Add(this.image_Icon_Thanks);
            this.Controls.Add(this.image_Previews6);
            this.Controls.Add(this.lbl_Text);
            this.Controls.Add(this.lbl_Heading);
            this.Controls.Add(this.image_Icon);
            this.Controls.Add(this.image_LeftBtn);
            this.Controls.Add(this.image_RightBtn);
            this.Controls.Add(this.lbl_PreviewTitle);
            this.Controls.Add(this.btn_ClickTour);
            this.Controls.Add(this.title_Bar);
            this.Controls.Add(this.image_Previews5);
            this.Controls.Add(this.image_Previews4);
            this.Controls.Add(this.image_Previews3);
            this.Controls.Add(this.image_Previews2);
            this.Controls.Add(this.image_Previews1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Tour";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Tour";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Tour_Load);
            this.title_Bar.ResumeLayout(false);
            this.title_Bar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.image_Cross)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_LeftBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_RightBtn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Icon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Icon_Thanks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.image_Previews7)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
