namespace Telvonex.RadarTrackingTrayApp.ConfigurationUI
{
    partial class ConfigurationUserControl
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.label2 = new System.Windows.Forms.Label();
            this.toolsPanel = new Telvonex.RadarTrackingTrayApp.Controls.DoubleBufferedPanel();
            this.showMapLinkLabel = new System.Windows.Forms.LinkLabel();
            this.showMapButton = new Telvonex.RadarTrackingTrayApp.Controls.IconButton();
            this.helpButton = new Telvonex.RadarTrackingTrayApp.Controls.IconButton();
            this.settingsButton = new Telvonex.RadarTrackingTrayApp.Controls.IconButton();
            this.createGroupButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new Telvonex.RadarTrackingTrayApp.Controls.DoubleBufferedTableLayoutPanel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.toolsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.label2);
            this.splitContainer.Panel1.Controls.Add(this.toolsPanel);
            this.splitContainer.Panel1.Controls.Add(this.createGroupButton);
            this.splitContainer.Panel1.Controls.Add(this.label1);
            this.splitContainer.Panel1.Controls.Add(this.tableLayoutPanel);
            this.splitContainer.Panel1MinSize = 280;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.splitContainer.Panel2MinSize = 200;
            this.splitContainer.Size = new System.Drawing.Size(900, 600);
            this.splitContainer.SplitterDistance = 320;
            this.splitContainer.SplitterWidth = 1;
            this.splitContainer.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label2.Location = new System.Drawing.Point(3, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Priority";
            // 
            // toolsPanel
            // 
            this.toolsPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.toolsPanel.BackColor = System.Drawing.Color.Gold;
            this.toolsPanel.Controls.Add(this.showMapLinkLabel);
            this.toolsPanel.Controls.Add(this.showMapButton);
            this.toolsPanel.Controls.Add(this.helpButton);
            this.toolsPanel.Controls.Add(this.settingsButton);
            this.toolsPanel.Location = new System.Drawing.Point(0, 563);
            this.toolsPanel.Name = "toolsPanel";
            this.toolsPanel.Size = new System.Drawing.Size(320, 37);
            this.toolsPanel.TabIndex = 3;
            this.toolsPanel.Visible = false;
            // 
            // showMapLinkLabel
            // 
            this.showMapLinkLabel.AutoSize = true;
            this.showMapLinkLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.showMapLinkLabel.Location = new System.Drawing.Point(212, 13);
            this.showMapLinkLabel.Name = "showMapLinkLabel";
            this.showMapLinkLabel.Size = new System.Drawing.Size(61, 13);
            this.showMapLinkLabel.TabIndex = 6;
            this.showMapLinkLabel.TabStop = true;
            this.showMapLinkLabel.Text = "Show map";
            this.showMapLinkLabel.Visible = false;
            this.showMapLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ShowMapLinkLabel_LinkClicked);
            // 
            // showMapButton
            // 
            this.showMapButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.showMapButton.FlatAppearance.BorderSize = 0;
            this.showMapButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.showMapButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.showMapButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showMapButton.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Show_16x16;
            this.showMapButton.Location = new System.Drawing.Point(185, 7);
            this.showMapButton.Margin = new System.Windows.Forms.Padding(0, 10, 0, 10);
            this.showMapButton.Name = "showMapButton";
            this.showMapButton.Size = new System.Drawing.Size(24, 24);
            this.showMapButton.TabIndex = 5;
            this.showMapButton.Text = "Show map";
            this.showMapButton.UseVisualStyleBackColor = true;
            this.showMapButton.Visible = false;
            this.showMapButton.Click += new System.EventHandler(this.ShowMapButton_Click);
            // 
            // helpButton
            // 
            this.helpButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.helpButton.FlatAppearance.BorderSize = 0;
            this.helpButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.helpButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.helpButton.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Help_16x16;
            this.helpButton.Location = new System.Drawing.Point(42, 3);
            this.helpButton.Margin = new System.Windows.Forms.Padding(0, 10, 0, 10);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(32, 32);
            this.helpButton.TabIndex = 4;
            this.helpButton.Text = "Help";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Visible = false;
            this.helpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // settingsButton
            // 
            this.settingsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.settingsButton.FlatAppearance.BorderSize = 0;
            this.settingsButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.settingsButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.settingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.settingsButton.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Settings_16x16;
            this.settingsButton.Location = new System.Drawing.Point(10, 3);
            this.settingsButton.Margin = new System.Windows.Forms.Padding(0, 10, 0, 10);
            this.settingsButton.Name = "settingsButton";
            this.settingsButton.Size = new System.Drawing.Size(32, 32);
            this.settingsButton.TabIndex = 3;
            this.settingsButton.Text = "Settings";
            this.settingsButton.UseVisualStyleBackColor = true;
            this.settingsButton.Visible = false;
            this.settingsButton.Click += new System.EventHandler(this.SettingsButton_Click);
            // 
            // createGroupButton
            // 
            this.createGroupButton.BackColor = System.Drawing.Color.White;
            this.createGroupButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.createGroupButton.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.createGroupButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.createGroupButton.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Add_16x16;
            this.createGroupButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.createGroupButton.Location = new System.Drawing.Point(6, 6);
            this.createGroupButton.Name = "createGroupButton";
            this.createGroupButton.Size = new System.Drawing.Size(148, 33);
            this.createGroupButton.TabIndex = 2;
            this.createGroupButton.Text = "Create group";
            this.createGroupButton.UseVisualStyleBackColor = false;
            this.createGroupButton.Click += new System.EventHandler(this.CreateGroupButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label1.Location = new System.Drawing.Point(77, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Radar groups";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 77);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(320, 479);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // ConfigurationUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.splitContainer);
            this.MinimumSize = new System.Drawing.Size(640, 360);
            this.Name = "ConfigurationUserControl";
            this.Size = new System.Drawing.Size(900, 600);
            this.Load += new System.EventHandler(this.ConfigurationUserControl_Load);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.toolsPanel.ResumeLayout(false);
            this.toolsPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Button createGroupButton;
        private System.Windows.Forms.Label label1;
        private Telvonex.RadarTrackingTrayApp.Controls.DoubleBufferedTableLayoutPanel tableLayoutPanel;
        private Telvonex.RadarTrackingTrayApp.Controls.IconButton settingsButton;
        private Telvonex.RadarTrackingTrayApp.Controls.DoubleBufferedPanel toolsPanel;
        private Telvonex.RadarTrackingTrayApp.Controls.IconButton helpButton;
        private System.Windows.Forms.ToolTip toolTip;
        private Telvonex.RadarTrackingTrayApp.Controls.IconButton showMapButton;
        private System.Windows.Forms.LinkLabel showMapLinkLabel;
    }
}
