/*
 * Shows a borderless progress window that runs the given steps one after another on thread-pool
 * threads while the marquee animates, setting the label to each step's description. Callers read
 * the result through DialogResult, which starts as Abort and becomes OK only after every step ends
 * without a cancellation request. The window closes itself in every case. A Cancel button appears
 * after 30 seconds and signals the token the steps receive.
 */
using Telvonex.OptimizerCommon.UI.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace UpgradeTasks
{
    internal partial class TaskWindow : Form
    {
        private CancellationTokenSource cts = new CancellationTokenSource();

        public TaskWindow(List<ActionDefinition> actionDefinitionList)
        {
            InitializeComponent();

            marqueeBar.ForeColor = TelvonexColors.Yellow4;
            marqueeBar.Start();

            // Both tasks start in the constructor, before the window is shown, and faults from
            // them are only written to Trace.
            ShowCancelButtonAsync().ContinueWith(a => LogTaskError(a));

            DialogResult = DialogResult.Abort;
            RunActionAsync(actionDefinitionList, cts.Token).ContinueWith(a => LogTaskError(a));
        }

        private void LogTaskError(Task task)
        {
            if (task.IsFaulted)
            {
                Trace.WriteLine(task.Exception?.InnerException.Message);
            }
        }

        async Task RunActionAsync(List<ActionDefinition> actionDefinitionList, CancellationToken ct)
        {
            try
            {
                foreach (var actionDefinition in actionDefinitionList)
                {
                    descriptionLabel.Text = actionDefinition.Description;
                    // Running each step off the UI thread lets the marquee keep repainting while
                    // the step blocks.
                    await Task.Run(() => actionDefinition.Action(ct));
                }

                // The token is checked only after the loop, so the remaining steps still run after
                // Cancel unless they watch the token themselves.
                if (!ct.IsCancellationRequested)
                {
                    DialogResult = DialogResult.OK;
                    cancelButton.Visible = false;
                    descriptionLabel.Text = "Done";

                    // Keeps Done on screen for half a second before the finally block closes the
                    // window.
                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                }

            }
            catch(Exception ex)
            {
                // DialogResult stays Abort on this path, so Program exits with -2.
                Trace.WriteLine("Failed to perform action: " + descriptionLabel.Text + "\n" + ex.Message + "\n" + ex.StackTrace);
            }
            finally
            {
                Close();
            }
        }

        async Task ShowCancelButtonAsync()
        {
            await Task.Delay(30 * 1000);

            // After 30 seconds the window may already be closed, so the button is left alone once
            // the form is disposed.
            if (!IsDisposed)
            {
                cancelButton.Visible = true;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            cts.Cancel();
        }
    }
}
