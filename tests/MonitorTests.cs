/*
 * Tests the monitor loop against three local Listener servers, one per phonebook entry. Starting
 * dials only the bring-up entries and shows each one's state in the monitored list, in popups and
 * in the tray icon. A dropped connection is redialled after its retry interval and reminded while
 * it stays down. Stopping hangs every connection up. The boot setting starts monitoring when the
 * program starts, and an unknown entry or a rejected password stays down. State reads a list
 * item's ImageKey, either IconOK or IconStop.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;

namespace PersistentMon.Tests
{
    [TestFixture]
    public class MonitorTests : ProgramTest
    {
        Listener office;
        Listener home;
        Listener spare;

        [SetUp]
        public void Servers()
        {
            office = new Listener();
            home = new Listener();
            spare = new Listener();
            Phonebook(new[] { "Ufficio", office.Address, "mario", "segreta" },
                new[] { "Casa", home.Address, "anna", "pw" },
                new[] { "Backup", spare.Address, "luca", "pw" });
        }

        [TearDown]
        public void StopServers()
        {
            office.Dispose();
            home.Dispose();
            spare.Dispose();
        }

        string State(int index)
        {
            return Monitored()[index].ImageKey;
        }

        Icon TrayIcon()
        {
            return Field<NotifyIcon>(Program, "PersistTrayIcon").Icon;
        }

        void StartMonitoring()
        {
            Menu("mnuStartMonitor").PerformClick();
        }

        [Test]
        public void StartDialsTheBringUpEntriesAndShowsWhichAreUp()
        {
            Conn("Ufficio", "si", "1", "2");
            Conn("Casa", "si", "1", "2");
            Conn("Backup", "no", "1", "2");
            // Casa's server is gone before the start, so Casa's first dial fails while Ufficio's
            // succeeds.
            home.Dispose();
            Start();
            StartMonitoring();
            // Only the two bring-up entries are listed, Ufficio first and Casa second.
            WaitFor(() => Monitored().Count == 2 && State(0) == "IconOK" && State(1) == "IconStop", 5000, "Ufficio up, Casa down");
            Assert.AreEqual("Ufficio", Monitored()[0].Text);
            Assert.AreEqual("Casa", Monitored()[1].Text);
            Assert.AreEqual(1, office.Accepted);
            Assert.AreEqual(0, spare.Accepted, "bring-up \"no\" is not dialled");
            WaitFor(() => PopupSeen("Ufficio", "Connessione attiva.") && PopupSeen("Casa", "Connessione interrotta."), 5000, "the popups");
            // The badge shows picOn while monitoring runs, even with one entry down.
            Assert.AreSame(Program.picOn, Badge());
            Assert.IsFalse(Menu("mnuStartMonitor").Enabled);
            Assert.IsTrue(Menu("mnuStopMonitor").Enabled);
            Assert.IsTrue(Menu("mnuActiveConnections").Enabled);

            // Casa is down, so the tray icon blinks (it changes every 600 ms).
            Pump(700);
            HashSet<Icon> shown = new HashSet<Icon>();
            for (int i = 0; i < 8; i++)
            {
                Pump(300);
                shown.Add(TrayIcon());
            }
            CollectionAssert.AreEquivalent(new[] { Field<Icon>(Program, "step1"), Field<Icon>(Program, "step2") }, shown);
        }

        [Test]
        public void DroppedConnectionIsRedialledEveryRetryIntervalAndRemindedWhileDown()
        {
            // Retry every 2 s and remind every 4 s, so the timings below can be told apart.
            Conn("Ufficio", "si", "2", "4");
            Start();
            StartMonitoring();
            WaitFor(() => Monitored().Count == 1 && State(0) == "IconOK", 5000, "Ufficio up");

            Stopwatch down = Stopwatch.StartNew();
            office.DropAll();
            WaitFor(() => State(0) == "IconStop" && PopupSeen("Ufficio", "Connessione interrotta."), 3000, "the drop");
            WaitFor(() => State(0) == "IconOK" && office.Accepted == 2, 5000, "the redial");
            // The stopwatch starts just before the drop. 1900 ms leaves 100 ms of slack below the
            // two-second retry.
            Assert.GreaterOrEqual(down.ElapsedMilliseconds, 1900, "redialled before the retry interval");
            WaitFor(() => PopupSeen("Ufficio", "Connessione ripristinata."), 3000, "the restored popup");

            // With the server gone the entry stays down, with a reminder every four seconds.
            office.Dispose();
            WaitFor(() => State(0) == "IconStop", 3000, "the second drop");
            // The reminder names the retry interval. The 7-second wait covers the 4-second
            // reminder plus the time taken to notice the drop.
            WaitFor(() => PopupSeen("Ufficio", "Connessione ancora interrotta: nuovo tentativo ogni 2 secondi."), 7000, "the reminder");
            Assert.AreEqual("IconStop", State(0));
        }

        [Test]
        public void StopHangsUpEveryConnectionAndStartWorksAgain()
        {
            Conn("Ufficio", "si", "1", "2");
            Conn("Casa", "si", "1", "2");
            Start();
            StartMonitoring();
            WaitFor(() => Monitored().Count == 2 && State(0) == "IconOK" && State(1) == "IconOK", 5000, "both up");
            // stepAllUp is the tray icon while every monitored entry is up.
            WaitFor(() => TrayIcon() == Field<Icon>(Program, "stepAllUp"), 2000, "the all-up tray icon");

            Menu("mnuStopMonitor").PerformClick();
            // ClosedByClient counts connections the program closed, so this proves it hung up both
            // entries.
            WaitFor(() => office.ClosedByClient == 1 && home.ClosedByClient == 1, 2000, "the hang-ups");
            Assert.AreEqual(0, Monitored().Count);
            Assert.IsTrue(Menu("mnuStartMonitor").Enabled);
            Assert.IsFalse(Menu("mnuStopMonitor").Enabled);
            Assert.AreSame(Program.picOff, Badge());
            // 1500 ms is longer than two blink periods, so a still-blinking icon would have been
            // caught. The icon must rest on step1.
            Pump(1500);
            Assert.AreSame(Field<Icon>(Program, "step1"), TrayIcon());

            StartMonitoring();
            // A second accepted connection on the office server proves the restart dialled again.
            WaitFor(() => Monitored().Count == 2 && State(0) == "IconOK" && office.Accepted == 2, 5000, "monitoring again");
        }

        [Test]
        public void BootItemIsSavedAndStartsMonitoringWhenTheProgramStarts()
        {
            Conn("Ufficio", "si", "5", "10");
            Start();
            // This menu item only saves the boot flag; the office server must not have been
            // dialled yet.
            Menu("mnuAutoBootStartMonitor").PerformClick();
            StringAssert.Contains("<boot>si</boot>", Config());
            Assert.AreEqual(0, office.Accepted);

            CloseProgram();
            Start();
            Assert.IsTrue(Menu("mnuStopMonitor").Enabled);
            WaitFor(() => Monitored().Count == 1 && State(0) == "IconOK" && office.Accepted == 1, 5000, "monitoring at start");
        }

        [Test]
        public void UnknownEntryAndChangedPasswordStayDown()
        {
            // Fantasma is not in the phonebook, so it is shown as down from the start while
            // Ufficio comes up.
            Conn("Fantasma", "si", "1", "5");
            Conn("Ufficio", "si", "1", "5");
            Start();
            StartMonitoring();
            WaitFor(() => Monitored().Count == 2 && State(0) == "IconStop" && State(1) == "IconOK", 5000, "Ufficio up");

            // The server now wants another password: redials with the saved one fail.
            Phonebook(new[] { "Ufficio", office.Address, "mario", "cambiata" });
            office.DropAll();
            WaitFor(() => State(1) == "IconStop", 3000, "the drop");
            // At a one-second retry, 2.5 s allows at least two redials. Accepted staying at 1
            // shows none of them got through.
            Pump(2500);
            Assert.AreEqual("IconStop", State(1));
            Assert.AreEqual("IconStop", State(0));
            Assert.AreEqual(1, office.Accepted);
        }
    }
}
