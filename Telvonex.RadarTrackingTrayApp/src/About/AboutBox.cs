using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.About
{
    /// <summary>
    /// Shows product, version and copyright. In progress mode it has no close button and shows a
    /// running progress bar instead of the OK button; the import closes it when done.
    /// </summary>
    public sealed class AboutBox : Form
    {
        public AboutBox(bool isProgress)
        {
            InitializeComponent();

            // For example, the title is the product name in progress mode and "About " plus the
            // product name otherwise.
            Text = isProgress ? Resources.ProductName : "About " + Resources.ProductName;
            productLabel.Text = AssemblyProduct;
            versionLabel.Text = isProgress ? "Importing configuration..." : "Version " + AssemblyVersion;
            copyrightLabel.Text = isProgress ? string.Empty : AssemblyCopyright;
            ControlBox = !isProgress;
            progressBar.Visible = isProgress;
            okButton.Visible = !isProgress;
            okButton.ApplyDefaultStyles();
        }

        /// <summary>
        /// Gets the version of the assembly.
        /// </summary>
        public Version AssemblyVersion
        {
            // Reads the version from the assembly's name. When it is concatenated into the label,
            // Version.ToString() prints every component that is set.
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// Gets the product of the program.
        /// </summary>
        public string AssemblyProduct
        {
            get
            {
                // Passing false skips inherited attributes; only the first match is used.
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If the attribute is absent, an empty label is shown instead of an exception
                // being thrown.
                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// Gets the copyright information of the assembly.
        /// </summary>
        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        #region Windows Forms Designer generated code

        private PictureBox logoPictureBox;
        private Label productLabel;
        private Label versionLabel;
        private Label copyrightLabel;
        /// <summary>
        /// The marquee style keeps the bar animating without the code ever setting a progress
        /// value.
        /// </summary>
        private ProgressBar progressBar;
        /// <summary>
        /// This button is both the accept and cancel button with result OK, so Enter and Esc both
        /// close the dialog with OK.
        /// </summary>
        private Button okButton;

        /// <summary>
        /// Builds a fixed 420×140 dialog. The progress bar (x 100–400) and the OK button (x
        /// 325–400) overlap at the bottom right, which works because the constructor makes only one
        /// of them visible.
        /// </summary>
        private void InitializeComponent()
        {
            logoPictureBox = new PictureBox();
            productLabel = new Label();
            versionLabel = new Label();
            copyrightLabel = new Label();
            progressBar = new ProgressBar();
            okButton = new Button();
            ((System.ComponentModel.ISupportInitialize)logoPictureBox).BeginInit();
            SuspendLayout();
            // 
            // logoPictureBox
            // 
            logoPictureBox.Image = Resources.Logo;
            logoPictureBox.Location = new Point(20, 20);
            logoPictureBox.Name = "logoPictureBox";
            logoPictureBox.Size = new Size(64, 64);
            logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            logoPictureBox.TabStop = false;
            // 
            // productLabel
            // 
            productLabel.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            productLabel.ForeColor = TelvonexColors.Grey8;
            productLabel.Location = new Point(100, 20);
            productLabel.Name = "productLabel";
            productLabel.Size = new Size(300, 22);
            // 
            // versionLabel
            // 
            versionLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            versionLabel.ForeColor = TelvonexColors.Grey7;
            versionLabel.Location = new Point(100, 46);
            versionLabel.Name = "versionLabel";
            versionLabel.Size = new Size(300, 18);
            // 
            // copyrightLabel
            // 
            copyrightLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            copyrightLabel.ForeColor = TelvonexColors.Grey7;
            copyrightLabel.Location = new Point(100, 66);
            copyrightLabel.Name = "copyrightLabel";
            copyrightLabel.Size = new Size(300, 18);
            // 
            // progressBar
            // 
            progressBar.Location = new Point(100, 100);
            progressBar.MarqueeAnimationSpeed = 30;
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(300, 16);
            progressBar.Style = ProgressBarStyle.Marquee;
            // 
            // okButton
            // 
            okButton.DialogResult = DialogResult.OK;
            okButton.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            okButton.Location = new Point(325, 96);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 26);
            okButton.TabIndex = 0;
            okButton.Text = "OK";
            // 
            // AboutBox
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            CancelButton = okButton;
            ClientSize = new Size(420, 140);
            Controls.Add(logoPictureBox);
            Controls.Add(productLabel);
            Controls.Add(versionLabel);
            Controls.Add(copyrightLabel);
            Controls.Add(progressBar);
            Controls.Add(okButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = Resources.TrayIcon;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBox";
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)logoPictureBox).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
