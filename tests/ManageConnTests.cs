/*
 * Drives the management form opened from the tray menu. The form should list the phonebook in both
 * tabs and fill the alert tab from the saved file. Per-connection bring-up settings should be
 * saved to VPN_confs.xml and come back after a reload and after a restart. Bad values in the file
 * warn and keep saving disabled, and bringing up the alert's helper switches the alert off. Writes
 * that fail show an error. Answer presses the named button on each message box the action raises
 * and returns what those boxes showed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;

namespace PersistentMon.Tests
{
    [TestFixture]
    public class ManageConnTests : ProgramTest
    {
        frmManageConn manage;

        [SetUp]
        public void SavedConfiguration()
        {
            // No test here starts monitoring, so these addresses only give the entries something
            // to hold.
            Phonebook(new[] { "Ufficio", "127.0.0.1:1", "mario", "segreta" },
                new[] { "Casa", "127.0.0.1:1", "anna", "pw" },
                new[] { "Backup", "127.0.0.1:1", "luca", "pw" });
            // Only Casa has saved bring-up settings. The alert section below is complete, so the
            // alert tab can be checked field by field.
            Conn("Casa", "si", "60", "120");
            SetElement("active", "si");
            SetElement("helper", "Backup");
            SetElement("after", "6");
            SetElement("smtp", "posta.example.it");
            SetElement("account", "avvisi@example.it");
            SetElement("password", "chiave");
            SetElement("email_alert", "tecnico@example.it");
        }

        void Open()
        {
            Menu("mnuManageEntries").PerformClick();
            // Single also checks that opening the form again does not leave a second instance
            // around.
            manage = OpenForms().OfType<frmManageConn>().Single();
        }

        T Get<T>(string name) where T : Control
        {
            return Control<T>(manage, name);
        }

        /// <summary>Chooses a connection on the "Connections BringUp" tab, showing it first.</summary>
        void Choose(string name)
        {
            Get<TabControl>("tabManageConn").SelectedTab = Get<TabPage>("tabPageVPN");
            Get<ComboBox>("cmbVPN").SelectedItem = name;
        }

        [Test]
        public void ListsThePhonebookInBothTabsAndTheSavedAlertAndOpensAgainAfterClosing()
        {
            Start();
            Open();
            string[] names = { "Casa", "Ufficio", "Backup" };
            // Both combos must hold the same three names in the same order.
            CollectionAssert.AreEqual(names, Get<ComboBox>("cmbVPN").Items);
            CollectionAssert.AreEqual(names, Get<ComboBox>("cmbAlertConn").Items);
            Assert.AreEqual("Backup", Get<ComboBox>("cmbAlertConn").SelectedItem);
            Assert.AreEqual("posta.example.it", Get<TextBox>("txtServerSMTP").Text);
            Assert.AreEqual("avvisi@example.it", Get<TextBox>("txtEmail").Text);
            Assert.AreEqual("chiave", Get<TextBox>("txtPassword").Text);
            Assert.AreEqual("tecnico@example.it", Get<TextBox>("txtEmailAlert").Text);
            // The saved "after" value of 6 appears as the alert retry count.
            Assert.AreEqual(6, Get<NumericUpDown>("numRetryAlert").Value);
            Assert.IsTrue(Get<CheckBox>("chkAlertActive").Checked);

            // Closing with the button and closing the window must both only hide the form, so the
            // menu can show it again.
            Get<Button>("cmdClose").PerformClick();
            Assert.IsFalse(manage.Visible);
            Open();
            Assert.IsTrue(manage.Visible);
            manage.Close();
            Assert.IsFalse(manage.Visible);
            Open();
            Assert.IsTrue(manage.Visible);
        }

        [Test]
        public void SavedBringUpSettingsComeBackAfterReloadAndRestart()
        {
            Start();
            Open();
            Choose("Casa");
            Assert.IsTrue(Get<CheckBox>("chkBringUp").Checked);
            Assert.AreEqual(60, Get<NumericUpDown>("numIntervalRetry").Value);
            Assert.AreEqual(120, Get<NumericUpDown>("numIntervalPromemoria").Value);
            Assert.IsTrue(Get<Button>("cmdSaveConnOption").Enabled);

            // Every bring-up field is changed before saving, so the file check below sees all
            // three new values together.
            Get<CheckBox>("chkBringUp").Checked = false;
            Get<NumericUpDown>("numIntervalRetry").Value = 90;
            Get<NumericUpDown>("numIntervalPromemoria").Value = 180;
            CollectionAssert.AreEqual(new[] { "Info: Salvataggio eseguito con successo!" },
                Answer("OK", () => Get<Button>("cmdSaveConnOption").PerformClick()));
            // The match is on the exact text, so attribute order and quoting are part of what is
            // checked.
            StringAssert.Contains("<conn name=\"Casa\" bringup=\"no\" retry=\"90\" reminder=\"180\" />", Config());
            // Ufficio had no saved settings, and after a save it appears with bring-up "no" and 30
            // for both intervals.
            StringAssert.Contains("<conn name=\"Ufficio\" bringup=\"no\" retry=\"30\" reminder=\"30\" />", Config());

            // After the reload the connection is chosen again, so the form reads its values from
            // the file afresh.
            Get<Button>("cmdReload").PerformClick();
            Choose("Casa");
            Assert.AreEqual(90, Get<NumericUpDown>("numIntervalRetry").Value);

            // A full restart proves the values come from VPN_confs.xml and not from the form's
            // memory.
            CloseProgram();
            Start();
            Open();
            Choose("Casa");
            Assert.IsFalse(Get<CheckBox>("chkBringUp").Checked);
            Assert.AreEqual(90, Get<NumericUpDown>("numIntervalRetry").Value);
            Assert.AreEqual(180, Get<NumericUpDown>("numIntervalPromemoria").Value);
        }

        [Test]
        public void RetryInTheFileThatIsNotANumberOrOutOfRangeWarnsAndLeavesSaveDisabled()
        {
            // "trenta" is not a number, and 3 lies below the 5 to 65000 range the warning names.
            Conn("Casa2", "no", "trenta", "30");
            Conn("Casa3", "no", "3", "30");
            Start();
            Open();
            CollectionAssert.AreEqual(new[] { "Info: Verificare che l'intervallo di retry sia un valore numerico!" },
                Answer("OK", () => Choose("Casa2")));
            // The save button stays disabled after each warning, so the bad value cannot be
            // written back.
            Assert.IsFalse(Get<Button>("cmdSaveConnOption").Enabled);
            CollectionAssert.AreEqual(new[] { "Info: Verificare che l'intervallo di retry sia compreso tra 5 e 65000!" },
                Answer("OK", () => Choose("Casa3")));
            Assert.IsFalse(Get<Button>("cmdSaveConnOption").Enabled);
        }

        [Test]
        public void BringUpOnTheHelperSwitchesTheAlertOff()
        {
            Start();
            Open();
            // Backup is the alert's helper, so saving it with bring-up on gives two boxes. The
            // file ends with the alert inactive and Backup brought up.
            Choose("Backup");
            Get<CheckBox>("chkBringUp").Checked = true;
            CollectionAssert.AreEqual(new[] { "Info: Salvataggio eseguito con successo!",
                    "Warning: L'opzione per l'invio degli alert è stata disabilitata in quanto la stessa connessione non può essere in bringup." },
                Answer("OK", () => Get<Button>("cmdSaveConnOption").PerformClick()));
            StringAssert.Contains("<active>no</active>", Config());
            StringAssert.Contains("<conn name=\"Backup\" bringup=\"si\"", Config());
        }

        [Test]
        public void AlertSaveWritesAllSevenValues()
        {
            Start();
            Open();
            // All seven alert values are changed, so the save is checked against a file that still
            // holds the old ones.
            Get<ComboBox>("cmbAlertConn").SelectedItem = "Ufficio";
            Get<TextBox>("txtServerSMTP").Text = "127.0.0.1:2525";
            Get<TextBox>("txtEmail").Text = "monitor@example.it";
            // The ampersand and angle brackets must be saved as XML entities, as the expected
            // password element shows.
            Get<TextBox>("txtPassword").Text = "nuova&<1>";
            Get<TextBox>("txtEmailAlert").Text = "reperibile@example.it";
            Get<NumericUpDown>("numRetryAlert").Value = 7;
            Get<CheckBox>("chkAlertActive").Checked = false;
            CollectionAssert.AreEqual(new[] { "Info: Salvataggio eseguito con successo!" },
                Answer("OK", () => Get<Button>("cmdSaveAlertConn").PerformClick()));
            string saved = Config();
            foreach (string value in new[] { "<active>no</active>", "<helper>Ufficio</helper>", "<after>7</after>",
                "<email_alert>reperibile@example.it</email_alert>", "<account>monitor@example.it</account>",
                "<password>nuova&amp;&lt;1&gt;</password>", "<smtp>127.0.0.1:2525</smtp>" })
            {
                StringAssert.Contains(value, saved);
            }
        }

        [Test]
        public void SavesThatCannotWriteTheFileShowTheError()
        {
            Start();
            Open();
            string saved = Config();
            // The alert's button is on the tab that shows first; choosing a connection reads the file.
            foreach (Action save in new Action[] { () => Get<Button>("cmdSaveAlertConn").PerformClick(),
                () => Get<Button>("cmdSaveConnOption").PerformClick(), () => Menu("mnuAutoBootStartMonitor").PerformClick() })
            {
                // A directory with the configuration's name makes each write fail while the
                // program still runs.
                File.Delete("VPN_confs.xml");
                Directory.CreateDirectory("VPN_confs.xml");
                // StartsWith leaves room for any detail that follows the fixed error text.
                StringAssert.StartsWith("Error: Problemi durante il salvataggio dei dati!", Answer("OK", save).Single());
                Directory.Delete("VPN_confs.xml");
                File.WriteAllText("VPN_confs.xml", saved);
                Choose("Casa");
            }
        }
    }
}
