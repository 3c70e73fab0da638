/*
 * Holds the tracking state for one camera: its tracker unit, the ids of tracked objects, the
 * current target and when it became current, the last PTZ state, and the requested pan, tilt and
 * field of view. Setting CurrentSpawnObjectId to a new value stamps CurrentSpawnObjectTime.
 * UpdateTrackerUnit swaps in a new tracker unit and by default carries the old PtzInfo across.
 */
using System;
using System.Collections.Generic;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Ptz
{
  /// <summary>
  /// Maintains state for one tracored camera
  /// </summary>
  [Serializable]
  public class PtzCamera
  {
    private int currentSpawnObjectId;

    public PtzCamera(TrackerUnit trackerUnit)
    {
      TrackerUnit = trackerUnit;
      NewTarget = false;
      // -1 stands for no current object. The backing field is set directly, so
      // CurrentSpawnObjectTime keeps its default here.
      currentSpawnObjectId = -1;
      TrackingObjectsIdList = new List<int>();
    }

    public TrackerUnit TrackerUnit { get; set; }

    public bool NewTarget { get; set; }

    public List<int> TrackingObjectsIdList { get; set; }

    public int CurrentSpawnObjectId
    {
      get => currentSpawnObjectId;
      set
      {
        // The time moves only on a real change. Assigning the same id again keeps the original
        // time, so the time shows how long this object has been the target.
        if (currentSpawnObjectId != value)
        {
          CurrentSpawnObjectTime = DateTime.Now;
        }

        currentSpawnObjectId = value;
      }
    }

    public DateTime CurrentSpawnObjectTime { get; set; }

    public PtzState PtzState { get; set; }

    public double TargetPan { get; set; }

    public double TargetTilt { get; set; }

    public double TargetFov { get; set; }

    public TimeSpan RequestTime { get; set; }

    public void UpdateTrackerUnit(TrackerUnit trackerUnit, bool retainPtzInfo = true)
    {
      // The old PtzInfo is written onto the incoming object itself, so the caller's instance is
      // changed before it becomes the current unit.
      if (retainPtzInfo)
      {
        trackerUnit.PtzInfo = TrackerUnit.PtzInfo;
      }
      TrackerUnit = trackerUnit;
    }
  }
}
