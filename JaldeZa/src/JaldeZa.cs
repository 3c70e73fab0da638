#pragma warning disable 1591

namespace JaldeZa
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    
    /// <summary>
    /// Runtime-callable wrapper for the parser coclass. The events interface named in
    /// ComSourceInterfaces must match IRalbeRenEvents exactly, or subscribing through
    /// IRalbeRenEvents_Event fails at connection-point time.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("C6C6F73C-D2FC-49CB-97AE-CD15251FE33E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("JaldeZa.IRalbeRenEvents\0\0")]
    [ComImport()]
    public class RalbeRenClass : IRalbeRen, RalbeRen, IRalbeRenEvents_Event
    {

        /// <summary>
        /// Has no managed body; InternalCall with MethodCodeType.Runtime makes the runtime dispatch
        /// the call to the COM object. pMediaType is marshaled as a VARIANT, so its runtime type
        /// depends on what the object stores in it, and callers must check that type before
        /// casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1)]
        public virtual extern void Connect(out int pCookieID, out int pNumberOfStreams, [MarshalAs(UnmanagedType.Struct)] out object pMediaType);
        
        /// <summary>
        /// Both sizes come back as signed ints exactly as the object writes them; nothing here
        /// checks that they are positive.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(2)]
        public virtual extern void GetVideoSize(out int pWidth, out int pHeight);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(3)]
        public virtual extern void Start();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(4)]
        public virtual extern void Stop();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(10)]
        public virtual extern void GetVideoCodec(out int pCodec);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(11)]
        public virtual extern void GetAudioCodec(out int pCodec);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(12)]
        public virtual extern void SendRenewStream([In()] int dwFlags);
        
        /// <summary>
        /// The three strings are marshaled as BSTRs, and a null string is passed as a null BSTR
        /// rather than an empty one. Index and reserved are forwarded unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(15)]
        public virtual extern void SetAdditionalMediaSource([In()] [MarshalAs(UnmanagedType.BStr)] string MediaURL, [In()] [MarshalAs(UnmanagedType.BStr)] string MediaUsername, [In()] [MarshalAs(UnmanagedType.BStr)] string MediaPassword, [In()] int Index, [In()] int reserved);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(18)]
        public virtual extern void Disconnect();
        
        /// <summary>
        /// Takes the same three-BSTR shape as SetAdditionalMediaSource, and null strings are
        /// handled the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(20)]
        public virtual extern void SetProxy([In()] [MarshalAs(UnmanagedType.BStr)] string ProxyName, [In()] [MarshalAs(UnmanagedType.BStr)] string Username, [In()] [MarshalAs(UnmanagedType.BStr)] string Password);
        
        /// <summary>
        /// Each position is passed as two ints instead of one 64-bit value. To split a long v, use
        /// low = (int)(v &amp; 0xFFFFFFFF) and high = (int)(v &gt;&gt; 32). For example, v =
        /// 0x1_0000_0005 gives low 5 and high 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(23)]
        public virtual extern void SetPositions32([In()] int theStartPositionLow, [In()] int theStartPositionHigh, [In()] int theStopPositionLow, [In()] int theStopPositionHigh);

        /// <summary>
        /// These events are extern as well, and the runtime supplies their add and remove accessors
        /// through IRalbeRenEvents_Event. That means a handler must be added before the object
        /// raises the event it wants to see.
        /// </summary>
        public virtual extern event IRalbeRenEvents_OnErrorEventHandler OnError;

        public virtual extern event IRalbeRenEvents_OnTriggerDataEventHandler OnTriggerData;

        public virtual extern event IRalbeRenEvents_OnTriggerData32EventHandler OnTriggerData32;

        public virtual extern event IRalbeRenEvents_OnVideoSampleEventHandler OnVideoSample;

        public virtual extern event IRalbeRenEvents_OnVideoSample32EventHandler OnVideoSample32;

        public virtual extern event IRalbeRenEvents_OnAudioSampleEventHandler OnAudioSample;

        public virtual extern event IRalbeRenEvents_OnAudioSample32EventHandler OnAudioSample32;

        public virtual extern event IRalbeRenEvents_OnMetaDataSampleEventHandler OnMetaDataSample;

        public virtual extern event IRalbeRenEvents_OnMetaDataSample32EventHandler OnMetaDataSample32;
    }
    
    /// <summary>
    /// It is declared IDispatch-only, so calls reach the object through IDispatch::Invoke with
    /// DispId 200. Casting a RalbeRen reference to this interface throws InvalidCastException if
    /// the object does not answer for its GUID.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("B6F47CA4-4024-4B46-AA55-B39E8FDB70CA")]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITelvonexJitterStatistics
    {
        
        /// <summary>
        /// The six outputs come in mean and peak pairs for three measures, and the bool result is
        /// returned alongside them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(200)]
        bool GetJitterStats(out int theTimeMean, out int theTimePeakValue, out int theEndMean, out int theEndPeakValue, out int theTransitMean, out int theTransitPeakValue);
    }
    
    /// <summary>
    /// Because this is an IDispatch-only interface, every call is late-bound through DispIds, and
    /// the declaration order of the members here has no effect on binding.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("F5D9F289-40FC-4C03-86FD-535FEFE88BA4")]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRalbeRen
    {
        
        /// <summary>
        /// Dispatch ids here must stay equal to those on RalbeRenClass, since calls through
        /// either go by DispId rather than by name or slot order.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1)]
        void Connect(out int pCookieID, out int pNumberOfStreams, [MarshalAs(UnmanagedType.Struct)] out object pMediaType);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(2)]
        void GetVideoSize(out int pWidth, out int pHeight);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(3)]
        void Start();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(4)]
        void Stop();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(10)]
        void GetVideoCodec(out int pCodec);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(11)]
        void GetAudioCodec(out int pCodec);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(12)]
        void SendRenewStream([In()] int dwFlags);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(15)]
        void SetAdditionalMediaSource([In()] [MarshalAs(UnmanagedType.BStr)] string MediaURL, [In()] [MarshalAs(UnmanagedType.BStr)] string MediaUsername, [In()] [MarshalAs(UnmanagedType.BStr)] string MediaPassword, [In()] int Index, [In()] int reserved);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(18)]
        void Disconnect();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(20)]
        void SetProxy([In()] [MarshalAs(UnmanagedType.BStr)] string ProxyName, [In()] [MarshalAs(UnmanagedType.BStr)] string Username, [In()] [MarshalAs(UnmanagedType.BStr)] string Password);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(23)]
        void SetPositions32([In()] int theStartPositionLow, [In()] int theStartPositionHigh, [In()] int theStopPositionLow, [In()] int theStopPositionHigh);
    }
    
    /// <summary>
    /// Shares IRalbeRen's GUID, and through CoClass the compiler turns `new RalbeRen()` into
    /// creation of RalbeRenClass. It joins the method interface and the event interface, so one
    /// reference can both call the object and subscribe to it.
    /// </summary>
    [Guid("F5D9F289-40FC-4C03-86FD-535FEFE88BA4")]
    [CoClass(typeof(RalbeRenClass))]
    [ComImport()]
    public interface RalbeRen : IRalbeRen, IRalbeRenEvents_Event
    {
    }
    
    /// <summary>
    /// This is the outgoing interface the COM object calls on its event sink. Its DispIds 100 to
    /// 108 must equal the ids the object fires, or those callbacks never reach a handler. Managed
    /// code subscribes through IRalbeRenEvents_Event instead of implementing this interface.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("15AAA339-730D-472B-9A9D-8B3432C1AF7B")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IRalbeRenEvents
    {
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(100)]
        void OnError([In()] int ErrorCode);
        
        /// <summary>
        /// StartTime is a ulong here, while UserTime and UnitTime are uint with separate short
        /// fraction fields. UnitTimeInvalid is passed alongside them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(101)]
        void OnTriggerData([In()] int CookieID, [In()] ulong StartTime, [In()] uint UserTime, [In()] short UserTimeFract, [In()] uint UnitTime, [In()] short UnitTimeFract, [In()] bool UnitTimeInvalid, [In()] [MarshalAs(UnmanagedType.BStr)] string TriggerData);
        
        /// <summary>
        /// Matches OnTriggerData, but StartTime is split into two ints, and UserTime and UnitTime
        /// arrive as int instead of uint. A value above int.MaxValue therefore shows up negative;
        /// (uint)UserTime recovers it, so -1 becomes 4294967295.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(102)]
        void OnTriggerData32([In()] int CookieID, [In()] int StartTimeLow, [In()] int StartTimeHigh, [In()] int UserTime, [In()] short UserTimeFract, [In()] int UnitTime, [In()] short UnitTimeFract, [In()] bool UnitTimeInvalid, [In()] [MarshalAs(UnmanagedType.BStr)] string TriggerData);
        
        /// <summary>
        /// SampleArray is marshaled from a VARIANT, so its managed type follows the variant's
        /// content. A SAFEARRAY of unsigned bytes, for example, arrives as byte[].
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(103)]
        void OnVideoSample([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] ulong StartTime, [In()] ulong StopTime, [In()] [MarshalAs(UnmanagedType.Struct)] object SampleArray);
        
        /// <summary>
        /// To rebuild a 64-bit time, use ((long)(uint)High &lt;&lt; 32) | (uint)Low. The (uint)
        /// casts matter because (long)Low alone sign-extends. With Low = -1 and High = 0, the
        /// correct result is 4294967295, but without the cast it is -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(104)]
        void OnVideoSample32([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] int StartTimeLow, [In()] int StartTimeHigh, [In()] int StopTimeLow, [In()] int StopTimeHigh, [In()] [MarshalAs(UnmanagedType.Struct)] object SampleArray);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(105)]
        void OnAudioSample([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] ulong StartTime, [In()] ulong StopTime, [In()] [MarshalAs(UnmanagedType.Struct)] object SampleArray);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(106)]
        void OnAudioSample32([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] int StartTimeLow, [In()] int StartTimeHigh, [In()] int StopTimeLow, [In()] int StopTimeHigh, [In()] [MarshalAs(UnmanagedType.Struct)] object SampleArray);
        
        /// <summary>
        /// MetaData arrives as a BSTR marshaled to string, unlike the video and audio events, which
        /// carry an object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(107)]
        void OnMetaDataSample([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] ulong StartTime, [In()] ulong StopTime, [In()] [MarshalAs(UnmanagedType.BStr)] string MetaData);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(108)]
        void OnMetaDataSample32([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] int StartTimeLow, [In()] int StartTimeHigh, [In()] int StopTimeLow, [In()] int StopTimeHigh, [In()] [MarshalAs(UnmanagedType.BStr)] string MetaData);
    }
    
    /// <summary>
    /// These delegates are managed-only, and each must match its IRalbeRenEvents method parameter
    /// for parameter, since the event arguments are handed straight to the handler.
    /// </summary>
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnErrorEventHandler([In()] int ErrorCode);
    
    /// <summary>
    /// The parameter types mirror OnTriggerData exactly, including the uint times and the bool
    /// flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnTriggerDataEventHandler([In()] int CookieID, [In()] ulong StartTime, [In()] uint UserTime, [In()] short UserTimeFract, [In()] uint UnitTime, [In()] short UnitTimeFract, [In()] bool UnitTimeInvalid, [In()] [MarshalAs(UnmanagedType.BStr)] string TriggerData);
    
    /// <summary>
    /// Like OnTriggerData32, UserTime and UnitTime are signed here and need a (uint) cast to read
    /// values above int.MaxValue.
    /// </summary>
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnTriggerData32EventHandler([In()] int CookieID, [In()] int StartTimeLow, [In()] int StartTimeHigh, [In()] int UserTime, [In()] short UserTimeFract, [In()] int UnitTime, [In()] short UnitTimeFract, [In()] bool UnitTimeInvalid, [In()] [MarshalAs(UnmanagedType.BStr)] string TriggerData);
    
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnVideoSampleEventHandler([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] ulong StartTime, [In()] ulong StopTime, [In()] [MarshalAs(UnmanagedType.Struct)] object SampleArray);
    
    /// <summary>
    /// Handlers must reassemble the StartTime and StopTime halves themselves, using the same casts
    /// shown for OnVideoSample32.
    /// </summary>
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnVideoSample32EventHandler([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] int StartTimeLow, [In()] int StartTimeHigh, [In()] int StopTimeLow, [In()] int StopTimeHigh, [In()] [MarshalAs(UnmanagedType.Struct)] object SampleArray);
    
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnAudioSampleEventHandler([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] ulong StartTime, [In()] ulong StopTime, [In()] [MarshalAs(UnmanagedType.Struct)] object SampleArray);
    
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnAudioSample32EventHandler([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] int StartTimeLow, [In()] int StartTimeHigh, [In()] int StopTimeLow, [In()] int StopTimeHigh, [In()] [MarshalAs(UnmanagedType.Struct)] object SampleArray);
    
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnMetaDataSampleEventHandler([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] ulong StartTime, [In()] ulong StopTime, [In()] [MarshalAs(UnmanagedType.BStr)] string MetaData);
    
    /// <summary>
    /// Mirrors OnMetaDataSample32, with the times split into int halves and MetaData as a string.
    /// </summary>
    [ComVisible(false)]
    public delegate void IRalbeRenEvents_OnMetaDataSample32EventHandler([In()] int CookieID, [In()] int SampleType, [In()] int SampleFlags, [In()] int StartTimeLow, [In()] int StartTimeHigh, [In()] int StopTimeLow, [In()] int StopTimeHigh, [In()] [MarshalAs(UnmanagedType.BStr)] string MetaData);
    
    /// <summary>
    /// ComEventInterface names IRalbeRenEvents as the source interface and
    /// IRalbeRenEvents_EventProvider as the type that carries out adding and removing handlers on
    /// the COM connection point. FHidden keeps this interface out of type library browsing.
    /// </summary>
    [ComEventInterface(typeof(IRalbeRenEvents), typeof(IRalbeRenEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface IRalbeRenEvents_Event
    {
        /// <summary>
        /// Each event here must keep the same name and delegate as the matching extern event on
        /// RalbeRenClass, which implements this interface.
        /// </summary>
        event IRalbeRenEvents_OnErrorEventHandler OnError;

        event IRalbeRenEvents_OnTriggerDataEventHandler OnTriggerData;

        event IRalbeRenEvents_OnTriggerData32EventHandler OnTriggerData32;

        event IRalbeRenEvents_OnVideoSampleEventHandler OnVideoSample;

        event IRalbeRenEvents_OnVideoSample32EventHandler OnVideoSample32;

        event IRalbeRenEvents_OnAudioSampleEventHandler OnAudioSample;

        event IRalbeRenEvents_OnAudioSample32EventHandler OnAudioSample32;

        event IRalbeRenEvents_OnMetaDataSampleEventHandler OnMetaDataSample;

        event IRalbeRenEvents_OnMetaDataSample32EventHandler OnMetaDataSample32;
    }
}
