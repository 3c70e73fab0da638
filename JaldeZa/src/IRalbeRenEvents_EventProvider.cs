/*
 * Exposes nine .NET events over a COM connection point, so managed handlers receive callbacks
 * raised by a COM object. The constructor keeps only a weak reference to the object's
 * IConnectionPointContainer. The first handler added to any event calls Init, which finds the
 * connection point for the IRalbeRenEvents interface and creates the list of sink helpers. Each
 * add creates its own IRalbeRenEvents_SinkHelper, advises it on that shared connection point, and
 * stores the returned cookie and the delegate on it. Each remove finds the helper holding an equal
 * delegate and unadvises its cookie; if that helper was the last one, it releases the connection
 * point so the next add starts over with Init.
 */
namespace JaldeZa
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Permissions;

    internal sealed partial class IRalbeRenEvents_EventProvider : IRalbeRenEvents_Event, IDisposable
    {
        /// <summary>
        /// Held weakly so this provider does not by itself keep the COM container alive. Its Target
        /// is read only in Init, which runs on the first add after construction or after the last
        /// handler was removed.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one IRalbeRenEvents_SinkHelper per subscribed delegate across all nine events, in
        /// the order they were added. It is null before the first add and again after the last
        /// remove, which lets the remove accessors skip their scan.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Doubles as the connected flag: every add accessor calls Init when this is null, and the
        /// remove that takes out the last helper sets it back to null after releasing it.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Looks up the connection point for the outgoing interface and starts an empty helper
        /// list, so both shared fields are ready before the first Advise.
        /// </summary>
        private void Init()
        {
            IConnectionPoint ppCP;
            // The container matches connection points by interface ID, so the GUID of
            // IRalbeRenEvents selects the connection point that calls that interface on its sinks.
            Guid riid = typeof(IRalbeRenEvents).GUID;
            ((IConnectionPointContainer) this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref riid, out ppCP);
            // Stored only after FindConnectionPoint returns; if that call throws, the field stays
            // null and the next add tries Init again.
            this.m_ConnectionPoint = ppCP;
            // Created here rather than in the constructor, so a provider that never gets a handler
            // allocates nothing beyond the weak reference.
            this.m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each of the nine events follows this same pattern and differs only in which delegate
        /// field of the helper it sets and compares.
        /// </summary>
        public event IRalbeRenEvents_OnErrorEventHandler OnError
        {
            // Synchronized locks on this instance, so adds and removes on any of the events run
            // one at a time over the shared list and connection point.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                // Lazy connect: this is true on the first subscription and again after the last
                // handler of any event has been removed.
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                // A separate sink per handler means the source calls each advised sink in turn;
                // two OnError handlers give two advisories with distinct cookies rather than one
                // combined delegate.
                helper = new IRalbeRenEvents_SinkHelper();
                // Advise registers the helper with the COM source and returns the cookie that
                // identifies this registration; if it throws, the helper is never added to the
                // list.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                // The cookie is kept on the helper because Unadvise in the remove accessor needs
                // exactly this value.
                helper.m_dwCookie = cookie;
                // Only this event's delegate field is set here, and only that field is compared
                // when an OnError handler is removed.
                helper.m_OnErrorDelegate = value;
                // Adding the same delegate twice adds two helpers, so it takes two removes to stop
                // both callbacks.
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Null means nothing is subscribed to any event. Removing is then a silent no-op,
                // as it is when no helper holds an equal delegate.
                if (this.m_aEventSinkHelpers != null)
                {
                    // Read before RemoveAt and tested after it; a value of 1 means the list held
                    // only the helper being removed.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Delegate Equals compares target and method, so a new delegate built from
                        // the same method and instance still matches. The null check skips helpers
                        // whose OnError field was never set.
                        if ((helper.m_OnErrorDelegate != null) && helper.m_OnErrorDelegate.Equals(value))
                        {
                            // Only the first matching helper is removed, and the accessor then
                            // returns. The loop never continues past a RemoveAt, so the shifted
                            // indexes never matter.
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            // Unadvise with the stored cookie stops the source from calling this
                            // helper.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Example: with one OnError and one OnVideoSample handler, removing
                            // OnError sees a count of 2 and keeps the connection; removing
                            // OnVideoSample afterwards sees a count of 1 and disconnects.
                            if (count <= 1)
                            {
                                // Releases the runtime callable wrapper's reference to the
                                // connection point. Nulling both fields makes the next add of any
                                // event call Init and look up the connection point again.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscribe and unsubscribe pattern as OnError, using the helper's OnTriggerData
        /// delegate field.
        /// </summary>
        public event IRalbeRenEvents_OnTriggerDataEventHandler OnTriggerData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IRalbeRenEvents_SinkHelper();
                // Advised on the same connection point as every other event, so handlers of all
                // nine events are counted together when deciding whether to disconnect.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnTriggerDataDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // A handler added to OnTriggerData32 is not found here, since only
                        // m_OnTriggerDataDelegate is compared.
                        if ((helper.m_OnTriggerDataDelegate != null) && helper.m_OnTriggerDataDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Variant whose handler is kept in m_OnTriggerData32Delegate; otherwise identical to
        /// OnTriggerData.
        /// </summary>
        public event IRalbeRenEvents_OnTriggerData32EventHandler OnTriggerData32
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IRalbeRenEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnTriggerData32Delegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnTriggerData32Delegate != null) && helper.m_OnTriggerData32Delegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Counts helpers of every event, not only OnTriggerData32, so the
                            // connection stays open while any other handler remains.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes through m_OnVideoSampleDelegate, following the OnError pattern.
        /// </summary>
        public event IRalbeRenEvents_OnVideoSampleEventHandler OnVideoSample
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    // Init runs under the instance lock taken by this accessor, so two threads
                    // adding the first handler at once cannot both create a connection point.
                    this.Init();
                }
                helper = new IRalbeRenEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnVideoSampleDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnVideoSampleDelegate != null) && helper.m_OnVideoSampleDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Variant whose handler is kept in m_OnVideoSample32Delegate.
        /// </summary>
        public event IRalbeRenEvents_OnVideoSample32EventHandler OnVideoSample32
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IRalbeRenEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnVideoSample32Delegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnVideoSample32Delegate != null) && helper.m_OnVideoSample32Delegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes through m_OnAudioSampleDelegate, following the OnError pattern.
        /// </summary>
        public event IRalbeRenEvents_OnAudioSampleEventHandler OnAudioSample
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IRalbeRenEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnAudioSampleDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnAudioSampleDelegate != null) && helper.m_OnAudioSampleDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                // The field is nulled right after the release, so later adds go
                                // through Init instead of reusing a released wrapper.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Variant whose handler is kept in m_OnAudioSample32Delegate.
        /// </summary>
        public event IRalbeRenEvents_OnAudioSample32EventHandler OnAudioSample32
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IRalbeRenEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnAudioSample32Delegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnAudioSample32Delegate != null) && helper.m_OnAudioSample32Delegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes through m_OnMetaDataSampleDelegate, following the OnError pattern.
        /// </summary>
        public event IRalbeRenEvents_OnMetaDataSampleEventHandler OnMetaDataSample
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IRalbeRenEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnMetaDataSampleDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnMetaDataSampleDelegate != null) && helper.m_OnMetaDataSampleDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Variant whose handler is kept in m_OnMetaDataSample32Delegate; as in every event here,
        /// it is the last helper of any event that triggers the release.
        /// </summary>
        public event IRalbeRenEvents_OnMetaDataSample32EventHandler OnMetaDataSample32
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                IRalbeRenEvents_SinkHelper helper;
                int cookie;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                helper = new IRalbeRenEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnMetaDataSample32Delegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IRalbeRenEvents_SinkHelper helper = (IRalbeRenEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnMetaDataSample32Delegate != null) && helper.m_OnMetaDataSample32Delegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The cast runs here, so an object that does not implement IConnectionPointContainer fails
        /// with InvalidCastException at construction rather than at the first add. No COM call is
        /// made until a handler is added.
        /// </summary>
        public IRalbeRenEvents_EventProvider(object container)
        {
            // With trackResurrection set to false, the reference stops tracking the container once
            // it becomes eligible for finalization.
            this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) container, false);
        }

        /// <summary>
        /// Runs finalization now instead of waiting for the garbage collector, then keeps the
        /// collector from finalizing this instance again.
        /// </summary>
        public void Dispose()
        {
            // Looks up the non-public instance Finalize declared on object and invokes it on this
            // instance through reflection. Invoke dispatches virtually, so the most derived
            // override for this instance's type is what runs.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            // Called after the invoke so the collector does not run the finalizer a second time;
            // if the invoke throws, this line is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
