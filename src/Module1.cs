/*
 * Dials and watches RAS connections from a Windows Forms app, and saves alert settings to an XML
 * file. StarterMonitor takes the connection as an untyped pointer, sets the dial parameter size
 * and creates the drop event. It then dials with credentials read from the default phonebook and
 * hands control to LoopForConnStatus until the stop event is set. The three events in CallConnRAS
 * tie the pieces together: StartRASConn sets hDisrestarEvent after each successful dial, RAS
 * notifications set hConnEvent, and hStopEvent ends the watch. Status goes through the first open
 * form, which is cast to Form1.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace PersistentMon
{
    internal unsafe partial class Module1
    {
        #region Public Methods
        /// <summary>
        /// Hangs up and clears the handle, so a later StartRASConn sees null and skips its own
        /// hang-up.
        /// </summary>
        internal static void CloseVPNConn(CallConnRAS* RASConnStatus)
        {
             Module1.RasHangUpA(RASConnStatus->hrasConn);
             RASConnStatus->hrasConn = null;
        }
        internal static bool StartRASConn(CallConnRAS* RASConnStatus)
        {
            // The cast throws if the first open form is not a Form1.
            Form1 myWinform = (Form1)Application.OpenForms[0];
            // A connection still held from an earlier dial is hung up before redialing, so its
            // handle is not overwritten while the connection is still open.
            if (RASConnStatus->hrasConn != null) { Module1.RasHangUpA(RASConnStatus->hrasConn); RASConnStatus->hrasConn = null;}

            RASConnStatus->hrasConn = null;
            // A null notifier makes RasDialA synchronous, so it returns only when the dial has
            // finished, and zero means success. The CallConnRAS address is passed as the dial
            // parameters, and RasDial needs the handle variable to be null to start a new
            // connection.
            if (Module1.RasDialA(null, null, (tagRASDIALPARAMSA*)RASConnStatus, 0, null, &RASConnStatus->hrasConn) == 0)
            {
                // The drop event is cleared before the new notification is registered, so a signal
                // left over from the old connection is not taken as a drop of this one.
                Module1.ResetEvent(RASConnStatus->hConnEvent);
                Module1.RasConnectionNotificationA(RASConnStatus->hrasConn, RASConnStatus->hConnEvent, 10u);
                // This wakes LoopForConnStatus on index 1, which reports the connection as up.
                Module1.SetEvent(RASConnStatus->hDisrestarEvent);
                myWinform.SetImageConnectionAsUp(RASConnStatus->ConnEntryIndex);
                return true;
            }
            else { return false; }
        }
        /// <summary>
        /// Dials without any hang-up, notification or form update. It returns 0 when RasDialA
        /// succeeds and 1 for any error code, and lpParameter is not read.
        /// </summary>
        internal static uint MyRASDial(CallConnRAS* RASConnStatus, void* lpParameter)
        {
            RASConnStatus->hrasConn = null;
            if (Module1.RasDialA(null, null, (tagRASDIALPARAMSA*)RASConnStatus, 0, null, &RASConnStatus->hrasConn) != 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        internal static bool fillXMLDocWithAlertStructAndSave(XmlDocument xmlConfDocument, AlertConnectionOption* alertConnection)
        {
            String tmpSaveString;
            // Only the value 1 is stored as "si"; any other value is stored as "no".
            if (alertConnection->active == 1) { tmpSaveString = "si"; } else { tmpSaveString = "no"; }
            xmlConfDocument.SelectSingleNode("//alert/active").InnerXml = tmpSaveString;
            // These buffers are read as null-terminated strings and set through InnerText, so XML
            // special characters in them are escaped.
            xmlConfDocument.SelectSingleNode("//alert/helper").InnerText = new string(alertConnection->helper);
            xmlConfDocument.SelectSingleNode("//alert/after").InnerXml = Convert.ToString(alertConnection->after);
            xmlConfDocument.SelectSingleNode("//alert/email_alert").InnerText = new string(alertConnection->email_alert);
            xmlConfDocument.SelectSingleNode("//alert/account").InnerText = new string(alertConnection->account);
            xmlConfDocument.SelectSingleNode("//alert/password").InnerText = new string(alertConnection->password);
            xmlConfDocument.SelectSingleNode("//alert/smtp").InnerText = new string(alertConnection->smtp);

            try 
            {
                // The relative file name resolves against the process's current directory. Both
                // outcomes are shown in a message box, and the return value tells the caller which
                // one occurred.
                xmlConfDocument.Save("VPN_confs.xml");
                MessageBox.Show("Salvataggio eseguito con successo!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (Exception myExc) 
            {
                MessageBox.Show("Problemi durante il salvataggio dei dati!" + "\r\n" + "Errore: " + myExc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false; 
            }
        }
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread. Run blocks until Form1
        /// closes.
        /// </summary>
        [STAThread]
        internal static int Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
            return 0;
        }
        #endregion

        /// <summary>
        /// Copies the credentials saved for the entry into its dial parameters.
        /// </summary>
        internal static bool GetSavedCredentials(CallConnRAS* RASConnStatus)
        {
            tagRASCREDENTIALSA credentials = new tagRASCREDENTIALSA();
            // RAS checks dwSize against the struct it expects. dwMask asks for only the user name
            // and password, and the null phonebook selects the default one.
            credentials.dwSize = (UInt32)sizeof(tagRASCREDENTIALSA);
            credentials.dwMask = RASCM_UserName | RASCM_Password;
            if (Module1.RasGetCredentialsA(null, RASConnStatus->dialParams.szEntryName, &credentials) != 0)
            {
                return false;
            }
            // Each copy moves at most 256 bytes into the dial parameter buffers.
            Module1.strncpy(RASConnStatus->dialParams.szUserName, credentials.szUserName, 256);
            Module1.strncpy(RASConnStatus->dialParams.szPassword, credentials.szPassword, 256);
            return true;
        }

        /// <summary>
        /// Dials the entry with its saved credentials.
        /// </summary>
        internal static bool ExecuteRASConn(CallConnRAS* RASConnStatus)
        {
            // The && short-circuits, so nothing is dialed when the saved credentials cannot be
            // read.
            return GetSavedCredentials(RASConnStatus) && StartRASConn(RASConnStatus);
        }

        /// <summary>
        /// Watches the connection until its stop event is set: tells when it comes up, and while
        /// it is down redials it every retry interval, with a reminder every reminder interval.
        /// </summary>
        internal static void LoopForConnStatus(CallConnRAS* RASConnStatus, int failedRedials)
        {
            Form1 myWinform = (Form1)Application.OpenForms[0];
            String entryName = new String(RASConnStatus->dialParams.szEntryName);
            // Becomes true at the first drop, so every later successful dial is reported as a
            // restore rather than as a first connection.
            bool restored = false;
            // The lowest signaled index is returned first: a stop wins, and a successful dial is
            // told before a drop that follows it.
            void** events = stackalloc void*[3];
            events[0] = RASConnStatus->hStopEvent;
            events[1] = RASConnStatus->hDisrestarEvent;
            events[2] = RASConnStatus->hConnEvent;

            while (true)
            {
                // With bWaitAll 0, the call returns WAIT_OBJECT_0 plus the index of one signaled
                // event.
                UInt32 signaled = Module1.WaitForMultipleObjects(3, events, 0, INFINITE);
                if (signaled == WAIT_OBJECT_0 + 1)
                {
                    Module1.ResetEvent(RASConnStatus->hDisrestarEvent);
                    // The alert count restarts, so the next outage begins again at 1.
                    failedRedials = 0;
                    myWinform.EndTryWaiting(entryName, restored ? "Connessione ripristinata." : "Connessione attiva.", frmPopUp.ImagePopup.Connected);
                    continue;
                }
                // A stop (index 0) or any failed wait ends the watch.
                if (signaled != WAIT_OBJECT_0 + 2)
                {
                    return;
                }

                // hConnEvent is manual-reset and would stay signaled without this, so the next
                // wait would report the same drop again.
                Module1.ResetEvent(RASConnStatus->hConnEvent);
                restored = true;
                myWinform.SetImageConnectionAsDown(RASConnStatus->ConnEntryIndex);
                myWinform.StartTryWaiting(entryName, "Connessione interrotta.", frmPopUp.ImagePopup.Disconnected);

                UInt32 downSeconds = 0;
                // Example: with RetryInterval 30 and ReminderInterval 120, failures at 30, 60 and
                // 90 seconds give no reminder. The failure at 120 gives one, and the next comes at
                // 240.
                UInt32 nextReminder = RASConnStatus->ReminderInterval;
                while (true)
                {
                    // The stop event doubles as the retry timer: a timeout after RetryInterval
                    // seconds means a redial is due, while a signal ends the watch at once.
                    if (Module1.WaitForSingleObject(RASConnStatus->hStopEvent, RASConnStatus->RetryInterval * 1000) == WAIT_OBJECT_0)
                    {
                        return;
                    }
                    // A successful dial sets hDisrestarEvent, which the outer wait tells.
                    if (Module1.StartRASConn(RASConnStatus))
                    {
                        break;
                    }
                    failedRedials++;
                    // The running count of failed redials since the last successful dial is passed
                    // to the form's alert handling.
                    myWinform.StartSendAlert(entryName, failedRedials);
                    downSeconds += RASConnStatus->RetryInterval;
                    // With a ReminderInterval of 0, nextReminder stays 0, so every failed redial
                    // also shows a reminder.
                    if (downSeconds >= nextReminder)
                    {
                        nextReminder += RASConnStatus->ReminderInterval;
                        myWinform.StartTryWaiting(entryName, "Connessione ancora interrotta: nuovo tentativo ogni " + RASConnStatus->RetryInterval + " secondi.", frmPopUp.ImagePopup.Info);
                    }
                }
            }
        }

        internal static uint StarterMonitor(void* RASConn)
        {
            // The same block is used as the dial parameters, so their dwSize is set here before
            // any RAS call.
            CallConnRAS* connection = (CallConnRAS*)RASConn;
            ((tagRASDIALPARAMSA*)connection)->dwSize = (UInt32)sizeof(tagRASDIALPARAMSA);
            connection->hrasConn = null;

            // Creates a manual-reset, initially unsignaled, unnamed event, which
            // RasConnectionNotificationA signals for the events StartRASConn registers.
            connection->hConnEvent = Module1.CreateEventA(null, 1, 0, null);
            if (!ExecuteRASConn(connection))
            {
                // A failed first dial is signaled as a drop, so the loop goes straight into its
                // redial cycle, which waits one retry interval before trying.
                Module1.SetEvent(connection->hConnEvent);
            }
             
            LoopForConnStatus(connection, 0);  
            // Reached once the watch ends, whether through the stop event or a failed wait.
            return 1;
        }

        #region Windows API Code

        /// <summary>
        /// The A suffix selects the ANSI variants of these APIs, hence the sbyte* strings.
        /// </summary>
        [DllImport("ras.dll", SetLastError = true)]
        public static unsafe extern UInt32 RasEnumEntriesA(sbyte* reserved, sbyte* lpszPhonebook, tagRASENTRYNAMEA* lprasentryname, UInt32* lpcb, UInt32* lpcEntries);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static unsafe extern void* CreateEventA(_SECURITY_ATTRIBUTES* lpEventAttributes, Int32 bManualReset, Int32 bInitialState, sbyte* lpName);

        /// <summary>
        /// Sequential layout keeps the Win32 field order that CreateEventA reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct _SECURITY_ATTRIBUTES
        {
            public Int32 nLength;
            public void* lpSecurityDescriptor;
            public Int32 bInheritHandle;
        }

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static unsafe extern Int32 CloseHandle(void* hObject);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public unsafe static extern UInt32 WaitForMultipleObjects(UInt32 nCount, void** lpHandles, Int32 bWaitAll, UInt32 dwMilliseconds);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern void Sleep(UInt32 dwMilliseconds);

        [DllImport("Shell32.dll", SetLastError = true)]
        public unsafe static extern HINSTANCE__* ShellExecuteA(HWND__* hwnd, sbyte* lpOperation, sbyte* lpFile, sbyte* lpParameters, sbyte* lpDirectory, System.Int32 nShowCmd);

        /// <summary>
        /// Cdecl matches the C runtime's calling convention for strncpy.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern sbyte* strncpy(sbyte* dest, sbyte* src, uint Length);

        [DllImport("RasApi32.dll", SetLastError=true)]
        public unsafe static extern UInt32 RasDialA(tagRASDIALEXTENSIONS* lpRasDialExtensions, sbyte* lpszPhonebook, tagRASDIALPARAMSA* lpRasDialParams, UInt32 dwNotifierType, void* lpvNotifier, HRASCONN__** lphRasConn);

        [DllImport("Kernel32.dll", SetLastError=true)]
        public unsafe static extern Int32 SetEvent(void* hEvent);

        [DllImport("RasApi32.dll", SetLastError=true)]
        public unsafe static extern UInt32 RasConnectionNotificationA(HRASCONN__* hrasconn, void* hEvent, UInt32 dwFlags);
    
        [DllImport("Kernel32.dll", SetLastError=true)]
        public unsafe static extern Int32 ResetEvent(void* hEvent);

        [DllImport("RasApi32.dll", SetLastError = true)]
        public unsafe static extern UInt32 RasHangUpA(HRASCONN__* hrasconn);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static unsafe extern UInt32 WaitForSingleObject(void* hHandle, UInt32 dwMilliseconds);

        [DllImport("RasApi32.dll", SetLastError = true)]
        public unsafe static extern UInt32 RasGetCredentialsA(sbyte* lpszPhonebook, sbyte* lpszEntry, tagRASCREDENTIALSA* lpCredentials);

        #endregion
    }
}
