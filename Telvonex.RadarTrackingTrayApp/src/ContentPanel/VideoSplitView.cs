using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Controls;

namespace Telvonex.RadarTrackingTrayApp.ContentPanel
{
    /// <summary>
    /// Panel for display video streams in dependance of configuration changes
    /// </summary>
    internal sealed partial class VideoSplitView : UserControl
    {
        private bool isUnloaded;

        /// <summary>
        /// Initializer
        /// </summary>
        public VideoSplitView()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Loads the specified and prepared video streams with specific settings
        /// </summary>
        /// <param name="cameraList">Prepared video streams used to load the views</param>
        public void LoadVideo(IList<TrackerUnit> cameraList)
        {
            // Cleared first so the starts this call queues can run; Unload sets it back to true.
            this.isUnloaded = false;

            //Check if panel existing and if video streams not exist.
            if(cameraList.Count == 0)
            {
                // An empty list tears the grid down to one empty cell instead of showing blank
                // panels.
                Unload();
                return;
            }

            bool clearImage = false;
            // Compared with the panel count before SetupTableLayout pads the grid, so filler cells
            // at the end also count as a change.
            if(cameraList.Count != this.tableLayoutPanel.Controls.Count)
            {
                //If the number of panles has changed, then that means we need to clear the image as the panels will being rearranged
                clearImage = true;
            }

            //Calculate the amount of vertical and horizontal panels
            this.tableLayoutPanel.SuspendLayout();
            SetupTableLayout(cameraList.Count);

            VideoParameters globalVideoSettings = UserSettings.Parameters.VideoParameters;
            // Load the video streams into the existing or new panels
            for (int i = 0; i < tableLayoutPanel.Controls.Count; i++)
            {
                Controls.VideoPanel panel = (Controls.VideoPanel)tableLayoutPanel.Controls[i];
                if (i < cameraList.Count)
                {
                    TrackerUnit trackerUnit = cameraList[i];
                    // Only a reference match on the same unit with equal settings skips the
                    // restart; an equal but separate unit object still restarts its stream.
                    if (ReferenceEquals(trackerUnit, panel.TrackerUnit) && globalVideoSettings.Equals(panel.VideoParameters))
                    {
                        //Panel already in correct state
                        panel.Title = trackerUnit.Name;
                        continue;
                    }

                    bool clear = clearImage;
                    panel.Title = trackerUnit.Name;
                    panel.Dock = DockStyle.Fill;
                    panel.Margin = new Padding(0);
                    panel.BackColor = this.BackColor;
                    panel.ShowLetterBoxButton = true;
                    panel.UseLetterBoxes = false;
                    panel.VideoParameters.TargetFps = globalVideoSettings.TargetFps;
                    panel.VideoParameters.MaximumFrameHeight = globalVideoSettings.MaximumFrameHeight;
                    panel.VideoParameters.VideoCompressionLevel = globalVideoSettings.VideoCompressionLevel;

                    // The start is queued on the UI thread so it runs after ResumeLayout has sized
                    // the panels; if Unload runs or the panel is removed before then, the queued
                    // start does nothing.
                    this.BeginInvoke((Action)(() =>
                        {
                            if (this.isUnloaded || panel.Parent != this.tableLayoutPanel)
                            {
                                return;
                            }

                            try
                            {
                                //Start the panel, because their parent are the table layout panel
                                panel.StartVideoStream(trackerUnit, clear, false);
                            }
                            catch (Exception exception)
                            {
                                Log.Warn("Unexpected error when starting video stream", exception);
                            }
                        }));
                }
                else
                {
                    // Cells past the camera count exist only to fill the last grid row, so they
                    // are stopped and left empty.
                    panel.StopVideoStream(true);
                    panel.ShowLetterBoxButton = false;
                }
            }
            tableLayoutPanel.ResumeLayout(true);
        }
    
        /// <summary>
        /// Stops all running video decoders and clears all panels
        /// </summary>
        public void Unload()
        {
            this.isUnloaded = true;
            foreach(Control control in this.tableLayoutPanel.Controls.Cast<Control>().ToList())
            {
                Controls.VideoPanel panel = (Controls.VideoPanel)control;
                panel.StopVideoStream(true);
                panel.Dispose();
            }
            tableLayoutPanel.Controls.Clear();
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.RowCount = 1;
        }

        /// <summary>
        /// The cast throws InvalidCastException if that cell is not a VideoPanelPtz, and an index
        /// outside the grid throws as well.
        /// </summary>
        public Controls.VideoPanelPtz GetVideoPanel(int index)
        {
            return (Controls.VideoPanelPtz)this.tableLayoutPanel.Controls[index];
        }

        /// <summary>
        /// Calculate the amount of vertical and horizontal panels from video stream count.
        /// </summary>
        /// <param name="viewCount">Video stream count</param>
        private void SetupTableLayout(int viewCount)
        {
            int columnCount;
            if(viewCount <= 2)
            {
                columnCount = 1;
            }
            else if(viewCount <= 6)
            {
                columnCount = 2;
            } 
            else if(viewCount <= 12)
            {
                columnCount = 3;
            }
            else
            {
                // Past 12 views the column count is the floored square root, so 20 views gives 4
                // columns and 5 rows.
                columnCount = (int)Math.Sqrt(viewCount);
            }

            // Rows are the ceiling of views per column, so 5 views in 2 columns gives 2 + 1 = 3
            // rows. The remainder is always below columnCount, so the division of it adds nothing.
            int rowCount = viewCount / columnCount;
            int yRemainder = viewCount % columnCount;
            rowCount += (yRemainder / columnCount);
            if(yRemainder % columnCount > 0)
            {
                rowCount++;
            }

            //How many panels is missing
            while(tableLayoutPanel.Controls.Count < (rowCount * columnCount))
            {
                // Every cell gets a panel, so a grid with 7 views in 3 columns holds 9 panels.
                // LoadVideo and GetVideoPanel rely on each cell holding a panel.
                tableLayoutPanel.Controls.Add(new VideoPanelPtz());
            }

            //How many panels is too many
            while(tableLayoutPanel.Controls.Count > (rowCount * columnCount))
            {
                // Surplus panels are removed from the end, so the panels kept at the front keep
                // their streams and their order.
                int index = tableLayoutPanel.Controls.Count - 1;
                var surplusPanel = (Controls.VideoPanel)tableLayoutPanel.Controls[index];
                surplusPanel.StopVideoStream(false);
                tableLayoutPanel.Controls.RemoveAt(index);
                surplusPanel.Dispose();
            }

            //Resize the panel aspect
            tableLayoutPanel.ColumnStyles.Clear();
            for(int ii = 0; ii < columnCount; ii++)
            {
                // Equal percent columns replace the designer's fixed 20-pixel column.
                tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / columnCount));
            }
            tableLayoutPanel.RowStyles.Clear();
            for(int ii = 0; ii < rowCount; ii++)
            {
                tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / rowCount));
            }
            tableLayoutPanel.ColumnCount = columnCount;
            tableLayoutPanel.RowCount = rowCount;
        }
    }
}
