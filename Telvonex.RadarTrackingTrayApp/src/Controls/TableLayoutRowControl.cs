using System.ComponentModel;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Controls
{
    /// <summary>
    /// Base for rows in table layouts. The constructor is protected, so only derived rows are
    /// created.
    /// </summary>
    public class TableLayoutRowControl : UserControl
    {
        #region Lifetime and deletion
        /// <summary>
        /// Default constructor - it is protected here so that only derived classes
        /// of this control can be instantiated
        /// </summary>
        protected TableLayoutRowControl()
        {
            // The zero Margin set here lets rows sit flush against each other in a table layout.
            InitializeComponent();
        }
        /// <summary>
        /// Called by UI engine (WinForms) when a paint event is received
        /// </summary>
        /// <param name="e">Paint event arguments</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Fills only the clip rectangle with BackColor, so only the invalidated area is
            // repainted.
            using (var backBrush = new System.Drawing.SolidBrush(BackColor))
                e.Graphics.FillRectangle(backBrush, e.ClipRectangle);
        }

        /// <summary>
        /// Releases the resources used by the control
        /// </summary>
        /// <param name="disposing">true to release managed resources</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TableLayoutRowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TableLayoutRowControl";
            this.Size = new System.Drawing.Size(633, 45);
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields
        /// <summary>
        /// Container for designer components
        /// </summary>
        private IContainer components;
        #endregion
    }
}
