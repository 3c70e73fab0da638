/*
 * Tracks one group's claim on a device. The claim has a lease that must be renewed to stay valid
 * and a one-shot ownership timer that runs a callback when it expires.
 */
using System;
using System.Threading;
using Telvonex.RadarTracker.Util;

namespace Telvonex.RadarTracker.Tracking
{
  public sealed class GroupDeviceState : IDisposable
  {
    private readonly TimeSpan extendLeaseTime;

    private readonly TimeSpan ownerShipTime;

    private CancellationTokenSource ctsOwnerShipLeaseTime;

    private DateTime lastRenewedTime;

    public GroupDeviceState(Guid groupId, TimeSpan stateOwnerShipTime, TimeSpan stateExtendLeaseTime, int groupPriority)
    {
      GroupId = groupId;
      ownerShipTime = stateOwnerShipTime;
      extendLeaseTime = stateExtendLeaseTime;
      GroupPriority = groupPriority;
      // The lease starts one renewal period ahead, so a new state is not expired at once.
      lastRenewedTime = DateTime.Now.Add(stateExtendLeaseTime);
    }

    public Guid GroupId { get; }

    public int GroupPriority { get; }

    /// <summary>
    /// Compared against local time. The lease expires once no ExtendLeaseTime call has come within
    /// the extend period.
    /// </summary>
    public bool HasLeaseTimeExpired => lastRenewedTime < DateTime.Now;

    public void ExtendLeaseTime()
    {
      lastRenewedTime = DateTime.Now.Add(extendLeaseTime);
    }

    public void ActivateDeviceOwnershipTimer(Action actionAfterCancellation)
    {
      // An active timer is kept, and further calls do nothing until it fires or Dispose runs.
      if (ctsOwnerShipLeaseTime != null) return;
      ctsOwnerShipLeaseTime = new CancellationTokenSource(ownerShipTime);
      ctsOwnerShipLeaseTime.Token.Register(() =>
      {
        // After the callback the source is disposed and the field cleared, so a later call can
        // start a fresh timer.
        actionAfterCancellation();
        CancellationTokenHandler.DisposeCancellationTokenSource(ref ctsOwnerShipLeaseTime);
      });
    }

    public void Dispose()
    {
      // Disposing without cancelling stops the timer, so the callback does not run.
      CancellationTokenHandler.DisposeCancellationTokenSource(ref ctsOwnerShipLeaseTime);
    }
  }
}
