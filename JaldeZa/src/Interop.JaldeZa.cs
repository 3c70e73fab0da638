using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace JaldeZa
{
    #region Enums

    /// <summary>
    /// Constants used when comparing return code from methods.
    /// </summary>
    public enum AMP_ERROR : int
    {
        /// <summary>
        /// Values are HRESULTs: the high bit marks failure, so unchecked casts keep them negative
        /// ints that compare directly with a failed call's return code or a Marshal-reported
        /// HResult.
        /// </summary>
        AMP_E_ALREADY_CONNECTED = unchecked((int)0x80040200),
        AMP_E_DX9_CLASS = unchecked((int)0x80040201),
        AMP_E_NET_PROBLEMS = unchecked((int)0x80040202),
        AMP_E_NO_MORE_STREAM = unchecked((int)0x80040203),
        AMP_E_NO_VIDEO_STREAM_STARTED = unchecked((int)0x80040204),
        AMP_E_NO_CONFIG_CHANGED = unchecked((int)0x80040205),
        AMP_E_NOT_CONNECTED = unchecked((int)0x80040206),
        AMP_E_ACCESSDENIED = unchecked((int)0x80040207),
        AMP_E_SERVICE_UNAVAILABLE = unchecked((int)0x80040208),
        AMP_E_INVALID_SAFEARRAY = unchecked((int)0x80040209),
        //Application Error
        AMP_E_NOT_STARTED = unchecked((int)0x80040210),
        AMP_E_ALREADY_STARTED = unchecked((int)0x80040211),
        AMP_E_NO_VIDEO = unchecked((int)0x80040212),
        AMP_E_NO_AUDIO = unchecked((int)0x80040213),
        AMP_E_INVALID_PROPERTY = unchecked((int)0x80040214),
        AMP_E_CONNECT_SOURCE = unchecked((int)0x80040215),
        AMP_E_UNSUPPORTED_MEDIA_TYPE = unchecked((int)0x80040216),
        // Network security
        AMP_E_UNTRUSTED_CA = unchecked((int)0x80040241),
        AMP_E_BASIC_AUTH_NOT_ALLOWED = unchecked((int)0x80040242),
        //Source Filter install/check error
        AMP_E_RTP_SF_OLD_VERSION = unchecked((int)0x80040300),
        AMP_E_RTP_SF_NOT_INSTALLED = unchecked((int)0x80040301),
        AMP_E_MJPEG_SF_NOT_INSTALLED = unchecked((int)0x80040302),
        AMP_E_MJPEG_SF_OLD_VERSION = unchecked((int)0x80040303),
        //Internal error
        AMP_E_FAIL_ADD_CALLBACK = unchecked((int)0x80040400),
        AMP_E_BUILD_DIRECTSHOW_GRAPH = unchecked((int)0x80040401),
        AMP_E_CONTENT_TYPE = unchecked((int)0x80040402),
        AMP_E_OPERATION_CANCELLED = unchecked((int)0x80040403),
        // Unknown exection
        AMP_E_FAIL = unchecked((int)0x80040500),
        //End of stream
        AMP_E_RECONNECT_REQUIRED = unchecked((int)0x80040600),
        AMP_E_END_OF_STREAM = unchecked((int)0x80040601),
    }

    /// <summary>
    /// AMP Codec type.
    /// </summary>
    public enum AMP_CODEC : int
    {
        /// <summary>
        /// AMP_C_NONE is zero, so a default or uninitialised AMP_CODEC reads as no codec rather
        /// than as a real one.
        /// </summary>
        AMP_C_NONE = 0x00,
        AMP_C_UNKNOWN = 0x01,
        AMP_C_MPEG4 = 0x02,
        AMP_C_MJPEG = 0x03,
        AMP_C_AAC = 0x04,
        AMP_C_G711 = 0x05,
        AMP_C_G726 = 0x06,
        AMP_C_H264 = 0x07,
    }

    /// <summary>
    /// AMP Sample flags.
    /// </summary>
    public enum AMP_SAMPLE : int
    {
        //Flag for decoder that the frame is a key frame. Can used with MPEG4.
        AMP_S_SYNCPOINT = 0x00000001,
        //Flag for decoder that the frame is not complete.
        AMP_S_INCOMPLETE = 0x00000004,
        //Flag for audio that the frame is preroll.
        AMP_S_PREROLL = 0x00000008,
        //Flag for decoder that the sample contains a valid start time
        AMP_S_STARTTIMEVALID = 0x00000010,
        //Flag for decoder that the sample contains a valid stop time
        AMP_S_STOPTIMEVALID = 0x00000100,
    }

    /// <summary>
    /// Video sample Type flags.
    /// Returns type of video sample (I-frame, P-frame and more).
    ///     'AMP_VST_MPEG4_VIDEO_CONFIG':
    ///     Header with MPEG4 settings. Note: Only provided at first connect
    ///     'AMP_VST_MPEG4_VIDEO_IVOP':
    ///     I-frame
    ///     'AMP_VST_MPEG4_VIDEO_PVOP':
    ///     P-frame
    ///     'AMP_VST_MPEG4_VIDEO_BVOP':
    ///     B-frame
    ///     'AMP_VST_MPEG4_VIDEO_FRAGMENT':
    ///     Unknown
    ///     'AMP_VST_MJPEG_VIDEO':
    ///     I-frame in MJPEG format
    ///     'AMP_VST_H264_VIDEO_CONFIG':
    ///     Sequence Parameter Set
    ///     'AMP_VST_H264_VIDEO_IDR':
    ///     H.264 I-frame (known as IDR from 'Instanteneous Decoder Refresh')
    ///     'AMP_VST_H264_VIDEO_NON_IDR':
    ///     H.264 P-frame  (known as Non-IDR)
    ///     'AMP_VST_H264_VIDEO_SEI':
    ///     H.264 SEI message, used to fill data like recording id, recording time etc
    /// </summary>
    public enum AMP_VIDEO_SAMPLE_TYPE : int
    {
        /// <summary>
        /// Values are grouped by hundreds: 0xC8 (200) and up are video, 0x012C (300) is audio and
        /// 0x0190 (400) is metadata, so a range test can split sample kinds without listing every
        /// member.
        /// </summary>
        AMP_VST_UNKNOWN = 0,
        AMP_VST_MPEG4_VIDEO_CONFIG = 0xC8,
        AMP_VST_MPEG4_VIDEO_IVOP = 0xC9,
        AMP_VST_MPEG4_VIDEO_PVOP = 0xCA,
        AMP_VST_MPEG4_VIDEO_BVOP = 0xCB,
        AMP_VST_MPEG4_VIDEO_FRAGMENT = 0xCC,
        AMP_VST_MJPEG_VIDEO = 0xCD,
        AMP_VST_H264_VIDEO_CONFIG = 0xCE,
        AMP_VST_H264_VIDEO_IDR = 0xCF,
        AMP_VST_H264_VIDEO_NON_IDR = 0xD0,
        AMP_VST_H264_VIDEO_SEI = 0xD1,
        AMP_VST_H265_VIDEO_CONFIG = 0xD2,
        AMP_VST_H265_VIDEO_IDR = 0xD3,
        AMP_VST_H265_VIDEO_NON_IDR = 0xD4,
        AMP_VST_MPEG4_AUDIO = 0x012C,
        AMP_VST_METADATA_ONVIF = 0x0190,
    }

    /// <summary>
    /// Status of the AMP object
    /// </summary>
    public enum AMP_STATUS : int
    {
        /// <summary>
        /// There is no zero member, so default(AMP_STATUS) is neither idle nor running.
        /// </summary>
        AMP_STATUS_IDLE = 0x01,
        AMP_STATUS_RUNNING = 0x02,
    }

    /// <summary>
    ///  Security flags.
    /// When a connect fails with
    ///AMP_E_UNTRUSTED_CA then set flag AMP_ALLOW_UNTRUSTED_CERTIFICATE
    ///AMP_E_BASIC_AUTH_NOT_ALLOWED then set flags AMP_ENFORCE_DIGEST_AUTHENTICATION
    /// </summary>
    public enum AMP_NETWORK_SECURITY_FLAGS : int
    {
        /// <summary>
        /// These are single bits and may be combined with bitwise OR, for example 0x1 | 0x4 = 0x5
        /// allows untrusted certificates and enforces digest authentication.
        /// </summary>
        AMP_ALLOW_UNTRUSTED_CERTIFICATE = 0x00000001,
        AMP_REJECT_INVALID_CERTIFICATE_ATTRIBUTES = 0x00000002,
        AMP_ENFORCE_DIGEST_AUTHENTICATION = 0x00000004
    }

    /// <summary>
    /// Each id names the sink method it matches; the 32 variants carry the same event with 32-bit
    /// fields instead of 64-bit ones.
    /// </summary>
    public enum AMP_FUNCTION_ID : int
    {
        /// <summary>
        /// Id for OnError event.
        /// </summary>
        AMP_OnError = 100,
        /// <summary>
        /// Id for OnTriggerData event.
        /// </summary>
        AMP_OnTriggerData = 101,
        /// <summary>
        /// Id for OnTriggerData32 event.
        /// </summary>
        AMP_OnTriggerData32 = 102,
        /// <summary>
        /// Id for OnVideoSample event.
        /// </summary>
        AMP_OnVideoSample = 103,
        /// <summary>
        /// Id for OnVideoSample32 event.
        /// </summary>
        AMP_OnVideoSample32 = 104,
        /// <summary>
        /// Id for OnAudioSample event.
        /// </summary>
        AMP_OnAudioSample = 105,
        /// <summary>
        /// Id for OnAudioSample32 event.
        /// </summary>
        AMP_OnAudioSample32 = 106,
        /// <summary>
        /// Id for OnMetaDataSample event.
        /// </summary>
        AMP_OnMetaDataSample = 107,
        /// <summary>
        /// Id for OnMetaDataSample32 event.
        /// </summary>
        AMP_OnMetaDataSample32 = 108
    };

    #endregion

    #region Event sink interface and related declarations

    /// <summary>
    /// FHidden and ClassInterfaceType.None keep this helper out of type-library browsing and expose
    /// only IRalbeRenEvents to COM.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IRalbeRenEvents_SinkHelper : IRalbeRenEvents
    {
        /// <summary>
        /// Each delegate is optional; an unset delegate makes the matching callback a no-op, so
        /// events can be subscribed to selectively.
        /// </summary>
        public IRalbeRenEvents_OnErrorEventHandler m_OnErrorDelegate = null;
        public IRalbeRenEvents_OnTriggerDataEventHandler m_OnTriggerDataDelegate = null;
        public IRalbeRenEvents_OnTriggerData32EventHandler m_OnTriggerData32Delegate = null;
        public IRalbeRenEvents_OnVideoSampleEventHandler m_OnVideoSampleDelegate = null;
        public IRalbeRenEvents_OnVideoSample32EventHandler m_OnVideoSample32Delegate = null;
        public IRalbeRenEvents_OnAudioSampleEventHandler m_OnAudioSampleDelegate = null;
        public IRalbeRenEvents_OnAudioSample32EventHandler m_OnAudioSample32Delegate = null;
        public IRalbeRenEvents_OnMetaDataSampleEventHandler m_OnMetaDataSampleDelegate = null;
        public IRalbeRenEvents_OnMetaDataSample32EventHandler m_OnMetaDataSample32Delegate = null;
        /// <summary>
        /// Holds the connection-point cookie; it stays zero until something outside this class
        /// assigns it on advise.
        /// </summary>
        public int m_dwCookie = 0;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create sinks.
        /// </summary>
        internal IRalbeRenEvents_SinkHelper()
        {
        }

        // IRalbeRenEvents Members
        public void OnError([In] int ErrorCode)
        {
            // The null check prevents a NullReferenceException from crossing back into the native
            // caller when no handler is set.
            if (m_OnErrorDelegate != null)
            {
                m_OnErrorDelegate(ErrorCode);
                return;
            }
        }
        public void OnTriggerData([In] int CookieID, [In] ulong StartTime, [In] uint UserTime, [In] short UserTimeFract, [In] uint UnitTime, [In] short UnitTimeFract, [In] bool UnitTimeInvalid, [In] string TriggerData)
        {
            // The method body forwards arguments unchanged; any conversion is left to the handler.
            if (m_OnTriggerDataDelegate != null)
            {
                m_OnTriggerDataDelegate(CookieID, StartTime, UserTime, UserTimeFract, UnitTime, UnitTimeFract, UnitTimeInvalid, TriggerData);
                return;
            }
        }
        public void OnTriggerData32([In] int CookieID, [In] int StartTimeLow, [In] int StartTimeHigh, [In] int UserTime, [In] short UserTimeFract, [In] int UnitTime, [In] short UnitTimeFract, [In] bool UnitTimeInvalid, [In] string TriggerData)
        {
            // Types here follow the interface exactly, so UserTimeFract and UnitTimeFract are
            // shorts; changing them would break vtable marshalling.
            if (m_OnTriggerData32Delegate != null)
            {
                m_OnTriggerData32Delegate(CookieID, StartTimeLow, StartTimeHigh, UserTime, UserTimeFract, UnitTime, UnitTimeFract, UnitTimeInvalid, TriggerData);
                return;
            }
        }
        public void OnVideoSample([In] int CookieID, [In] int SampleType, [In] int SampleFlags, [In] ulong StartTime, [In] ulong StopTime, [In] object SampleArray)
        {
            // The handler runs on the thread the component calls back on, so it must not assume
            // the UI thread.
            if (m_OnVideoSampleDelegate != null)
            {
                m_OnVideoSampleDelegate(CookieID, SampleType, SampleFlags, StartTime, StopTime, SampleArray);
                return;
            }
        }
        public void OnVideoSample32([In] int CookieID, [In] int SampleType, [In] int SampleFlags, [In] int StartTimeLow, [In] int StartTimeHigh, [In] int StopTimeLow, [In] int StopTimeHigh, [In] object SampleArray)
        {
            // The delegate is read twice, once for the check and once for the call; if another
            // thread clears it in between, the call can fail.
            if (m_OnVideoSample32Delegate != null)
            {
                m_OnVideoSample32Delegate(CookieID, SampleType, SampleFlags, StartTimeLow, StartTimeHigh, StopTimeLow, StopTimeHigh, SampleArray);
                return;
            }
        }
        public void OnAudioSample([In] int CookieID, [In] int SampleType, [In] int SampleFlags, [In] ulong StartTime, [In] ulong StopTime, [In] object SampleArray)
        {
            if (m_OnAudioSampleDelegate != null)
            {
                m_OnAudioSampleDelegate(CookieID, SampleType, SampleFlags, StartTime, StopTime, SampleArray);
                return;
            }
        }
        public void OnAudioSample32([In] int CookieID, [In] int SampleType, [In] int SampleFlags, [In] int StartTimeLow, [In] int StartTimeHigh, [In] int StopTimeLow, [In] int StopTimeHigh, [In] object SampleArray)
        {
            if (m_OnAudioSample32Delegate != null)
            {
                m_OnAudioSample32Delegate(CookieID, SampleType, SampleFlags, StartTimeLow, StartTimeHigh, StopTimeLow, StopTimeHigh, SampleArray);
                return;
            }
        }
        public void OnMetaDataSample([In] int CookieID, [In] int SampleType, [In] int SampleFlags, [In] ulong StartTime, [In] ulong StopTime, [In] string MetaData)
        {
            // A null MetaData string is passed on as is; the handler must allow for it.
            if (m_OnMetaDataSampleDelegate != null)
            {
                m_OnMetaDataSampleDelegate(CookieID, SampleType, SampleFlags, StartTime, StopTime, MetaData);
                return;
            }
        }
        public void OnMetaDataSample32([In] int CookieID, [In] int SampleType, [In] int SampleFlags, [In] int StartTimeLow, [In] int StartTimeHigh, [In] int StopTimeLow, [In] int StopTimeHigh, [In] string MetaData)
        {
            if (m_OnMetaDataSample32Delegate != null)
            {
                m_OnMetaDataSample32Delegate(CookieID, SampleType, SampleFlags, StartTimeLow, StartTimeHigh, StopTimeLow, StopTimeHigh, MetaData);
                return;
            }
        }
    }
    #endregion
}
