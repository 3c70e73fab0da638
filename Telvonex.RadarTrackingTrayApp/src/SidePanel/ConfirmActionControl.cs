/*
 * Provides a side-panel row that shows a warning icon, a message and Yes and No buttons. Each
 * button raises OnClose with DialogResult.Yes or DialogResult.No. The row does not remove itself;
 * whoever listens to OnClose decides what happens next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
    /// <summary>
    /// Side-panel row asking a yes/no question. It closes with DialogResult.Yes or No.
    /// </summary>
    public class ConfirmActionControl : TableLayoutRowControl, IDialogPanel
    {
        public ConfirmActionControl(string message)
        {
            InitializeComponent();
            label.Text = message;
            // Only Yes gets the default button styling; No keeps the flat designer style and so
            // looks secondary.
            yesButton.ApplyDefaultStyles();
        }

        public event DialogPanelCloseHandler OnClose;

        private void YesButton_Click(object sender, EventArgs e)
        {
            OnClose?.Invoke(this, new DialogPanelCloseArgs(DialogResult.Yes));
        }

        private void NoButton_Click(object sender, EventArgs e)
        {
            OnClose?.Invoke(this, new DialogPanelCloseArgs(DialogResult.No));
        }

        #region Windows Forms Designer generated code

        private PictureBox pictureBox;
        private Label label;
        private Button yesButton;
        private Button noButton;

        private void InitializeComponent()
        {
            pictureBox = new PictureBox();
            label = new Label();
            yesButton = new Button();
            noButton = new Button();
            ((System.ComponentModel.ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            // 
            // pictureBox
            // 
            pictureBox.Image = Resources.Warning_32x32;
            pictureBox.Location = new Point(10, 8);
            pictureBox.Name = "pictureBox";
            pictureBox.Size = new Size(33, 33);
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox.TabStop = false;
            // 
            // label
            // 
            label.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label.ForeColor = TelvonexColors.Grey7;
            label.Location = new Point(53, 8);
            label.Name = "label";
            label.Size = new Size(250, 33);
            label.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // yesButton
            // 
            yesButton.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            yesButton.Location = new Point(53, 46);
            yesButton.Name = "yesButton";
            yesButton.Size = new Size(75, 26);
            yesButton.TabIndex = 0;
            yesButton.Text = "Yes";
            yesButton.Click += YesButton_Click;
            // 
            // noButton
            // 
            noButton.FlatStyle = FlatStyle.Flat;
            noButton.FlatAppearance.BorderColor = TelvonexColors.Grey6;
            noButton.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            noButton.ForeColor = TelvonexColors.Grey7;
            noButton.Location = new Point(134, 46);
            noButton.Name = "noButton";
            noButton.Size = new Size(75, 26);
            noButton.TabIndex = 1;
            noButton.Text = "No";
            noButton.Click += NoButton_Click;
            // 
            // ConfirmActionControl
            // 
            BackColor = TelvonexColors.Yellow4;
            Controls.Add(pictureBox);
            Controls.Add(label);
            Controls.Add(yesButton);
            Controls.Add(noButton);
            Name = "ConfirmActionControl";
            Size = new Size(313, 82);
            ((System.ComponentModel.ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
