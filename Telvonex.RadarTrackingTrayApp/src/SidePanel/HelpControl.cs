/*
 * Builds, in its constructor, a fixed row with a help icon and wrapping grey text that tells the
 * user how to start a radar group.
 */
using System.Drawing;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
    /// <summary>
    /// Placeholder row shown in the side panel while there are no groups.
    /// </summary>
    public class HelpControl : TableLayoutRowControl
    {
        public HelpControl()
        {
            InitializeComponent();
        }

        #region Windows Forms Designer generated code

        private PictureBox pictureBox;
        private Label label;

        /// <summary>
        /// The label is anchored left and right, so it stretches when the row is widened.
        /// </summary>
        private void InitializeComponent()
        {
            pictureBox = new PictureBox();
            label = new Label();
            ((System.ComponentModel.ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            // 
            // pictureBox
            // 
            pictureBox.Image = Resources.Help_32x32;
            pictureBox.Location = new Point(10, 10);
            pictureBox.Name = "pictureBox";
            pictureBox.Size = new Size(33, 33);
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox.TabStop = false;
            // 
            // label
            // 
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label.ForeColor = TelvonexColors.Grey7;
            label.Location = new Point(53, 10);
            label.Name = "label";
            label.Size = new Size(250, 50);
            label.Text = "There are no radar groups yet. Click \"Create group\" to add a group, then add its radar and cameras.";
            // 
            // HelpControl
            // 
            BackColor = TelvonexColors.Grey2;
            Controls.Add(pictureBox);
            Controls.Add(label);
            Name = "HelpControl";
            Size = new Size(313, 70);
            ((System.ComponentModel.ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
