/*
 * Builds a fixed-size tool window whose controls all sit on one white panel, and turns a step's
 * bracketed text into plain text plus link ranges. SetStep moves the window to a step, updating
 * the title, caption, step dots, links and action button together. User actions leave through
 * three events: the action button, a link click (ClickedLinkIndex is set first) and a step-dot
 * change (StepIndex is set first). StepIndex is therefore written both by SetStep and by the step
 * dots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Calibration
{
    /// <summary>
    /// Small owned window showing one wizard step: a title, a text whose [bracketed] words are
    /// links, the step dots and an action button.
    /// </summary>
    internal sealed class WizardWindow : Form
    {
        private readonly Label titleLabel;
        private readonly LinkLabel textLabel;
        private readonly ProgressIndicator progressIndicator;
        private readonly Button actionButton;

        public WizardWindow(int numSteps)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(300, 200);

            // The panel fills the window before its controls are added, so their anchors keep the positions below.
            Panel = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            Controls.Add(Panel);
            titleLabel = new Label
            {
                Location = new Point(12, 10), Size = new Size(276, 24),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Font = new Font("Segoe UI", 11, FontStyle.Bold)
            };
            textLabel = new LinkLabel
            {
                Location = new Point(12, 38), Size = new Size(276, 92),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                LinkColor = TelvonexColors.Blue4, ActiveLinkColor = TelvonexColors.Blue5,
                LinkBehavior = LinkBehavior.HoverUnderline
            };
            textLabel.LinkClicked += TextLabel_LinkClicked;
            progressIndicator = new ProgressIndicator
            {
                NumSteps = numSteps, Location = new Point(0, 132), Size = new Size(300, 24),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            progressIndicator.OnStepChanged += ProgressIndicator_OnStepChanged;
            // The right edge at 288 keeps the same 12-pixel margin as the labels, whose right edge
            // is 12 + 276.
            actionButton = new Button
            {
                Location = new Point(200, 162), Size = new Size(88, 28),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                Image = Resources.Forward_16x16, ImageAlign = ContentAlignment.MiddleRight,
                TextImageRelation = TextImageRelation.TextBeforeImage
            };
            actionButton.ApplyDefaultStyles();
            // Set again after ApplyDefaultStyles so the right alignment holds over whatever
            // styling that helper applies.
            actionButton.ImageAlign = ContentAlignment.MiddleRight;
            // The click is only forwarded, with the window as sender; the wizard decides what the
            // button does.
            actionButton.Click += (sender, e) => OnActionButtonClicked?.Invoke(this, EventArgs.Empty);

            Panel.Controls.AddRange(new Control[] { titleLabel, textLabel, progressIndicator, actionButton });
        }

        public event EventHandler OnActionButtonClicked;

        /// <summary>
        /// Raised when the user goes back to an earlier step with the step dots.
        /// </summary>
        public event EventHandler OnStepChanged;

        public event EventHandler OnLinkClicked;

        public Panel Panel { get; }

        /// <summary>
        /// Mirrors the step dots and is updated both by SetStep and by a click on the dots.
        /// </summary>
        public int StepIndex { get; private set; }

        public string StepTitle => titleLabel.Text;

        /// <summary>
        /// Zero-based index, in text order, of the link clicked last.
        /// </summary>
        public int ClickedLinkIndex { get; private set; }

        /// <summary>
        /// Setting this alone leaves the button's visibility unchanged, unlike SetStep.
        /// </summary>
        public string ActionButtonText
        {
            get => actionButton.Text;
            set => actionButton.Text = value;
        }

        /// <summary>
        /// An empty action text hides the action button.
        /// </summary>
        public void SetStep(int index, string title, string text, string actionText)
        {
            StepIndex = index;
            progressIndicator.Step = index;
            titleLabel.Text = title;
            Text = title;

            // "[Tilt up]" is shown as "Tilt up" and becomes a link.
            var plainText = new StringBuilder();
            var links = new List<LinkLabel.Link>();
            int position = 0;
            // Example: "Press [Tilt up] now" finds open 6 and close 14, appends "Press ", adds a
            // link at 6 of length 7, appends "Tilt up" and resumes at 15.
            while (position < text.Length)
            {
                int open = text.IndexOf('[', position);
                int close = open < 0 ? -1 : text.IndexOf(']', open);
                // With no '[' left, or a '[' without a later ']', the rest is copied verbatim,
                // brackets included.
                if (close < 0)
                {
                    plainText.Append(text.Substring(position));
                    break;
                }

                plainText.Append(text, position, open - position);
                // The start is taken from plainText rather than text, because each earlier bracket
                // pair removed shifts later positions left by two.
                links.Add(new LinkLabel.Link(plainText.Length, close - open - 1));
                plainText.Append(text, open + 1, close - open - 1);
                position = close + 1;
            }
            // Setting Text resets the links, so they are added after it.
            textLabel.Text = plainText.ToString();
            // Cleared so that a text without brackets ends up with no links at all.
            textLabel.Links.Clear();
            links.ForEach(link => textLabel.Links.Add(link));

            ActionButtonText = actionText;
            // A null or empty text hides the button; a non-empty one shows it again after a step
            // that hid it.
            SetActionButtonVisible(!string.IsNullOrEmpty(actionText));
        }

        public void SetActionButtonVisible(bool visible)
        {
            actionButton.Visible = visible;
        }

        private void TextLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Links were added left to right, so the position in Links is the link's order in the
            // text.
            ClickedLinkIndex = textLabel.Links.IndexOf(e.Link);
            OnLinkClicked?.Invoke(this, EventArgs.Empty);
        }

        private void ProgressIndicator_OnStepChanged(object sender, EventArgs e)
        {
            // The dots changed the step themselves, so the index is read back before handlers run
            // and see it.
            StepIndex = progressIndicator.Step;
            OnStepChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
