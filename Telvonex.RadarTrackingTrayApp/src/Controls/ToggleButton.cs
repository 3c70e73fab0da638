/*
 * An icon button that flips a checked flag on each enabled click and shows one of four images,
 * chosen by the checked and enabled states.
 */
using System;
using Telvonex.RadarTrackingTrayApp.Properties;

namespace Telvonex.RadarTrackingTrayApp.Controls
{

    /// <summary>
    /// Custom widget for the Toggle flow widget
    /// </summary>
    internal sealed class ToggleButton : IconButton
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ToggleButton()
        {
            this.TabStop = true;
            // Shows the unchecked image at start, since isChecked begins false.
            UpdateIcon();
        }

        public event EventHandler OnValueChanged;

        /// <summary>
        /// The Checked/Unchecked state of the button.
        /// </summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                // Setting Checked in code only swaps the image; OnValueChanged is raised by clicks
                // alone.
                isChecked = value;
                UpdateIcon();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (!Enabled)
            {
                return;
            }
            // The flag flips before the base click and the event, so their handlers already see
            // the new state.
            Checked = !Checked;
            base.OnClick(e);
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Refreshing the icon here keeps the disabled images in step whenever Enabled changes.
            UpdateIcon();
            base.OnEnabledChanged(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            //Button doesn't have hover behaviour
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            //Button doesn't have hover behaviour
        }

        private void UpdateIcon()
        {
            if (Enabled)
            {
                Image = isChecked ? Resources.ToggleOn : Resources.ToggleOff;
            }
            else
            {
                Image = isChecked ? Resources.ToggleOnDisabled : Resources.ToggleOffDisabled;
            }
        }

        #region Fields
        private bool isChecked;
        #endregion
    }

}
