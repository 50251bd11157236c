using System;
using System.Runtime.InteropServices;

namespace PersistentMon
{
    internal unsafe partial class Module1
    {
        #region Windows API Types

        /// <summary>
        /// RASDIALPARAMSA: entry to dial and the credentials to use (ras.h, ANSI).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct tagRASDIALPARAMSA
        {
            public UInt32 dwSize;
            public fixed sbyte szEntryName[257];
            public fixed sbyte szPhoneNumber[129];
            public fixed sbyte szCallbackNumber[129];
            public fixed sbyte szUserName[257];
            public fixed sbyte szPassword[257];
            public fixed sbyte szDomain[16];
            public UInt32 dwSubEntry;
            // ULONG_PTR on Windows: 32 bits keep the structure at the 1060 bytes of Windows' ANSI layout.
            public UInt32 dwCallbackId;
        }

        /// <summary>
        /// RASENTRYNAMEA: one phonebook entry as RasEnumEntriesA lists it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct tagRASENTRYNAMEA
        {
            public UInt32 dwSize;
            public fixed sbyte szEntryName[257];
            public UInt32 dwFlags;
            public fixed sbyte szPhonebookPath[261];
        }

        /// <summary>
        /// RASCREDENTIALSA: the credentials saved for an entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct tagRASCREDENTIALSA
        {
            public UInt32 dwSize;
            public UInt32 dwMask;
            public fixed sbyte szUserName[257];
            public fixed sbyte szPassword[257];
            public fixed sbyte szDomain[16];
        }

        /// <summary>
        /// RASDIALEXTENSIONS: extended dial options.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct tagRASDIALEXTENSIONS
        {
            public UInt32 dwSize;
            public UInt32 dwfOptions;
            public HWND__* hwndParent;
            public UIntPtr reserved;
            public UIntPtr reserved1;
            public UInt32 dwSizeofEapInfo;
            public byte* pbEapInfo;
        }

        internal struct HRASCONN__
        {
        }

        internal struct HWND__
        {
        }

        internal struct HINSTANCE__
        {
        }

        internal const UInt32 RASCM_UserName = 1;
        internal const UInt32 RASCM_Password = 2;
        internal const UInt32 INFINITE = 0xFFFFFFFF;
        internal const UInt32 WAIT_OBJECT_0 = 0;

        #endregion

        /// <summary>
        /// A monitored connection: the dial parameters first, so RasDialA can take it as
        /// RASDIALPARAMSA, then its handle, its events and its intervals.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct CallConnRAS
        {
            public tagRASDIALPARAMSA dialParams;
            public HRASCONN__* hrasConn;
            // Set when the connection ends.
            public void* hConnEvent;
            // Set by StartRASConn after each successful dial.
            public void* hDisrestarEvent;
            // Set by Form1.StopMonitorMenu to end the monitor loop.
            public void* hStopEvent;
            public Int32 ConnEntryIndex;
            // Seconds between redials and between reminders while the connection is down.
            public UInt32 RetryInterval;
            public UInt32 ReminderInterval;
        }

        /// <summary>
        /// Alert settings as frmManageConn hands them to fillXMLDocWithAlertStructAndSave.
        /// </summary>
        internal struct AlertConnectionOption
        {
            public const int TextLength = 257;
            public Int32 active;
            public fixed char helper[TextLength];
            public Int32 after;
            public fixed char email_alert[TextLength];
            public fixed char account[TextLength];
            public fixed char password[TextLength];
            public fixed char smtp[TextLength];
        }
    }
}
