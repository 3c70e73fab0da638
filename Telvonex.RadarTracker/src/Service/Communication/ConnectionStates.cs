/*
 * Lists connection states, numbered in declared order, so Connected is 0 and Connecting is 3,
 * after Unknown.
 */
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.Service.Communication
{
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API")]
    public enum ConnectionStates
    {
        Connected,
        Disconnected,
        Unknown,
        Connecting
    }
}
