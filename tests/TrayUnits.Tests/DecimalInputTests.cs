/*
 * Checks that SliderControl and HeightInputUserControl parse and show decimals with a point even
 * while the thread culture is German, whose decimal separator is a comma. The controls are built
 * on the UI thread with the culture switched, edited through their private text boxes and
 * validation handlers, and then read back. The original culture is restored in finally, so later
 * work on that thread is unaffected.
 */
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Calibration;
using Telvonex.RadarTrackingTrayApp.Controls;
using TestHelpers;
using Xunit;

namespace TrayUnits.Tests
{
    /// <summary>The boxes that show a decimal with a point read it back the same under any culture.</summary>
    public sealed class DecimalInputTests
    {
        [Fact]
        public void SliderAndHeightBoxesReadTheirPointUnderACommaCulture()
        {
            double typed = 0, left = 0, height = 0;
            Ui.Run(() =>
            {
                var culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    // NumberOfDecimals = 1 lets the slider hold 7.5; under de-DE, a parse bound to
                    // the current culture would read "7.5" as 75.
                    using (var slider = new SliderControl { Maximum = 100, NumberOfDecimals = 1 })
                    {
                        Ui.Field<TextBox>(slider, "textBox").Text = "7.5";              // typed by the user
                        typed = slider.Value;
                        // Setting Value writes "2.5" into the box; validation then reparses that
                        // text and must leave 2.5 unchanged.
                        slider.Value = 2.5;                                             // shown as "2.5"
                        Ui.Handle(slider, "TextBox_Validating", new CancelEventArgs()); // the user leaves the box
                        left = slider.Value;
                    }

                    using (var heightBox = new HeightInputUserControl { HeightInMeters = 2 })
                    {
                        var textBox = Ui.Field<TextBox>(heightBox, "textBox");
                        textBox.Text = "3.5";                                           // typed by the user
                        // Modified marks the text as typed by the user, as a keystroke would,
                        // before the validation handler runs.
                        textBox.Modified = true;
                        Ui.Handle(heightBox, "TextBox_Validating", new CancelEventArgs());
                        height = heightBox.HeightInMeters;
                    }
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            });

            // All three values are compared at once outside Ui.Run, after the culture has been
            // restored.
            Assert.Equal((7.5, 2.5, 3.5), (typed, left, height));
        }
    }
}
