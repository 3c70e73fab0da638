/*
 * A one-row panel offering to add a new device: clicking either the add button or the link label
 * raises OnClose with OK.
 */
using System;
using System.Windows.Forms;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit
{
	public sealed partial class LinkPanel : UserControl, IDialogPanel
	{
		public LinkPanel(TrackerUnitType targetUnitType)
		{
			InitializeComponent();
			this.BackColor = TelvonexColors.Grey2;

			linkLabel.LinkBehavior = LinkBehavior.NeverUnderline;
			linkLabel.LinkColor = TelvonexColors.Blue4;
			linkLabel.ActiveLinkColor = TelvonexColors.Blue5;

			// Tints the icon to the link color; hover and press backgrounds equal the panel color,
			// so the flat button shows no highlight.
			button.Image = ImageManipulator.Colorize(button.Image, TelvonexColors.Blue4);
			button.FlatAppearance.MouseOverBackColor = this.BackColor;
			button.FlatAppearance.MouseDownBackColor = this.BackColor;
			// Any type other than Radar, including FusedUnit, gets the camera wording.
			linkLabel.Text = targetUnitType == TrackerUnitType.Radar
				? Resources.NewRadarLinkLabel
				: Resources.NewCameraLinkLabel;
		}

		public event DialogPanelCloseHandler? OnClose;

		private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnClose?.Invoke(this, new DialogPanelCloseArgs(DialogResult.OK));
		}

		private void Button_Click(object sender, EventArgs e)
		{
			OnClose?.Invoke(this, new DialogPanelCloseArgs(DialogResult.OK));
		}
	}
}
