/*
 * Finds the first Terminal Services session on the local machine whose state is active and returns
 * its user and domain names. GetActiveUser enumerates sessions through Wtsapi32, steps through the
 * returned native array one record at a time and calls QuerySessionString for each name.
 */
using System;

using System.Runtime.InteropServices;

    public class ActiveUserHelper
    {
        #region [ WindowsActiveUser ]
        public struct WindowsActiveUser
        {
            public string domain { get; set; }
            public string user { get; set; }
        }
        #endregion

        #region [ Private ProtoTypes ]
        /// <summary>
        /// Members are numbered from zero in this order, which must match the native connect state
        /// values, since State is marshaled as an integer.
        /// </summary>
        private enum WTS_CONNECTSTATE_CLASS
        {
            WTSActive,
            WTSConnected,
            WTSConnectQuery,
            WTSShadow,
            WTSDisconnected,
            WTSIdle,
            WTSListen,
            WTSReset,
            WTSDown,
            WTSInit
        }

        private enum WTS_INFO_CLASS
        {
            WTSUserName = 5,
            WTSDomainName = 7
        }

        /// <summary>
        /// Field order and types must match the native session record, because its marshaled size
        /// is the step used to walk the enumerated array.
        /// </summary>
        private struct WTS_SESSION_INFO
        {
            public Int32 SessionID;
            public IntPtr pWinStationName;
            public WTS_CONNECTSTATE_CLASS State;
        }

        /// <summary>
        /// With no CharSet given, the ANSI entry points are bound, which is why session strings are
        /// read with PtrToStringAnsi.
        /// </summary>
        [DllImport("Wtsapi32.dll", SetLastError = false)]
        private static extern Boolean WTSEnumerateSessions(
                 IntPtr hServer,
                 Int32 Reserved,
                 Int32 Version,
                 out IntPtr ppSessionInfo,
                 out Int32 pCount);

        [DllImport("Wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr memory);

        [DllImport("Wtsapi32.dll", SetLastError = true)]
        private static extern Boolean WTSQuerySessionInformation(
              IntPtr hServer,
              Int32 sessionId,
              WTS_INFO_CLASS wtsInfoClass,
              out IntPtr ppBuffer,
              out Int32 pBytesReturned);
        #endregion

        #region [ Private Static Methods ]
        private static String QuerySessionString(Int32 sessionId, WTS_INFO_CLASS infoClass)
        {
            IntPtr buffer;
            Int32 length;

            // A returned length of one byte or less holds at most the terminator, so it gives an
            // empty string; a failed query also returns the empty string.
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionId, infoClass, out buffer, out length))
                if (length > 1)
                {
                    string rValue = Marshal.PtrToStringAnsi(buffer);
                    WTSFreeMemory(buffer);
                    return rValue;
                }
                else
                    WTSFreeMemory(buffer);

            return String.Empty;
        }
        #endregion

        #region [ Static Methods ]
        public static WindowsActiveUser GetActiveUser()
        {
            IntPtr pSessionInfo = IntPtr.Zero;
            Int32 count = 0;
            // IntPtr.Zero names the local server; a failed enumeration falls through to an empty
            // result.
            if (WTSEnumerateSessions(IntPtr.Zero, 0, 1, out pSessionInfo, out count))
            {
                Int32 dataSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));

                IntPtr dataPointer = pSessionInfo;

                for (int idx = 0; idx < count; idx++)
                {

                    WTS_SESSION_INFO rSessionInfo = (WTS_SESSION_INFO)Marshal.PtrToStructure(dataPointer, typeof(WTS_SESSION_INFO));
                    if(rSessionInfo.State == WTS_CONNECTSTATE_CLASS.WTSActive) {

                        string user = QuerySessionString(rSessionInfo.SessionID, WTS_INFO_CLASS.WTSUserName);
                        string domain = QuerySessionString(rSessionInfo.SessionID, WTS_INFO_CLASS.WTSDomainName);
                        // The array is freed here because this early return skips the free after
                        // the loop.
                        WTSFreeMemory(pSessionInfo);

                        return new WindowsActiveUser() { domain = domain, user = user };
                    }
                    dataPointer += dataSize;
                }

                WTSFreeMemory(pSessionInfo);
            }

            // A default struct has null user and domain, unlike the empty strings from a failed
            // name query.
            return new WindowsActiveUser();
        }
        #endregion
    }
