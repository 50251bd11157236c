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
        [Test]
        public void StartShowsTheOffBadgeAtTheBottomRightAndTheTrayBalloon()
        {
            Start();
            Rectangle area = Screen.GetWorkingArea(new Point(0, 0));
            Assert.AreEqual(new Rectangle(area.Width - 48, area.Height - 78, 48, 48), Program.Bounds);
            Assert.IsTrue(Program.Visible);
            Assert.AreSame(Program.picOff, Program.GetChildAtPoint(new Point(20, 20)));
            NotifyIcon tray = Field<NotifyIcon>(Program, "PersistTryIcon");
            Assert.IsNotNull(tray.Icon);
            StringAssert.Contains("in esecuzione", tray.BalloonTipText);
        }

        [Test]
        public void SecondCopyIsRefusedAndExits()
        {
            Process first = Launch();
            Desktop.Window("Il demone per il monitoraggio delle connessioni .*");
            Process second = Launch();
            // The refusal box, captioned with the product name.
            Desktop.XDoTool("windowfocus --sync " + Desktop.Window("PersistentMon") + " key Return");
            Assert.IsTrue(second.WaitForExit(15000), "the second copy did not exit");
            Assert.AreEqual(0, second.ExitCode);
            Assert.IsFalse(first.HasExited);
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
            Assert.AreEqual("Versione 1.0.0.0", Control<Label>(about, "lblVersion").Text);
            about.Close();
            Assert.IsFalse(about.Visible);
            Assert.IsFalse(about.IsDisposed);
            Menu("mnuAbout").PerformClick();
            Assert.IsTrue(about.Visible);
        }

        [Test]
        public void TerminateAnsweredNoKeepsRunning()
        {
            Start();
            CollectionAssert.IsNotEmpty(Answer("No", () => Menu("mnuTerminate").PerformClick()));
            Pump(200);
            Assert.IsTrue(Program.Visible);
        }

        [Test]
        public void TerminateWhileMonitoringHangsUpAndExits()
        {
            using (Listener server = new Listener())
            {
                Phonebook(new[] { "Ufficio", server.Address, "mario", "segreta" });
                Conn("Ufficio", "si", "5", "10");
                SetElement("boot", "si");
                Process program = Launch();
                Desktop.Window("Il demone per il monitoraggio delle connessioni .*");
                Assert.That(() => server.Accepted, Is.EqualTo(1).After(10000, 100));
                Rectangle area = Screen.GetWorkingArea(new Point(0, 0));
                Desktop.XDoTool(string.Format("mousemove {0} {1} click 3", area.Width - 24, area.Height - 54));
                System.Threading.Thread.Sleep(500);
                Desktop.XDoTool("key Up Return");
                Desktop.XDoTool("windowfocus --sync " + Desktop.Window("PersistentMon") + " key Return");
                Assert.IsTrue(program.WaitForExit(15000), "the program did not exit");
                Assert.AreEqual(0, program.ExitCode);
                Assert.AreEqual(1, server.ClosedByClient);
            }
        }
    }
}
