/*
 * Checks how the program starts and what the tray menu does. The off badge sits at the bottom
 * right of the working area, and the tray balloon appears. A second copy is refused, the desktop
 * item hides and shows the badge, and the About form is reused. Terminate asks before ending. Two
 * tests launch the program as a separate process and drive it through the Desktop helpers, which
 * find windows by title and send input with xdotool.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace PersistentMon.Tests
{
    [TestFixture]
    public class StartTests : ProgramTest
    {
        /// <summary>
        /// The pattern matches the tray balloon's window title, whatever follows its fixed opening.
        /// </summary>
        const string Balloon = "Il demone per il monitoraggio delle connessioni .*";

        [Test]
        public void StartShowsTheOffBadgeAtTheBottomRightAndTheTrayBalloon()
        {
            Start();
            Rectangle area = Screen.GetWorkingArea(new Point(0, 0));
            // Example: a 1920×1050 working area gives a 48×48 badge at (1872, 972), so its lower
            // edge sits 30 pixels above the working area's bottom.
            Assert.AreEqual(new Rectangle(area.Width - 48, area.Height - 78, 48, 48), Program.Bounds);
            Assert.IsTrue(Program.Visible);
            Assert.AreSame(Program.picOff, Badge());
            NotifyIcon tray = Field<NotifyIcon>(Program, "PersistTrayIcon");
            Assert.IsNotNull(tray.Icon);
            StringAssert.Contains("in esecuzione", tray.BalloonTipText);
        }

        [Test]
        public void SecondCopyIsRefusedAndExits()
        {
            // The balloon of this copy, not one left by the tests that ran in this process.
            string[] balloons = Desktop.Windows(Balloon);
            Process first = Launch();
            // This waits for a balloon that was not in the earlier list, so the first copy is
            // running before the second is launched.
            Desktop.Window(Balloon, balloons);
            Process second = Launch();
            // The refusal box, captioned with the product name.
            Assert.IsTrue(Desktop.AnswerUntilExit("PersistentMon", second), "the second copy did not exit");
            // The refused copy exits with code 0, and the first copy keeps running.
            Assert.AreEqual(0, second.ExitCode);
            Assert.IsFalse(first.HasExited, "the first copy ended too");
        }

        [Test]
        public void DisplayDesktopManagerHidesAndShowsTheBadge()
        {
            Start();
            Menu("mnuDesktopIcon").PerformClick();
            Assert.IsFalse(Program.Visible);
            Menu("mnuDesktopIcon").PerformClick();
            Assert.IsTrue(Program.Visible);
        }

        [Test]
        public void AboutShowsNameAndVersionAndOpensAgainAfterClosing()
        {
            Start();
            Menu("mnuAbout").PerformClick();
            frmAbout about = OpenForms().OfType<frmAbout>().Single();
            Assert.IsTrue(about.Visible);
            Assert.AreEqual("PersistentMon", Control<Label>(about, "lblProductName").Text);
            // The version text comes from the assembly version.
            Assert.AreEqual("Versione 1.0.0.0", Control<Label>(about, "lblVersion").Text);
            about.Close();
            Assert.IsFalse(about.Visible);
            // Closing only hides the window, so the same instance can be shown again.
            Assert.IsFalse(about.IsDisposed);
            Menu("mnuAbout").PerformClick();
            Assert.IsTrue(about.Visible);
        }

        [Test]
        public void TerminateAnsweredNoKeepsRunning()
        {
            Start();
            // Answering No must still have shown at least one box, and the program stays up
            // afterwards.
            CollectionAssert.IsNotEmpty(Answer("No", () => Menu("mnuTerminate").PerformClick()));
            Pump(200);
            Assert.IsTrue(Program.Visible);
        }

        [Test]
        public void HiddenFormsDoNotHoldBackTheApplicationExit()
        {
            Start();
            Menu("mnuAbout").PerformClick();
            CancelEventArgs exit = new CancelEventArgs();
            // Application.Exit asks every open form. The hidden About form must not cancel, since
            // it cancels only when the user closes it.
            Application.Exit(exit);
            Assert.IsFalse(exit.Cancel);
        }

        [Test]
        public void TerminateWhileMonitoringHangsUpAndExits()
        {
            using (Listener server = new Listener())
            {
                Phonebook(new[] { "Ufficio", server.Address, "mario", "segreta" });
                Conn("Ufficio", "si", "5", "10");
                SetElement("boot", "si");
                string[] balloons = Desktop.Windows(Balloon);
                Process program = Launch();
                // The balloon covers the badge until it is clicked away.
                Desktop.XDoTool("mousemove --window " + Desktop.Window(Balloon, balloons) + " 20 20 click 1");
                // This polls every 100 ms for up to 10 s until the boot setting has dialled the
                // server once.
                Assert.That(() => server.Accepted, Is.EqualTo(1).After(10000, 100));
                // So does the "Connessione attiva." popup for about four seconds.
                System.Threading.Thread.Sleep(6000);
                Rectangle area = Screen.GetWorkingArea(new Point(0, 0));
                // Width-24 and Height-54 are the centre of the 48×48 badge placed at Width-48,
                // Height-78. Button 3 is a right-click, which opens the tray menu.
                Desktop.XDoTool(string.Format("mousemove {0} {1} click 3", area.Width - 24, area.Height - 54));
                System.Threading.Thread.Sleep(500);
                // Up then Return picks the menu item this test relies on to terminate the program.
                Desktop.XDoTool("key Up Return");
                // AnswerUntilExit keeps answering boxes titled with the product name until the
                // process ends.
                Assert.IsTrue(Desktop.AnswerUntilExit("PersistentMon", program), "the program did not exit");
                Assert.AreEqual(0, program.ExitCode);
                // The single hang-up on the server shows the connection was closed before the
                // program exited.
                Assert.AreEqual(1, server.ClosedByClient);
            }
        }
    }
}
