/*
 * Wraps a native license-check library for managed callers. LicenseUtil.OkToDisplay copies a
 * product key into unmanaged memory as an ANSI string, passes it to the native OkToDisplay entry
 * point and frees the buffer afterwards. LicenseUtil also exposes a table of status codes.
 * TelvelorLicenseException carries three integer error numbers alongside its message and keeps
 * them across serialization.
 */
namespace Agilent.Telvelor.Licensing
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// The deserialization constructor and the GetObjectData override work as a pair, so all three
    /// error numbers survive a serialize and deserialize round trip.
    /// </summary>
    [Serializable]
    public class TelvelorLicenseException : ApplicationException, ISerializable
    {
        /// <summary>
        /// Records all three error numbers and chains the inner exception, so callers see both the
        /// numeric codes and the underlying cause.
        /// </summary>
        public TelvelorLicenseException(int errorNumber, int minorErrorNumber, int systemErrorNumber, string message, Exception inner)
            : base(message, inner)
        {
            this.MajorErrorNumber = errorNumber;
            this.MinorErrorNumber = minorErrorNumber;
            this.SystemErrorNumber = systemErrorNumber;
        }

        public TelvelorLicenseException(int errorNumber, int minorErrorNumber, int systemErrorNumber, string message)
            : base(message)
        {
            this.MajorErrorNumber = errorNumber;
            this.MinorErrorNumber = minorErrorNumber;
            this.SystemErrorNumber = systemErrorNumber;
        }

        /// <summary>
        /// Only the major number is set here, so MinorErrorNumber and SystemErrorNumber keep their
        /// default of 0.
        /// </summary>
        public TelvelorLicenseException(int errorNumber, string message)
            : base(message)
        {
            this.MajorErrorNumber = errorNumber;
        }

        /// <summary>
        /// No message is passed, so Message is the base exception's default text, and the minor and
        /// system numbers stay 0.
        /// </summary>
        public TelvelorLicenseException(int errorNumber) 
        {
            this.MajorErrorNumber = errorNumber;
        }

        public TelvelorLicenseException()
            : base()
        {
        }

        /// <summary>
        /// Reads back exactly the keys that GetObjectData writes. "ErrorNumber" is the key for
        /// MajorErrorNumber, and if a key is missing, GetInt32 throws a SerializationException.
        /// </summary>
        protected TelvelorLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.MajorErrorNumber = info.GetInt32("ErrorNumber");
            this.MinorErrorNumber = info.GetInt32("MinorErrorNumber");
            this.SystemErrorNumber = info.GetInt32("SystemErrorNumber");
        }

        //
        // Summary:
        //     Error Number
        public int MajorErrorNumber { get; set; }

        //
        // Summary:
        //     MinorError Number
        public int MinorErrorNumber { get; set; }

        //
        // Summary:
        //     SystemError Number
        public int SystemErrorNumber { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call stores the message, inner exception and other standard fields before
            // the three extra numbers are added.
            base.GetObjectData(info, context);
            // The key is "ErrorNumber", not "MajorErrorNumber", so renaming it here or in the
            // deserialization constructor alone breaks round trips.
            info.AddValue("ErrorNumber", MajorErrorNumber);
            info.AddValue("MinorErrorNumber", MinorErrorNumber);
            info.AddValue("SystemErrorNumber", SystemErrorNumber);
        }
    }

    /// <summary>
    /// The class is sealed and its constructor is private, so it is used only through its static
    /// members.
    /// </summary>
    public sealed class LicenseUtil
    {
        /// <summary>
        /// These fields read as 0 only until the static constructor runs. The runtime runs it
        /// before any static member of LicenseUtil is first used.
        /// </summary>
        public static int LmForever;
        public static int LmNoConfFile;
        public static int LmBadFile;
        public static int LmNoServer;
        public static int LmMaxUsers;
        public static int LmNoFeature;
        public static int LmBadCode;
        public static int LmLongGone;
        public static int LmBadDate;
        public static int LmOldVer;
        public static int LmCheckInBad;
        public static int LmTooMany;
        public static int LmCantReadKMem;
        public static int LmCantReadVMUnix;
        public static int LmNoReadLic;
        public static int LmTooEarly;
        public static int LmNoSuchAttr;
        public static int LmFeatexclude;
        public static int LmFeatNotInclude;
        public static int LmCantMalloc;
        public static int LmBadParam;
        public static int LmNoKeyData;
        public static int LmBadKeyData;
        public static int LmExpiredKeys;
        public static int LmNoFlexLmInit;
        public static int LmCheckoutFiltered;
        public static int LmInternalError;
        public static int LmBAdVersion;
        public static int LmNoFileOps;
        public static int LmNoDataFile;
        public static int LmNoFileVSend;
        public static int LmFutureFile;
        public static int LmTsOkErr;
        public static int LmLastErrNo;

        /// <summary>
        /// Every error code assigned here is negative, from -1 for LmNoConfFile down to -128 for
        /// LmLastErrNo. LmForever is the one positive value, 3650000.
        /// </summary>
        static LicenseUtil()
        {
            LicenseUtil.LmLastErrNo = -128;
            LicenseUtil.LmTsOkErr = -103;
            LicenseUtil.LmFutureFile = -90;
            LicenseUtil.LmNoFileVSend = -81;
            LicenseUtil.LmNoDataFile = -80;
            LicenseUtil.LmNoFileOps = -79;
            LicenseUtil.LmBAdVersion = -77;
            LicenseUtil.LmInternalError = -76;
            LicenseUtil.LmCheckoutFiltered = -53;
            LicenseUtil.LmNoFlexLmInit = -51;
            LicenseUtil.LmExpiredKeys = -50;
            LicenseUtil.LmBadKeyData = -44;
            LicenseUtil.LmNoKeyData = -43;
            LicenseUtil.LmBadParam = -42;
            LicenseUtil.LmCantMalloc = -40;
            LicenseUtil.LmFeatNotInclude = -39;
            LicenseUtil.LmFeatexclude = -38;
            LicenseUtil.LmNoSuchAttr = -32;
            LicenseUtil.LmTooEarly = -31;
            LicenseUtil.LmNoReadLic = -30;
            LicenseUtil.LmCantReadVMUnix = -28;
            LicenseUtil.LmCantReadKMem = -27;
            LicenseUtil.LmTooMany = -26;
            LicenseUtil.LmCheckInBad = -22;
            LicenseUtil.LmOldVer = -21;
            LicenseUtil.LmBadDate = -11;
            LicenseUtil.LmLongGone = -10;
            LicenseUtil.LmBadCode = -8;
            LicenseUtil.LmNoFeature = -5;
            LicenseUtil.LmMaxUsers = -4;
            LicenseUtil.LmNoServer = -3;
            LicenseUtil.LmBadFile = -2;
            LicenseUtil.LmNoConfFile = -1;
            LicenseUtil.LmForever = 3650000;
        }

        private LicenseUtil()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool OkToDisplay(string productKey)
        {
            // A null key is rejected before any unmanaged memory is allocated. An empty string is
            // still converted and passed on.
            if (productKey == null)
            {
                throw new ArgumentNullException("productKey");
            }

            unsafe
            {
                // pk starts as null, so if StringToHGlobalAnsi throws before a buffer exists, the
                // finally block frees nothing.
                sbyte* pk = null;
                try
                {
                    // The conversion uses the system ANSI code page, so characters it cannot
                    // represent may be replaced, and the native side sees the converted bytes
                    // rather than the original text.
                    IntPtr wideToAnsiPtr = Marshal.StringToHGlobalAnsi(productKey);
                    pk = (sbyte*)wideToAnsiPtr.ToPointer();
                    return NativeMethods.OkToDisplay(pk);
                }
                finally
                {
                    // Freeing in finally releases the buffer even if the native call throws. The
                    // pointer is wrapped back into an IntPtr because FreeHGlobal takes one.
                    if (pk != null)
                    {
                        IntPtr ptr = new IntPtr(pk);
                        Marshal.FreeHGlobal(ptr);
                    }
                }
            }
        }
    }
}
