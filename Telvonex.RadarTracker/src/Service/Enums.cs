/*
 * Status values for control groups and devices, both marked Serializable; in each enum the first
 * member, Unknown, is the default value 0.
 */
namespace Telvonex.RadarTracker.Service
{
    [System.Serializable]
    public enum ControlGroupStatus
    {
        Unknown,
        NotConfigured,
        Starting,
        Idle,
        Tracking,
        OffSchedule,
        Error,
        Removed,
        AuthenticationError
    }

    [System.Serializable]
    public enum DeviceStatus
    {
        Unknown,
        NotConfigured,
        Starting,
        Disabled,
        Maintenance,
        Idle,
        Active,
        Passive,
        NoContact,
        AccessDenied,
        Error,
        VideoOnly
    }
}
