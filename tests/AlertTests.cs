/*
 * Tests the alert path. The Ufficio entry can never be redialled, and the alert is switched on
 * with Backup as its helper. After the set number of failed redials the program should dial the
 * helper, send one mail through a local SMTP server and hang the helper up again. If the helper
 * cannot be dialled, or the alert is off, nothing is sent. SetUp gives every test fresh servers:
 * Listener objects play the remote ends and SmtpServer records each mail session. The ProgramTest
 * base supplies the phonebook, the configuration and the waiting helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NUnit.Framework;

namespace PersistentMon.Tests
{
    [TestFixture]
    public class AlertTests : ProgramTest
    {
        Listener office;
        Listener helper;
        SmtpServer smtp;

        [SetUp]
        public void Servers()
        {
            office = new Listener();
            helper = new Listener();
            smtp = new SmtpServer();
            // Ufficio's server is down, so it fails every redial.
            office.Dispose();
            // Each phonebook row holds the entry name, the address of the server it reaches, the
            // user name and the password.
            Phonebook(new[] { "Ufficio", office.Address, "mario", "segreta" },
                new[] { "Backup", helper.Address, "luca", "pw" });
            // Conn takes the entry name, the bring-up flag, the retry interval and the reminder
            // interval. Ufficio is brought up and redialled every second. Backup is not brought
            // up, so only the alert should ever dial it.
            Conn("Ufficio", "si", "1", "30");
            Conn("Backup", "no", "1", "30");
            SetElement("active", "si");
            SetElement("helper", "Backup");
            // The alert fires after two failed redials. With a one-second retry that should happen
            // within a few seconds, well inside the 10-second wait below.
            SetElement("after", "2");
            SetElement("email_alert", "tecnico@example.it");
            SetElement("account", "avvisi@example.it");
            SetElement("password", "chiave");
            // The smtp element carries host and port together, here the loopback address and the
            // port the listener picked.
            SetElement("smtp", smtp.Address);
        }

        [TearDown]
        public void StopServers()
        {
            helper.Dispose();
            smtp.Dispose();
        }

        [Test]
        public void AfterTheFailedRedialsOneMailGoesThroughTheHelper()
        {
            Start();
            Menu("mnuStartMonitor").PerformClick();
            WaitFor(() => smtp.Mails.Count == 1, 10000, "the alert mail");
            string mail = smtp.Mails[0];
            // Decode turns the credentials into "account\npassword\n" whether the client uses AUTH
            // LOGIN or AUTH PLAIN, so one Contains check covers both mechanisms.
            StringAssert.Contains("avvisi@example.it\nchiave\n", mail, "authenticated with the account");
            StringAssert.Contains("MAIL FROM:<avvisi@example.it>", mail);
            StringAssert.Contains("RCPT TO:<tecnico@example.it>", mail);
            StringAssert.Contains("Subject: PersistentMon: connessione Ufficio interrotta", mail);
            // ClosedByClient shows that the program itself hung up the helper connection after the
            // mail. Accepted equal to 1 shows the helper was dialled only once.
            WaitFor(() => helper.ClosedByClient == 1, 3000, "the helper hang-up");
            Assert.AreEqual(1, helper.Accepted);

            // Three more seconds of one-second redials must not add a mail, and Ufficio must stay
            // shown as down.
            Pump(3000);
            Assert.AreEqual(1, smtp.Mails.Count, "one mail, not one per redial");
            Assert.AreEqual("IconStop", Monitored()[0].ImageKey);
        }

        [Test]
        public void HelperThatCannotBeDialledSendsNothing()
        {
            // The helper's server is closed before the program starts, so dialling the helper
            // fails. The SMTP server must see no session at all, and monitoring must keep running.
            helper.Dispose();
            Start();
            Menu("mnuStartMonitor").PerformClick();
            Pump(5000);
            Assert.AreEqual(0, smtp.Mails.Count);
            Assert.AreEqual(0, smtp.Sessions);
            Assert.IsTrue(Menu("mnuStopMonitor").Enabled);
            Assert.AreEqual("IconStop", Monitored()[0].ImageKey);
        }

        [Test]
        public void AlertSwitchedOffSendsNothing()
        {
            // This overrides the "si" set in SetUp. Then neither the helper nor the SMTP server
            // may be contacted.
            SetElement("active", "no");
            Start();
            Menu("mnuStartMonitor").PerformClick();
            Pump(5000);
            Assert.AreEqual(0, smtp.Sessions);
            Assert.AreEqual(0, helper.Accepted);
        }
    }

    /// <summary>A small SMTP server: notes each session's commands, decoded credentials and message.</summary>
    public sealed class SmtpServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port; Address reads the chosen port back
        /// from LocalEndpoint.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Mails = new List<string>();
        /// <summary>
        /// The server thread increments this with Interlocked, and the test thread reads it.
        /// </summary>
        public int Sessions;

        public SmtpServer()
        {
            listener.Start();
            // A background thread does not keep the test process alive. Dispose stops the
            // listener, which makes AcceptTcpClient throw, and the catch below ends the loop.
            Thread server = new Thread(Serve);
            server.IsBackground = true;
            server.Start();
        }

        public string Address
        {
            get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        static string Decode(string base64)
        {
            // Example: an AUTH PLAIN payload decoding to "\0user\0pw" becomes "\nuser\npw", and
            // TrimStart leaves "user\npw".
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64)).Replace('\0', '\n').TrimStart('\n');
        }

        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                // Sessions counts every connection, even one that never sends a mail.
                Interlocked.Increment(ref Sessions);
                using (client)
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    StreamWriter writer = new StreamWriter(client.GetStream());
                    // SMTP replies end in CRLF. AutoFlush sends each reply at once, so the client
                    // is never left waiting for a line still sitting in the buffer.
                    writer.NewLine = "\r\n";
                    writer.AutoFlush = true;
                    // One builder per connection gathers the decoded credentials and every
                    // recorded command. The whole text becomes one entry in Mails when DATA ends.
                    StringBuilder session = new StringBuilder();
                    writer.WriteLine("220 localhost");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string command = line.ToUpperInvariant();
                        if (command.StartsWith("EHLO"))
                        {
                            writer.WriteLine("250-localhost");
                            writer.WriteLine("250 AUTH LOGIN PLAIN");
                        }
                        else if (command.StartsWith("AUTH LOGIN"))
                        {
                            // AUTH LOGIN answers two challenges, each with its own base64 line,
                            // and both are decoded into the session.
                            writer.WriteLine("334 VXNlcm5hbWU6");
                            session.Append(Decode(reader.ReadLine())).Append('\n');
                            writer.WriteLine("334 UGFzc3dvcmQ6");
                            session.Append(Decode(reader.ReadLine())).Append('\n');
                            writer.WriteLine("235 ok");
                        }
                        else if (command.StartsWith("AUTH PLAIN"))
                        {
                            // Substring(11) skips "AUTH PLAIN " (eleven characters), so this
                            // expects the credentials on the same line as the command.
                            session.Append(Decode(line.Substring(11))).Append('\n');
                            writer.WriteLine("235 ok");
                        }
                        else if (command == "DATA")
                        {
                            writer.WriteLine("354 go on");
                            // The message body is copied line by line up to the lone "." that ends
                            // DATA.
                            while ((line = reader.ReadLine()) != ".")
                            {
                                session.Append(line).Append('\n');
                            }
                            writer.WriteLine("250 queued");
                            // The lock keeps additions to Mails in order while another
                            // connection's thread may also be adding.
                            lock (Mails)
                            {
                                Mails.Add(session.ToString());
                            }
                        }
                        else if (command == "QUIT")
                        {
                            writer.WriteLine("221 bye");
                            break;
                        }
                        else
                        {
                            // MAIL FROM, RCPT TO and any other command are recorded and accepted,
                            // which is why the test finds them in the mail text.
                            session.Append(line).Append('\n');
                            writer.WriteLine("250 ok");
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
