using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TestHelpers
{
    /// <summary>The settings tests' own part of the shared UI helper (tests/Shared/Ui.cs).</summary>
    internal static partial class Ui
    {
        /// <summary>
        /// Runs <paramref name="action"/> while a pump on the same thread answers the next modal
        /// dialog whose title is <paramref name="title"/>: <paramref name="answer"/> gets the dialog.
        /// </summary>
        public static void WithDialog(string title, Action<Form> answer, Action action)
        {
            var seen = false;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            var watch = Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
                if (dialog == null && watch.ElapsedMilliseconds < 30000) return;
                timer.Stop();
                if (dialog == null) return;
                seen = true;
                answer(dialog);
            };
            timer.Start();
            action();
            timer.Dispose();
            Assert.True(seen, "no dialog \"" + title + "\"");
        }

        /// <summary>Types a full path into a file dialog's name box and presses its accept button.</summary>
        public static void SaveAs(Form dialog, string path)
        {
            var name = Descendants(dialog).OfType<ComboBox>().First(c => c.Text.EndsWith(".zip", StringComparison.Ordinal));
            name.Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
