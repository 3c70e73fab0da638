/*
 * Helpers for a CancellationTokenSource held in a caller's variable. It is passed by ref so the
 * helpers can replace or clear it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Telvonex.RadarTracker.Util
{
  [SuppressMessage("Design", "CA1045:Do not pass types by reference", Justification = "Legacy code, In order to not change behaviour this is kept as is")]
  public static class CancellationTokenHandler
  {
    public static void CancelRequest(ref CancellationTokenSource cancellationTokenSource)
    {
      if (cancellationTokenSource == null) return;
      // Cancel runs registered callbacks before Dispose. Afterwards the variable still refers to
      // the disposed source.
      cancellationTokenSource.Cancel();
      cancellationTokenSource.Dispose();
    }

    public static void RenewCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
    {
      CancelRequest(ref cancellationTokenSource);
      // Renewing cancels any previous source first, so work tied to its token stops.
      cancellationTokenSource = new CancellationTokenSource();
    }

    public static void DisposeCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
    {
      if (cancellationTokenSource == null) return;
      // Disposing without Cancel fires no callbacks. Clearing to null lets later null checks skip
      // it.
      cancellationTokenSource.Dispose();
      cancellationTokenSource = null;
    }
  }
}
