/*
 * Test support for a Windows Forms program. ProgramTest gives each test a fresh temporary
 * directory as the current directory, seeded with VPN_confs.xml, and lets the test write a
 * phonebook and edit that config. It can start Form1 in the test's own thread and drive its
 * message loop, badge menu, message boxes and popups. Desktop runs the program as a separate
 * process and works its windows through xdotool. Listener stands in for a server and counts the
 * connections the program opens and closes. CreateWorkspace must run before Start or Launch, and
 * CloseProgram undoes both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace PersistentMon.Tests
{
    /// <summary>
    /// A program's working directory of its own (VPN_confs.xml, rasphone.pbk) and the helpers that
    /// drive its forms as a user does: the badge's menu, message boxes, popups.
    /// </summary>
    public abstract class ProgramTest
    {
        /// <summary>
        /// Folder of the assembly that holds Form1; the template VPN_confs.xml is copied from here.
        /// </summary>
        protected static readonly string Bin = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
        protected string Workspace;
        protected Form1 Program;
        /// <summary>
        /// Keys are "name: info" strings gathered by Pump. Because this is a set, a popup seen on
        /// many passes is counted once. It is cleared for each test.
        /// </summary>
        protected readonly HashSet<string> Popups = new HashSet<string>();
        /// <summary>
        /// Processes started by Launch. CloseProgram kills any that are still running.
        /// </summary>
        readonly List<Process> launched = new List<Process>();

        [SetUp]
        public void CreateWorkspace()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each test gets a distinct
            // directory name.
            Workspace = Path.Combine(Path.GetTempPath(), "persistentmon-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Workspace);
            File.Copy(Path.Combine(Bin, "VPN_confs.xml"), Path.Combine(Workspace, "VPN_confs.xml"));
            // Relative paths now resolve inside the workspace.
            Environment.CurrentDirectory = Workspace;
            Popups.Clear();
        }

        [TearDown]
        public void CloseProgram()
        {
            // Menu dereferences Program, so the null check must come first; && short-circuits it.
            if (Program != null && Menu("mnuStopMonitor").Enabled)
            {
                Program.StopMonitorMenu();
            }
            // Popups run on threads of their own; Module1 expects Form1 to be the first open form.
            WaitFor(() => OpenForms().All(f => !(f is frmPopUp)), 15000, "the popups to close");
            // OpenForms returns a snapshot list, so disposing forms does not change the collection
            // being looped over.
            foreach (Form form in OpenForms())
            {
                form.Dispose();
            }
            Program = null;
            foreach (Process process in launched.Where(p => !p.HasExited))
            {
                process.Kill();
            }
            launched.Clear();
        }

        /// <summary>Starts the program in a process of its own, as the README does.</summary>
        protected Process Launch()
        {
            Process program = Desktop.Launch(Workspace);
            launched.Add(program);
            return program;
        }

        /// <summary>Writes rasphone.pbk: each entry as name, host:port, user, password.</summary>
        protected void Phonebook(params string[][] entries)
        {
            StringBuilder text = new StringBuilder();
            foreach (string[] entry in entries)
            {
                text.AppendFormat("[{0}]\nPhoneNumber={1}\nUser={2}\nPassword={3}\n\n", entry);
            }
            // Replaces any phonebook written earlier in the same test.
            File.WriteAllText(Path.Combine(Workspace, "rasphone.pbk"), text.ToString());
        }

        /// <summary>Adds a conn element to the workspace's VPN_confs.xml.</summary>
        protected void Conn(string name, string bringUp, string retry, string reminder)
        {
            string path = Path.Combine(Workspace, "VPN_confs.xml");
            // Replace acts on every "</connections>" in the file; if the tag is absent, the file
            // is written back unchanged.
            File.WriteAllText(path, File.ReadAllText(path).Replace("</connections>",
                string.Format("<conn name=\"{0}\" bringup=\"{1}\" retry=\"{2}\" reminder=\"{3}\" /></connections>", name, bringUp, retry, reminder)));
        }

        /// <summary>
        /// Replaces the text between the first opening and first closing tag of the element. For
        /// example, on "&lt;a&gt;&lt;b&gt;5&lt;/b&gt;&lt;/a&gt;", SetElement("b","9") computes
        /// start = 3 + 1 + 2 = 6 and writes "&lt;a&gt;&lt;b&gt;9&lt;/b&gt;&lt;/a&gt;".
        /// </summary>
        protected void SetElement(string element, string value)
        {
            string path = Path.Combine(Workspace, "VPN_confs.xml");
            string text = File.ReadAllText(path);
            int start = text.IndexOf("<" + element + ">") + element.Length + 2;
            File.WriteAllText(path, text.Substring(0, start) + value + text.Substring(text.IndexOf("</" + element + ">")));
        }

        protected string Config()
        {
            return File.ReadAllText(Path.Combine(Workspace, "VPN_confs.xml"));
        }

        /// <summary>Starts the program as Module1.Main does, without its message loop.</summary>
        protected Form1 Start()
        {
            // Application.Run installs this context; the workers report through it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Program = new Form1();
            Program.Show();
            // Gives the load and show handlers time to run before the test acts.
            Pump(300);
            return Program;
        }

        protected ToolStripItem Menu(string name)
        {
            // Items are looked up by Name. The string indexer of ToolStripItemCollection returns
            // null when no item has that name.
            return Program.picOff.ContextMenuStrip.Items[name];
        }

        /// <summary>The badge's picture in front: Controls run from the front.</summary>
        protected PictureBox Badge()
        {
            // First throws if no PictureBox is visible.
            return Program.Controls.OfType<PictureBox>().First(p => p.Visible);
        }

        protected ToolStripItemCollection Monitored()
        {
            return ((ToolStripMenuItem)Menu("mnuActiveConnections")).DropDownItems;
        }

        protected static T Field<T>(object owner, string name)
        {
            // Looks the field up on the runtime type and includes private fields. An unknown name
            // makes GetField return null, so GetValue throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        protected static T Control<T>(Form form, string name) where T : Control
        {
            // The search includes nested child controls. Single throws when the name matches no
            // control or more than one.
            return (T)form.Controls.Find(name, true).Single();
        }

        protected static List<Form> OpenForms()
        {
            // Retries until a snapshot is copied without the collection changing under it.
            while (true)
            {
                try
                {
                    return Application.OpenForms.Cast<Form>().ToList();
                }
                catch (InvalidOperationException)
                {
                    // A popup thread changed the list meanwhile.
                }
            }
        }

        /// <summary>Runs the message loop for a while, noting the popups shown meanwhile.</summary>
        protected void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // A do-while makes at least one pass even when milliseconds is zero.
            do
            {
                Application.DoEvents();
                foreach (frmPopUp popup in OpenForms().OfType<frmPopUp>())
                {
                    // This key format is the one PopupSeen builds.
                    Popups.Add(popup.lblConnectionName.Text + ": " + popup.lblInfoDisplay.Text);
                }
                Thread.Sleep(20);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        protected void WaitFor(Func<bool> condition, int milliseconds, string what)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is checked before any pumping, so a condition that already holds
            // returns at once. Assert.Fail throws, which ends the loop.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    Assert.Fail("Timed out waiting for " + what);
                }
                Pump(50);
            }
        }

        protected bool PopupSeen(string title, string message)
        {
            return Popups.Contains(title + ": " + message);
        }

        /// <summary>
        /// Runs an action and answers each message box it shows with the button; returns the
        /// boxes as "caption: text".
        /// </summary>
        protected static List<string> Answer(string button, Action action)
        {
            List<string> boxes = new List<string>();
            // A Windows Forms timer ticks on the thread whose message loop is running. The modal
            // loop of a shown message box pumps this thread, so ticks fire while action is blocked
            // in it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form box in OpenForms().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible))
                {
                    // Reads the box's private msgbox_text field by reflection, because the visible
                    // caption is all that Text gives.
                    string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                    boxes.Add(box.Text + ": " + text);
                    // Single throws inside the tick if the box has no button, or more than one,
                    // with that text.
                    box.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Runs even if action throws, so no timer keeps clicking in later tests.
                timer.Stop();
                timer.Dispose();
            }
            return boxes;
        }
    }

    /// <summary>The program in a process of its own, started as the README says, and xdotool.</summary>
    public static class Desktop
    {
        public static Process Launch(string workspace)
        {
            string bin = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
            // Runs the file "PersistentMon" beside the test assembly and passes the full path of
            // PersistentMon.exe as its only argument.
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(bin, "PersistentMon"), Path.Combine(bin, "PersistentMon.exe"));
            start.WorkingDirectory = workspace;
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            Process program = Process.Start(start);
            // Each stderr line of the program is copied to the test's stderr. Reading
            // asynchronously keeps the redirected pipe from filling up and blocking the program.
            program.ErrorDataReceived += (sender, e) => Console.Error.WriteLine(e.Data);
            program.BeginErrorReadLine();
            return program;
        }

        public static string XDoTool(string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("xdotool", arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process tool = Process.Start(start))
            {
                // Output is read to the end before WaitForExit; waiting first could deadlock once
                // the tool fills the pipe.
                string output = tool.StandardOutput.ReadToEnd();
                tool.WaitForExit();
                return output.Trim();
            }
        }

        /// <summary>Presses Return in the named window until the program exits; false if it does not.</summary>
        public static bool AnswerUntilExit(string name, Process program)
        {
            // At most five presses, each followed by a 3-second wait for exit. The window id is
            // looked up again on every attempt.
            for (int attempt = 0; attempt < 5; attempt++)
            {
                XDoTool("windowfocus --sync " + Window(name) + " key Return");
                if (program.WaitForExit(3000))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The visible windows with this exact name.</summary>
        public static string[] Windows(string name)
        {
            // The name sits between ^ and $ as a regular expression, so only whole-name matches
            // are found. RemoveEmptyEntries turns empty output into an empty array.
            return XDoTool("search --onlyvisible --name \"^" + name + "$\"").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Waits for a visible window with this exact name that is not one of those given; its id.</summary>
        public static string Window(string name, params string[] except)
        {
            Stopwatch watch = Stopwatch.StartNew();
            string[] found;
            // Except drops the given ids and duplicates. After 20 seconds without a match,
            // Assert.Less fails the test.
            while ((found = Windows(name).Except(except).ToArray()).Length == 0)
            {
                Assert.Less(watch.ElapsedMilliseconds, 20000, "no window " + name);
                Thread.Sleep(200);
            }
            // Of several matches, the last id that xdotool listed is taken.
            return found.Last();
        }
    }

    /// <summary>A "VPN server": a TCP listener that counts the connections opened and closed by the client.</summary>
    public sealed class Listener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; Address reports the port it chose.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly List<TcpClient> clients = new List<TcpClient>();
        /// <summary>
        /// Both counters are raised with Interlocked by the background threads, so tests can read
        /// them while connections arrive.
        /// </summary>
        public int Accepted;
        public int ClosedByClient;

        public Listener()
        {
            // Starting before the thread is created makes Address valid as soon as the constructor
            // returns.
            listener.Start();
            Thread accepter = new Thread(Accept);
            accepter.IsBackground = true;
            accepter.Start();
        }

        public string Address
        {
            get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    // Stop makes this call throw, which ends the accept thread.
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                lock (clients)
                {
                    clients.Add(client);
                }
                Interlocked.Increment(ref Accepted);
                // One reader thread runs per connection. Read returns 0 only when the client has
                // closed its end. If the client sends data first, the thread ends without counting
                // a close.
                Thread reader = new Thread(delegate()
                {
                    try
                    {
                        if (client.GetStream().Read(new byte[16], 0, 16) == 0)
                        {
                            Interlocked.Increment(ref ClosedByClient);
                        }
                    }
                    catch (Exception)
                    {
                        // Closed by DropAll.
                    }
                });
                reader.IsBackground = true;
                reader.Start();
            }
        }

        /// <summary>The server ends every open connection.</summary>
        public void DropAll()
        {
            // The lock is needed because the accept thread adds clients concurrently.
            lock (clients)
            {
                foreach (TcpClient client in clients)
                {
                    client.Close();
                }
                clients.Clear();
            }
        }

        public void Dispose()
        {
            // Stopping first ends the accept loop, so no new client is added while DropAll runs.
            listener.Stop();
            DropAll();
        }
    }
}
