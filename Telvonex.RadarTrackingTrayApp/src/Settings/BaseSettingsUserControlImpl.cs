/*
 * Serves as the base for settings panels. On the control's Load event it calls the overridable
 * LoadSettings, and if that throws, it hides the panel and reports the exception through the
 * tracker instead of letting it escape. Subclasses override the load, save and reset hooks and
 * call FireOnValueChanged to raise OnValueChanged. Back and fore colour changes are copied to the
 * direct child controls.
 */
using Telvonex.ApplicationTracking;
using System;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    internal class BaseSettingsUserControlImpl : System.Windows.Forms.UserControl, IBaseSettingsUserControl
    {
        /// <summary>
        /// The handlers are wired here, so every subclass gets them without subscribing itself.
        /// </summary>
        protected BaseSettingsUserControlImpl()
        {
            Load += BaseSettingsUserControl_Load;
            BackColorChanged += BaseSettingsUserControl_BackColorChanged;
            ForeColorChanged += BaseSettingsUserControl_ForeColorChanged;
        }

        /// <summary>
        /// Empty by default, so a subclass that does not override it loads nothing.
        /// </summary>
        public virtual void LoadSettings()
        {

        }

        public virtual void SaveSettings()
        {

        }

        public virtual void ResetToDefault()
        {

        }

        public event EventHandler OnValueChanged;

        /// <summary>
        /// Does nothing when no listener is subscribed.
        /// </summary>
        protected void FireOnValueChanged()
        {
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void BaseSettingsUserControl_Load(object sender, EventArgs e)
        {
            try
            {
                LoadSettings();
            }
            catch(Exception ex)
            {
                // A failed load leaves the panel hidden, and the exception is tracked, not
                // rethrown.
                Visible = false;
                TrackerFactory.Instance.TrackError("Load Settings Failed", ex);
            }
        }

        private void BaseSettingsUserControl_BackColorChanged(object sender, EventArgs e)
        {
            // Only immediate children are set; deeper controls receive the colour only if a child
            // passes it on.
            foreach (System.Windows.Forms.Control control in Controls)
            {
                control.BackColor = this.BackColor;
            }
        }

        private void BaseSettingsUserControl_ForeColorChanged(object sender, EventArgs e)
        {
            foreach (System.Windows.Forms.Control control in Controls)
            {
                control.ForeColor = this.ForeColor;
            }
        }

    }
}
