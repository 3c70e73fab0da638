/*
 * A table layout panel with double buffering turned on right after its component container is
 * created; Dispose releases that container only when called with disposing true.
 */
#nullable enable
using System.ComponentModel;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Controls
{
    public sealed class DoubleBufferedTableLayoutPanel : TableLayoutPanel
    {
        private IContainer? components;

        public DoubleBufferedTableLayoutPanel()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
