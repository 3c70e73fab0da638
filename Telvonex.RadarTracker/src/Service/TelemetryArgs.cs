/*
 * Serializable telemetry batch for one control group. The group id is fixed at construction, while
 * the camera and analytics lists are assigned later and start null.
 */
using System;
using System.Collections.Generic;
using Telvonex.RadarTracker.ObjectAnalysis;
using Telvonex.RadarTracker.Ptz;

namespace Telvonex.RadarTracker.Service
{
    [System.Serializable]
    public class TelemetryArgs
    {
        public TelemetryArgs(System.Guid controlGroupId)
        {
            ControlGroupId = controlGroupId;
        }

        public Guid ControlGroupId { get; private set; }
        public List<PtzCamera> PtzCameraList { get; set; }
        public List<AnalyticsObject> AnalyticsObjectList { get; set; }
    }
}
