/*
 * Lists three change states, New, Modified and Removed; New is the default value 0.
 */
namespace Telvonex.RadarTracker.Service
{
    public enum PropertyStateType
    {
        New,
        Modified,
        Removed
    }
}
