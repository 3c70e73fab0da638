/*
 * Shows a control group's map in a tool window and draws on it, in order, the filter areas, keyed
 * primitives and live tracking data. The window holds a nested MapView surface. Setting
 * ControlGroup rebinds the surface's map, title and every existing primitive, and starts or stops
 * the radar video stream. Callers push TrackingData, primitives and filter areas, and each change
 * invalidates the surface so OnPaint redraws. Mouse input reaches the primitives first. A click
 * that moved no primitive is raised on the window as OnMapClick, and closing by the user is turned
 * into OnHideMap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Controls.Maps;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;
using Point = System.Drawing.Point;

namespace Telvonex.RadarTrackingTrayApp.ContentPanel
{
    /// <summary>
    /// Owned window showing the group's map (the map image, or the radar's own view for a native
    /// map) with filter areas, tracked objects, camera aims and the wizards' primitives.
    /// </summary>
    internal sealed class MapWindow : Form
    {
        /// <summary>
        /// Created once with the window and kept for its lifetime; only its bindings change when
        /// ControlGroup is reassigned.
        /// </summary>
        private readonly MapView mapView = new MapView();
        private ControlGroup controlGroup;
        private bool isSetPointMode;

        /// <summary>
        /// The group is assigned last, through the property, so the setter finds the surface and
        /// its primitives ready. The group must not be null, because the setter reads its members.
        /// </summary>
        public MapWindow(ControlGroup controlGroup)
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(600, 450);
            Text = Resources.MapTitle;

            var hideButton = new Button
            {
                Image = Resources.Hide_16x16,
                Size = new Size(24, 24),
                FlatStyle = FlatStyle.Flat,
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                TabStop = false
            };
            hideButton.FlatAppearance.BorderSize = 0;
            // The position is computed from the client size at construction; the Top|Right anchor
            // then keeps the button at the right edge when the window is resized.
            hideButton.Location = new Point(ClientSize.Width - hideButton.Width, 0);
            hideButton.Click += (sender, e) => OnHideMap?.Invoke(this, EventArgs.Empty);

            mapView.Dock = DockStyle.Fill;
            mapView.BackColor = TelvonexColors.Grey3;
            mapView.OnMapClick += (mapPoint, button) => OnMapClick?.Invoke(mapPoint, button);
            // The button is added before the fill-docked surface, so it is at the front of the
            // z-order and stays clickable above the map.
            Controls.Add(hideButton);
            Controls.Add(mapView);

            ControlGroup = controlGroup;
        }

        public event MapClickHandler OnMapClick;

        public event EventHandler OnHideMap;

        public ControlGroup ControlGroup
        {
            get => controlGroup;
            set
            {
                // Reassigning the group rebinds the surface and every primitive already placed, so
                // primitives keep converting coordinates against the current map.
                controlGroup = value;
                mapView.Map = value.Map;
                mapView.Title = value.Name;
                foreach (var primitive in mapView.Primitives.Values)
                    primitive.Map = value.Map;

                // A native map is the radar's own view, streamed as the map background.
                TrackerUnit radar = value.RadarList?.FirstOrDefault();
                if (value.IsNativeMap && radar != null)
                {
                    // The stream is restarted only when the radar differs, so assigning the same
                    // native group again does not interrupt the running video.
                    if (mapView.TrackerUnit != radar)
                        mapView.StartVideoStream(radar, true, true);
                }
                else
                    mapView.StopVideoStream(true);
            }
        }

        public TrackingDataEventArgs TrackingData
        {
            get => mapView.TrackingData;
            set
            {
                // The surface only stores the data; the invalidate makes OnPaint redraw objects
                // and camera aims.
                mapView.TrackingData = value;
                mapView.Invalidate();
            }
        }

        /// <summary>
        /// While set, the map asks for a click and shows a cross cursor.
        /// </summary>
        public bool IsSetPointMode
        {
            get => isSetPointMode;
            set
            {
                isSetPointMode = value;
                // A null message removes the prompt when the mode ends.
                mapView.SetPointMessage = value ? Resources.MapClickText : null;
                mapView.Cursor = value ? Cursors.Cross : Cursors.Default;
            }
        }

        /// <summary>
        /// True once the user has resized the window; the wizards then keep the user's size.
        /// </summary>
        public bool IsSizeChanged { get; private set; }

        /// <summary>
        /// An existing key is replaced, not duplicated. The primitive is bound to the current map
        /// before it is stored, and a later group change rebinds it again.
        /// </summary>
        public void SetMapPrimitive(string key, IMapPrimitive mapPrimitive)
        {
            mapPrimitive.Map = controlGroup.Map;
            mapView.Primitives[key] = mapPrimitive;
            mapView.Invalidate();
        }

        /// <summary>
        /// Only keyed primitives are removed; filter areas stay until UpdateFilterAreas is called.
        /// </summary>
        public void ClearMapPrimitives()
        {
            mapView.Primitives.Clear();
            mapView.Invalidate();
        }

        /// <summary>
        /// Filter areas are in the radar's -1..1 space, so they are drawn on a native map only.
        /// </summary>
        public void UpdateFilterAreas(List<FilterArea> alarmZones, IList<FilterArea> includeZones)
        {
            // The old area primitives are disposed before the list is emptied. On a non-native
            // map, or with no map, the list stays empty, but it is still repainted.
            mapView.Areas.ForEach(a => a.Dispose());
            mapView.Areas.Clear();
            if (controlGroup.IsNativeMap && controlGroup.Map != null)
            {
                // Null lists count as empty. Include zones are added first and alarm zones after,
                // and areas are painted in list order, so alarm zones end up on top.
                mapView.Areas.AddRange((includeZones ?? new List<FilterArea>()).Select(f => CreateAreaPrimitive(f, AreaPrimitive.Type.LowPriority)));
                mapView.Areas.AddRange((alarmZones ?? new List<FilterArea>()).Select(f => CreateAreaPrimitive(f,
                    f.Type == FilterAreaType.Crossline ? AreaPrimitive.Type.SingleCrossline : AreaPrimitive.Type.Include)));
            }
            mapView.Invalidate();
        }

        /// <summary>
        /// Renders the map with everything drawn on it, for the calibration report.
        /// </summary>
        public Image CreateSnapshot() => mapView.CreateSnapshot();

        protected override void OnResizeEnd(EventArgs e)
        {
            // ResizeEnd is also raised when the user finishes moving the window, so a move sets
            // this flag too.
            IsSizeChanged = true;
            base.OnResizeEnd(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing by the user only hides the map, as the hide button does.
            if (e.CloseReason == CloseReason.UserClosing && OnHideMap != null)
            {
                e.Cancel = true;
                OnHideMap(this, EventArgs.Empty);
            }
            base.OnFormClosing(e);
        }

        private AreaPrimitive CreateAreaPrimitive(FilterArea filterArea, AreaPrimitive.Type type)
        {
            Map map = controlGroup.Map;
            // Maps -1..1 to pixels and flips Y so +1 is the top. On an 800×600 map, the point
            // (0.5, 0.5) gives x = 1.5/2·800 = 600 and y = 0.5/2·600 = 150, and (-1, 1) gives the
            // top-left corner (0, 0). The map must be non-null, which the caller checks.
            var points = filterArea.Points
                .Select(p => new MapPoint((int)((p.X + 1) / 2 * map.Width), (int)((1 - p.Y) / 2 * map.Height)))
                .ToList();
            return new AreaPrimitive(points, type) { Map = map };
        }

        /// <summary>
        /// The map surface: mouse events go to the primitives first; a click that moved no
        /// primitive becomes OnMapClick with the map point under the mouse.
        /// </summary>
        private sealed class MapView : MapPanel
        {
            /// <summary>
            /// Set on mouse-down when a visible primitive took the press. While it is set, moves
            /// repaint, and on mouse-up it stops the release from counting as a map click.
            /// </summary>
            private bool isPrimitiveMoved;

            public event MapClickHandler OnMapClick;

            /// <summary>
            /// Keyed so a caller can replace or re-place one primitive without tracking it
            /// separately.
            /// </summary>
            public Dictionary<string, IMapPrimitive> Primitives { get; } = new Dictionary<string, IMapPrimitive>();

            public List<AreaPrimitive> Areas { get; } = new List<AreaPrimitive>();

            public TrackingDataEventArgs TrackingData { get; set; }

            public string SetPointMessage
            {
                set => Message = value;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // With no map, or an empty destination rectangle such as a minimized window, there
                // is nothing to scale against and overlays are skipped.
                if (Map == null || DestRectangle.Width == 0 || DestRectangle.Height == 0)
                    return;

                Areas.ForEach(a => a.DrawMe(e.Graphics, DestRectangle));
                // Lower ZOrder values are drawn first, so higher values end up on top. Tracking
                // data is drawn after all primitives.
                foreach (var primitive in Primitives.Values.OrderBy(p => p.ZOrder).Where(p => p.Visible))
                    primitive.DrawMe(e.Graphics, DestRectangle);

                DrawTrackingData(e.Graphics);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                // Any stops at the first primitive that returns true, so only primitives up to
                // that one see the press.
                isPrimitiveMoved = Primitives.Values.Any(p => p.Visible && p.MouseDown(e.Location, DestRectangle));
                base.OnMouseDown(e);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                Cursor cursor = null;
                // Every primitive sees the move, so a sector keeps its forbidden state current.
                foreach (var primitive in Primitives.Values.Where(p => p.Visible).ToList())
                {
                    // Every visible primitive is still called; only the first cursor offered is
                    // used.
                    if (primitive.MouseMove(e.Location, DestRectangle, out Cursor primitiveCursor) && cursor == null)
                        cursor = primitiveCursor;
                }

                if (cursor != null)
                    Cursor.Current = cursor;
                // The surface repaints on every move only while a primitive is being dragged.
                if (isPrimitiveMoved)
                    Invalidate();
                base.OnMouseMove(e);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                // The flag is read before it is reset, because the reset must happen for every
                // release.
                bool wasMoved = isPrimitiveMoved;
                // All primitives, hidden ones included, get the release so none stays in a
                // dragging state.
                Primitives.Values.ToList().ForEach(p => p.MouseUp());
                isPrimitiveMoved = false;
                base.OnMouseUp(e);

                // Clicks on the bands beside the map, or before it is drawn, are not on the map.
                if (wasMoved || Map == null || !DestRectangle.Contains(e.Location))
                {
                    Invalidate();
                    return;
                }

                // The screen location is converted to a map point by the base panel before
                // handlers get it.
                OnMapClick?.Invoke(GetMapPoint(e.Location), e.Button);
                Invalidate();
            }

            private void DrawTrackingData(Graphics g)
            {
                if (TrackingData == null)
                    return;

                // Each object is a 12 px circle centered on its position, grey when excluded and
                // yellow otherwise, with a black outline. A null list draws nothing.
                foreach (var analyticsObject in TrackingData.AnalyticsObjectList ?? new List<RadarTracker.ObjectAnalysis.AnalyticsObject>())
                {
                    Point point = ToScreen(analyticsObject.ObjectPos);
                    using (var brush = new SolidBrush(analyticsObject.IsExcluded ? TelvonexColors.Grey6 : TelvonexColors.Yellow4))
                        g.FillEllipse(brush, point.X - 6, point.Y - 6, 12, 12);
                    g.DrawEllipse(Pens.Black, point.X - 6, point.Y - 6, 12, 12);
                }

                // Each camera is drawn at its location with a line along its current aim.
                foreach (var ptzCamera in TrackingData.PtzCameraList ?? new List<RadarTracker.Ptz.PtzCamera>())
                {
                    // A camera whose unit has no location has no anchor point and is skipped.
                    if (ptzCamera.TrackerUnit?.Location == null)
                        continue;

                    Point point = ToScreen(ptzCamera.TrackerUnit.Location);
                    // The unit's direction plus the camera's pan gives its absolute aim.
                    // AngleHelper turns that into a Cartesian angle, which is then converted to
                    // radians for Cos and Sin.
                    double angle = AngleHelper.GetCartesianAngle(ptzCamera.TrackerUnit.Direction + ptzCamera.TargetPan) * Math.PI / 180;
                    // The aim line is a fifth of the drawn width; a 500 px wide map gives a 100 px
                    // line.
                    int length = DestRectangle.Width / 5;
                    using (var pen = new Pen(TelvonexColors.Yellow4, 2))
                        g.DrawLine(pen, point, new Point(point.X + (int)(length * Math.Cos(angle)), point.Y + (int)(length * Math.Sin(angle))));
                    Image icon = Resources.MapCamera_24x24;
                    g.DrawImage(icon, point.X - icon.Width / 2, point.Y - icon.Height / 2);
                }
            }

            /// <summary>
            /// Integer scaling with the multiply done before the divide. With a destination left of
            /// 50 and width 400 on an 800 px wide map, x = 600 gives 50 + 600·400/800 = 350.
            /// </summary>
            private Point ToScreen(MapPoint mapPoint) => new Point(
                DestRectangle.Left + mapPoint.X * DestRectangle.Width / Map.Width,
                DestRectangle.Top + mapPoint.Y * DestRectangle.Height / Map.Height);
        }
    }
}
