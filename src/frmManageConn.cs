/*
 * Edits an XML connection configuration that is shared with the caller through SetXMLConfigDoc and
 * stored in VPN_confs.xml. LoadVoiceFromXML reloads the file, adds any RAS phonebook entry it
 * lacks, and fills both tabs; it runs on every tab change and on Reload. Choosing a connection
 * copies its bring-up, retry and reminder attributes into the controls, and saving writes them
 * back by attribute position and saves the file. The alert tab copies its fields into a Module1
 * struct and passes that struct on to be stored. SetXMLConfigDoc must be called before any load or
 * save, because every method works on m_xmlConf.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace PersistentMon
{
    public partial class frmManageConn : System.Windows.Forms.Form
    {

        public frmManageConn()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clear Forms
        /// </summary>
        public void clearForms()
        {   
            cmbVPN.Items.Clear();
            cmbAlertConn.Items.Clear();
            chkBringUp.Checked = false;
            chkAlertActive.Checked = false;
            txtEmail.Text = String.Empty;
            txtPassword.Text = String.Empty;
            txtServerSMTP.Text = String.Empty;
            numIntervalPromemoria.Value = numIntervalPromemoria.Minimum;
            numIntervalRetry.Value = numIntervalRetry.Minimum;
            numRetryAlert.Value = numRetryAlert.Minimum;
            // Saving stays disabled until a connection is selected and both of its stored
            // intervals pass the checks in cmbVPN_SelectedIndexChanged.
            cmdSaveConnOption.Enabled = false;
        }

        #region variabili private
        /// <summary>
        /// Null until SetXMLConfigDoc runs. Loads replace its content from disk, and the save
        /// handlers change it in memory.
        /// </summary>
        private XmlDocument m_xmlConf;
        private const UInt32 ERROR_BUFFER_TOO_SMALL = 603;
        #endregion

        #region metodi public
        public void SetXMLConfigDoc(XmlDocument doc)
        {
            // Only the reference is kept, so the caller's object sees every reload and every
            // in-memory edit this form makes.
            m_xmlConf = doc;
        }

        /// <summary>
        /// Reloads VPN_confs.xml, adds a conn element for each phonebook entry it lacks and fills
        /// both tabs: the connections in document order and the saved alert settings.
        /// </summary>
        public unsafe void LoadVoiceFromXML()
        {
            // Load replaces the whole document, so any edit that was not saved to the file is lost
            // each time this runs.
            m_xmlConf.Load("VPN_confs.xml");
            clearForms();

            // The first call has room for exactly one entry; more entries make it fail with
            // ERROR_BUFFER_TOO_SMALL and report the size they need.
            UInt32 bufferSize = (UInt32)sizeof(Module1.tagRASENTRYNAMEA);
            UInt32 entryCount = 0;
            IntPtr buffer = Marshal.AllocHGlobal((int)bufferSize);
            ((Module1.tagRASENTRYNAMEA*)buffer)->dwSize = (UInt32)sizeof(Module1.tagRASENTRYNAMEA);
            // The API checks dwSize only in the first element. The two null arguments are the
            // reserved value and the phonebook path.
            UInt32 result = Module1.RasEnumEntriesA(null, null, (Module1.tagRASENTRYNAMEA*)buffer, &bufferSize, &entryCount);
            // For example, with three phonebook entries the first call fails here and bufferSize
            // becomes three entry sizes, which the second call fills.
            if (result == ERROR_BUFFER_TOO_SMALL)
            {
                // bufferSize now holds the size that all the entries need.
                buffer = Marshal.ReAllocHGlobal(buffer, (IntPtr)bufferSize);
                ((Module1.tagRASENTRYNAMEA*)buffer)->dwSize = (UInt32)sizeof(Module1.tagRASENTRYNAMEA);
                result = Module1.RasEnumEntriesA(null, null, (Module1.tagRASENTRYNAMEA*)buffer, &bufferSize, &entryCount);
            }
            // When the count is zero or the result is any other error, no entry is merged.
            for (int i = 0; result == 0 && i < entryCount; i++)
            {
                // Only the in-memory document changes here; new entries reach the file only
                // through a later save.
                AddConnIfMissing(new String(((Module1.tagRASENTRYNAMEA*)buffer)[i].szEntryName));
            }
            // The buffer is freed whatever the result, including after a reallocation.
            Marshal.FreeHGlobal(buffer);

            // Both combos take the conn elements in document order, so a combo index is also the
            // element's position in //conn. The selection and save handlers rely on that.
            foreach (XmlNode node in m_xmlConf.SelectNodes("//conn"))
            {
                // The first attribute is taken as the name, which is the order AddConnIfMissing
                // writes.
                cmbVPN.Items.Add(node.Attributes.Item(0).Value);
                cmbAlertConn.Items.Add(node.Attributes.Item(0).Value);
            }

            // IndexOf gives -1 when the saved helper is not among the listed connections, which
            // leaves no selection.
            cmbAlertConn.SelectedIndex = cmbAlertConn.Items.IndexOf(m_xmlConf.SelectSingleNode("//alert/helper").InnerText);
            // Each //alert child read here must exist, or SelectSingleNode returns null and the
            // dereference throws.
            txtServerSMTP.Text = m_xmlConf.SelectSingleNode("//alert/smtp").InnerText;
            txtEmail.Text = m_xmlConf.SelectSingleNode("//alert/account").InnerText;
            txtPassword.Text = m_xmlConf.SelectSingleNode("//alert/password").InnerText;
            txtEmailAlert.Text = m_xmlConf.SelectSingleNode("//alert/email_alert").InnerText;
            decimal after;
            // A value is used only when it is numeric and within the control's range, whose
            // minimum is 4. For example, "2" fails, and the control keeps the 4 that clearForms
            // set.
            if (Decimal.TryParse(m_xmlConf.SelectSingleNode("//alert/after").InnerText, out after) && after >= numRetryAlert.Minimum && after <= numRetryAlert.Maximum)
            {
                numRetryAlert.Value = after;
            }
            // This is a substring test: "si" switches alerts on and "no" leaves them off.
            chkAlertActive.Checked = m_xmlConf.SelectSingleNode("//alert/active").InnerText.Contains("si");
        }
        #endregion

        /// <summary>
        /// Adds a conn element for a phonebook entry that the document lacks: bring-up off, retry
        /// and reminder at the designer's 30 seconds.
        /// </summary>
        /// <param name="name"></param>
        private void AddConnIfMissing(String name)
        {
            // An exact, case-sensitive match on the first attribute means an entry already present
            // is never added twice.
            foreach (XmlNode node in m_xmlConf.SelectNodes("//conn"))
            {
                if (node.Attributes.Item(0).Value == name)
                {
                    return;
                }
            }
            XmlElement conn = m_xmlConf.CreateElement("conn");
            // Callers read these attributes by index (0 name, 1 bringup, 2 retry, 3 reminder), so
            // the order of these calls matters.
            conn.SetAttribute("name", name);
            conn.SetAttribute("bringup", "no");
            conn.SetAttribute("retry", "30");
            conn.SetAttribute("reminder", "30");
            // A connections element must already exist. The new conn goes last, so it appears last
            // in both combos.
            m_xmlConf.SelectSingleNode("//connections").AppendChild(conn);
        }

        #region metodi per la chiusura di frmManageConn
        private void cmdClose_Click(object sender, EventArgs e)
        {
            // Hiding keeps the instance and its loaded state for the next time it is shown.
            this.Hide();
        }
        #endregion

        private void frmManageConn_FormClosing(object sender, FormClosingEventArgs e)
        {
            //frmManageConn da nascondere invece che da chiudere
            this.Hide();
            // A user's close is cancelled and the form only hidden, so the same instance and its
            // loaded state can be shown again; an application exit or a shutdown goes through.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
        }

        private void cmbVPN_SelectedIndexChanged(object sender, EventArgs e)
        {
            // XmlNodeList.Item returns null for an index out of range, including -1, which the
            // check below guards against.
            XmlNode node = m_xmlConf.SelectNodes("//conn").Item(cmbVPN.SelectedIndex);
            decimal result = 0;
            // Disabling first means every early return or rejected value leaves saving off.
            cmdSaveConnOption.Enabled = false;

            if (node != null && cmbVPN.SelectedIndex != -1)
            {
                if (node.Attributes.Item(1).Value.Contains("si") == true)
                {
                    chkBringUp.Checked = true;
                }
                else
                {
                    chkBringUp.Checked = false;
                }
                // For example, a retry of "abc" shows this warning and returns, and both numeric
                // controls keep their previous values.
                if (!Decimal.TryParse(node.Attributes.Item(2).Value, out result))
                {
                    MessageBox.Show("Verificare che l'intervallo di retry sia un valore numerico!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Retry must be between 5 and 65000. A stored "3" shows the range warning, and the
                // reminder is not read.
                if (result >= numIntervalRetry.Minimum && result <= numIntervalRetry.Maximum)
                {
                    numIntervalRetry.Value = Decimal.Parse(node.Attributes.Item(2).Value);

                    //Controllo prima il tipo.
                    if (!Decimal.TryParse(node.Attributes.Item(3).Value, out result))
                    {
                        MessageBox.Show("Verificare che l'intervallo di visualizzazione promemoria sia un valore numerico!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Reminder must be between 5 and 600. With "900" the retry control has already
                    // been updated, but saving stays disabled.
                    if (result >= numIntervalPromemoria.Minimum && result <= numIntervalPromemoria.Maximum)
                    {
                        numIntervalPromemoria.Value = Decimal.Parse(node.Attributes.Item(3).Value);
                        // Saving is enabled only when both stored values pass.
                        cmdSaveConnOption.Enabled = true;
                    }
                    else
                    {
                        MessageBox.Show("Verificare che l'intervallo di visualizzazione promemoria sia compreso tra " + numIntervalPromemoria.Minimum + " e " + numIntervalPromemoria.Maximum + "!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                }
                else
                {
                    MessageBox.Show("Verificare che l'intervallo di retry sia compreso tra " + numIntervalRetry.Minimum + " e " + numIntervalRetry.Maximum + "!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void cmdSaveConnOption_Click(object sender, EventArgs e)
        {
            // This relies on cmbVPN listing the conn elements in document order.
            XmlNode node = m_xmlConf.SelectNodes("//conn").Item(cmbVPN.SelectedIndex);
            decimal intRetry = 0;
            String tmpStrBringUp;
            decimal intPromemoria = 0;
            bool fAlertDisabled = false;

            if (node != null && cmbVPN.SelectedIndex != -1)
            {
                // The control's value is checked again through its text, against the same bounds
                // that are used when a connection is loaded.
                if (!Decimal.TryParse(numIntervalRetry.Value.ToString(), out intRetry))
                {
                    MessageBox.Show("Verificare che l'intervallo di retry sia un valore numerico!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (intRetry >= numIntervalRetry.Minimum && intRetry <= numIntervalRetry.Maximum)
                {
                    if (!Decimal.TryParse(numIntervalPromemoria.Value.ToString(), out intPromemoria))
                    {
                        MessageBox.Show("Verificare che l'intervallo di visualizzazione promemoria sia un valore numerico!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    if (intPromemoria >= numIntervalPromemoria.Minimum && intPromemoria <= numIntervalPromemoria.Maximum)
                    {
                        if (chkBringUp.Checked)
                        {
                            // "si" and "no" are the values that the Contains("si") reads in this
                            // form expect.
                            tmpStrBringUp = "si";
                        }
                        else
                        {
                            tmpStrBringUp = "no";
                        }

                        //Salvataggio in memoria dei valori
                        node.Attributes.Item(1).Value = tmpStrBringUp;
                        // These write back by position, overwriting attributes 2 and 3 of the
                        // chosen conn.
                        node.Attributes.Item(2).Value = intRetry.ToString();
                        node.Attributes.Item(3).Value = intPromemoria.ToString();

                        // A connection put into bring-up while alerts are active turns the alert
                        // off if the helper text contains this name. Because the test is a
                        // substring match, a helper named "VPN-Office" is also matched by a
                        // connection named "VPN".
                        if (chkBringUp.Checked == true && m_xmlConf.SelectSingleNode("//alert/active").InnerXml.Contains("si") == true)
                        {
                            if (m_xmlConf.SelectSingleNode("//alert/helper").InnerText.Contains(node.Attributes.Item(0).Value) == true)
                            {
                                m_xmlConf.SelectSingleNode("//alert/active").InnerXml = "no";
                                fAlertDisabled = true;
                            }
                        }

                        // The whole document is written, including conn elements added during the
                        // last load.
                        try
                        {
                            // The relative file name resolves against the process working
                            // directory.
                            m_xmlConf.Save("VPN_confs.xml");
                            MessageBox.Show("Salvataggio eseguito con successo!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            if (fAlertDisabled == true)
                            {
                                // This warning follows the success message only when the alert was
                                // switched off above.
                                MessageBox.Show("L\'opzione per l\'invio degli alert è stata disabilitata in quanto la stessa connessione non può essere in bringup.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }

                        }
                        catch (Exception savex)
                        {
                            // On failure the in-memory changes remain until the next load
                            // overwrites them.
                            MessageBox.Show("Problemi durante il salvataggio dei dati!" + "\r\n" + "Errore: " + savex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Verificare che l'intervallo di visualizzazione promemoria sia compreso tra " + numIntervalPromemoria.Minimum + " e " + numIntervalPromemoria.Maximum + "!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    MessageBox.Show("Verificare che l'intervallo di retry sia compreso tra " + numIntervalRetry.Minimum + " e " + numIntervalRetry.Maximum + "!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void tabManageConn_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every tab switch reloads from disk, so unsaved edits in the controls are discarded.
            LoadVoiceFromXML();
        }

        private void numRetryAlert_ValueChanged(object sender, EventArgs e)
        {
        }

        private void cmbAlertConn_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An alert needs its helper connection before it can be saved.
            cmdSaveAlertConn.Enabled = (cmbAlertConn.SelectedIndex != -1);
        }

        /// <summary>
        /// Saves the alert tab through Module1.fillXMLDocWithAlertStructAndSave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private unsafe void cmdSaveAlertConn_Click(object sender, EventArgs e)
        {
            Module1.AlertConnectionOption alertConnection = new Module1.AlertConnectionOption();
            // The flag is stored as 1 or 0.
            alertConnection.active = chkAlertActive.Checked ? 1 : 0;
            alertConnection.after = (int)numRetryAlert.Value;
            // The combo's Text is the selected connection name, or empty when nothing is selected.
            CopyToBuffer(cmbAlertConn.Text, alertConnection.helper);
            CopyToBuffer(txtEmailAlert.Text, alertConnection.email_alert);
            CopyToBuffer(txtEmail.Text, alertConnection.account);
            CopyToBuffer(txtPassword.Text, alertConnection.password);
            CopyToBuffer(txtServerSMTP.Text, alertConnection.smtp);
            // The struct is a stack local, so the pointer and its buffers are valid only for the
            // duration of this call.
            Module1.fillXMLDocWithAlertStructAndSave(m_xmlConf, &alertConnection);
        }

        /// <summary>
        /// Copies a text into a null-terminated AlertConnectionOption buffer
        /// </summary>
        /// <param name="text"></param>
        /// <param name="buffer"></param>
        private static unsafe void CopyToBuffer(String text, char* buffer)
        {
            // One slot is kept for the terminator. Longer text is cut to TextLength - 1
            // characters, and empty text writes only '\0' at index 0.
            int length = Math.Min(text.Length, Module1.AlertConnectionOption.TextLength - 1);
            for (int i = 0; i < length; i++)
            {
                // Each UTF-16 char is copied unchanged, with no encoding conversion.
                buffer[i] = text[i];
            }
            buffer[length] = '\0';
        }

        private void cmdReload_Click(object sender, EventArgs e)
        {
            // Like a tab change, this reloads the file and discards edits that were not saved.
            LoadVoiceFromXML();
        }
    }//end public partial class frmManageConn : System.Windows.Forms.Form
}//end namespace PersistentMon
