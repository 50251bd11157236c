namespace PersistentMon
{
    partial class frmManageConn
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmManageConn));
            this.tabManageConn = new System.Windows.Forms.TabControl();
            this.tabPageAlert = new System.Windows.Forms.TabPage();
            this.pnlAlertOption = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblDisplayPassword = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblDisplayUser = new System.Windows.Forms.Label();
            this.txtServerSMTP = new System.Windows.Forms.TextBox();
            this.lblDisplaySMTP = new System.Windows.Forms.Label();
            this.txtEmailAlert = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chkAlertActive = new System.Windows.Forms.CheckBox();
            this.cmdSaveAlertConn = new System.Windows.Forms.Button();
            this.numRetryAlert = new System.Windows.Forms.NumericUpDown();
            this.lblDisplayNumRetry = new System.Windows.Forms.Label();
            this.cmbAlertConn = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPageVPN = new System.Windows.Forms.TabPage();
            this.pnlConnOption = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblDisplaySec = new System.Windows.Forms.Label();
            this.numIntervalPromemoria = new System.Windows.Forms.NumericUpDown();
            this.lblDisplayPromemoria = new System.Windows.Forms.Label();
            this.cmdSaveConnOption = new System.Windows.Forms.Button();
            this.numIntervalRetry = new System.Windows.Forms.NumericUpDown();
            this.lblDisplayRetry = new System.Windows.Forms.Label();
            this.chkBringUp = new System.Windows.Forms.CheckBox();
            this.cmbVPN = new System.Windows.Forms.ComboBox();
            this.lblDisplayVPN = new System.Windows.Forms.Label();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdReload = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.tabManageConn.SuspendLayout();
            this.tabPageAlert.SuspendLayout();
            this.pnlAlertOption.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRetryAlert)).BeginInit();
            this.tabPageVPN.SuspendLayout();
            this.pnlConnOption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIntervalPromemoria)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIntervalRetry)).BeginInit();
            this.SuspendLayout();
            // 
            // tabManageConn
            // 
            this.tabManageConn.Controls.Add(this.tabPageAlert);
            this.tabManageConn.Controls.Add(this.tabPageVPN);
            this.tabManageConn.Location = new System.Drawing.Point(8, 12);
            this.tabManageConn.Name = "tabManageConn";
            this.tabManageConn.SelectedIndex = 0;
            this.tabManageConn.Size = new System.Drawing.Size(354, 251);
            this.tabManageConn.TabIndex = 1;
            this.tabManageConn.SelectedIndexChanged += new System.EventHandler(this.tabManageConn_SelectedIndexChanged);
            // 
            // tabPageAlert
            // 
            this.tabPageAlert.Controls.Add(this.pnlAlertOption);
            this.tabPageAlert.Controls.Add(this.cmbAlertConn);
            this.tabPageAlert.Controls.Add(this.label1);
            this.tabPageAlert.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPageAlert.Location = new System.Drawing.Point(4, 22);
            this.tabPageAlert.Name = "tabPageAlert";
            this.tabPageAlert.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAlert.Size = new System.Drawing.Size(346, 225);
            this.tabPageAlert.TabIndex = 1;
            this.tabPageAlert.Text = "Alternative Alert";
            this.tabPageAlert.UseVisualStyleBackColor = true;
            // 
            // pnlAlertOption
            // 
            this.pnlAlertOption.Controls.Add(this.groupBox1);
            this.pnlAlertOption.Controls.Add(this.txtEmailAlert);
            this.pnlAlertOption.Controls.Add(this.label5);
            this.pnlAlertOption.Controls.Add(this.chkAlertActive);
            this.pnlAlertOption.Controls.Add(this.cmdSaveAlertConn);
            this.pnlAlertOption.Controls.Add(this.numRetryAlert);
            this.pnlAlertOption.Controls.Add(this.lblDisplayNumRetry);
            this.pnlAlertOption.Location = new System.Drawing.Point(25, 56);
            this.pnlAlertOption.Name = "pnlAlertOption";
            this.pnlAlertOption.Size = new System.Drawing.Size(309, 166);
            this.pnlAlertOption.TabIndex = 4;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtPassword);
            this.groupBox1.Controls.Add(this.lblDisplayPassword);
            this.groupBox1.Controls.Add(this.txtEmail);
            this.groupBox1.Controls.Add(this.lblDisplayUser);
            this.groupBox1.Controls.Add(this.txtServerSMTP);
            this.groupBox1.Controls.Add(this.lblDisplaySMTP);
            this.groupBox1.ForeColor = System.Drawing.Color.RoyalBlue;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(302, 85);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Server smtp";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(105, 60);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(186, 20);
            this.txtPassword.TabIndex = 19;
            // 
            // lblDisplayPassword
            // 
            this.lblDisplayPassword.AutoSize = true;
            this.lblDisplayPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplayPassword.Location = new System.Drawing.Point(11, 62);
            this.lblDisplayPassword.Name = "lblDisplayPassword";
            this.lblDisplayPassword.Size = new System.Drawing.Size(56, 13);
            this.lblDisplayPassword.TabIndex = 18;
            this.lblDisplayPassword.Text = "Password:";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(105, 38);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(186, 20);
            this.txtEmail.TabIndex = 17;
            // 
            // lblDisplayUser
            // 
            this.lblDisplayUser.AutoSize = true;
            this.lblDisplayUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplayUser.Location = new System.Drawing.Point(11, 41);
            this.lblDisplayUser.Name = "lblDisplayUser";
            this.lblDisplayUser.Size = new System.Drawing.Size(87, 13);
            this.lblDisplayUser.TabIndex = 16;
            this.lblDisplayUser.Text = "Account di posta";
            // 
            // txtServerSMTP
            // 
            this.txtServerSMTP.Location = new System.Drawing.Point(105, 16);
            this.txtServerSMTP.Name = "txtServerSMTP";
            this.txtServerSMTP.Size = new System.Drawing.Size(186, 20);
            this.txtServerSMTP.TabIndex = 15;
            // 
            // lblDisplaySMTP
            // 
            this.lblDisplaySMTP.AutoSize = true;
            this.lblDisplaySMTP.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplaySMTP.Location = new System.Drawing.Point(11, 20);
            this.lblDisplaySMTP.Name = "lblDisplaySMTP";
            this.lblDisplaySMTP.Size = new System.Drawing.Size(81, 13);
            this.lblDisplaySMTP.TabIndex = 14;
            this.lblDisplaySMTP.Text = "Server di posta:";
            // 
            // txtEmailAlert
            // 
            this.txtEmailAlert.Location = new System.Drawing.Point(76, 116);
            this.txtEmailAlert.Name = "txtEmailAlert";
            this.txtEmailAlert.Size = new System.Drawing.Size(174, 20);
            this.txtEmailAlert.TabIndex = 17;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(4, 119);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(66, 13);
            this.label5.TabIndex = 16;
            this.label5.Text = "Destinatario:";
            // 
            // chkAlertActive
            // 
            this.chkAlertActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkAlertActive.Location = new System.Drawing.Point(7, 142);
            this.chkAlertActive.Name = "chkAlertActive";
            this.chkAlertActive.Size = new System.Drawing.Size(225, 20);
            this.chkAlertActive.TabIndex = 15;
            this.chkAlertActive.Text = "Attiva invio alert intelligente";
            this.chkAlertActive.UseVisualStyleBackColor = true;
            // 
            // cmdSaveAlertConn
            // 
            this.cmdSaveAlertConn.Image = ((System.Drawing.Image)(resources.GetObject("cmdSaveAlertConn.Image")));
            this.cmdSaveAlertConn.Location = new System.Drawing.Point(256, 122);
            this.cmdSaveAlertConn.Name = "cmdSaveAlertConn";
            this.cmdSaveAlertConn.Size = new System.Drawing.Size(49, 39);
            this.cmdSaveAlertConn.TabIndex = 14;
            this.cmdSaveAlertConn.UseVisualStyleBackColor = true;
            this.cmdSaveAlertConn.Click += new System.EventHandler(this.cmdSaveAlertConn_Click);
            // 
            // numRetryAlert
            // 
            this.numRetryAlert.Location = new System.Drawing.Point(208, 93);
            this.numRetryAlert.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numRetryAlert.Name = "numRetryAlert";
            this.numRetryAlert.Size = new System.Drawing.Size(42, 20);
            this.numRetryAlert.TabIndex = 7;
            this.numRetryAlert.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numRetryAlert.ValueChanged += new System.EventHandler(this.numRetryAlert_ValueChanged);
            // 
            // lblDisplayNumRetry
            // 
            this.lblDisplayNumRetry.AutoSize = true;
            this.lblDisplayNumRetry.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplayNumRetry.Location = new System.Drawing.Point(4, 95);
            this.lblDisplayNumRetry.Name = "lblDisplayNumRetry";
            this.lblDisplayNumRetry.Size = new System.Drawing.Size(203, 13);
            this.lblDisplayNumRetry.TabIndex = 6;
            this.lblDisplayNumRetry.Text = "Retry consecutivi prima di inviare un alert:";
            // 
            // cmbAlertConn
            // 
            this.cmbAlertConn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAlertConn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbAlertConn.FormattingEnabled = true;
            this.cmbAlertConn.Location = new System.Drawing.Point(25, 30);
            this.cmbAlertConn.Name = "cmbAlertConn";
            this.cmbAlertConn.Size = new System.Drawing.Size(309, 21);
            this.cmbAlertConn.TabIndex = 3;
            this.cmbAlertConn.SelectedIndexChanged += new System.EventHandler(this.cmbAlertConn_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(192, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Connessioni rilevate nel sistema:";
            // 
            // tabPageVPN
            // 
            this.tabPageVPN.Controls.Add(this.pnlConnOption);
            this.tabPageVPN.Controls.Add(this.cmbVPN);
            this.tabPageVPN.Controls.Add(this.lblDisplayVPN);
            this.tabPageVPN.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPageVPN.Location = new System.Drawing.Point(4, 22);
            this.tabPageVPN.Name = "tabPageVPN";
            this.tabPageVPN.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageVPN.Size = new System.Drawing.Size(346, 225);
            this.tabPageVPN.TabIndex = 0;
            this.tabPageVPN.Text = "Connections BringUp";
            this.tabPageVPN.UseVisualStyleBackColor = true;
            // 
            // pnlConnOption
            // 
            this.pnlConnOption.Controls.Add(this.label3);
            this.pnlConnOption.Controls.Add(this.label2);
            this.pnlConnOption.Controls.Add(this.lblDisplaySec);
            this.pnlConnOption.Controls.Add(this.numIntervalPromemoria);
            this.pnlConnOption.Controls.Add(this.lblDisplayPromemoria);
            this.pnlConnOption.Controls.Add(this.cmdSaveConnOption);
            this.pnlConnOption.Controls.Add(this.numIntervalRetry);
            this.pnlConnOption.Controls.Add(this.lblDisplayRetry);
            this.pnlConnOption.Controls.Add(this.chkBringUp);
            this.pnlConnOption.Location = new System.Drawing.Point(23, 54);
            this.pnlConnOption.Name = "pnlConnOption";
            this.pnlConnOption.Size = new System.Drawing.Size(309, 165);
            this.pnlConnOption.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(9, 123);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(221, 39);
            this.label3.TabIndex = 15;
            this.label3.Text = "N.B. l\'intervallo del promemoria deve essere almeno uguale o multiplo dell\'interval" +
    "lo di ripristino.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(202, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = "secondi";
            // 
            // lblDisplaySec
            // 
            this.lblDisplaySec.AutoSize = true;
            this.lblDisplaySec.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplaySec.Location = new System.Drawing.Point(202, 82);
            this.lblDisplaySec.Name = "lblDisplaySec";
            this.lblDisplaySec.Size = new System.Drawing.Size(44, 13);
            this.lblDisplaySec.TabIndex = 13;
            this.lblDisplaySec.Text = "secondi";
            // 
            // numIntervalPromemoria
            // 
            this.numIntervalPromemoria.Location = new System.Drawing.Point(134, 79);
            this.numIntervalPromemoria.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.numIntervalPromemoria.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numIntervalPromemoria.Name = "numIntervalPromemoria";
            this.numIntervalPromemoria.Size = new System.Drawing.Size(68, 20);
            this.numIntervalPromemoria.TabIndex = 12;
            this.numIntervalPromemoria.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // lblDisplayPromemoria
            // 
            this.lblDisplayPromemoria.AutoSize = true;
            this.lblDisplayPromemoria.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplayPromemoria.Location = new System.Drawing.Point(9, 82);
            this.lblDisplayPromemoria.Name = "lblDisplayPromemoria";
            this.lblDisplayPromemoria.Size = new System.Drawing.Size(119, 13);
            this.lblDisplayPromemoria.TabIndex = 11;
            this.lblDisplayPromemoria.Text = "Mostra promemoria ogni";
            // 
            // cmdSaveConnOption
            // 
            this.cmdSaveConnOption.Image = ((System.Drawing.Image)(resources.GetObject("cmdSaveConnOption.Image")));
            this.cmdSaveConnOption.Location = new System.Drawing.Point(236, 123);
            this.cmdSaveConnOption.Name = "cmdSaveConnOption";
            this.cmdSaveConnOption.Size = new System.Drawing.Size(59, 39);
            this.cmdSaveConnOption.TabIndex = 10;
            this.cmdSaveConnOption.UseVisualStyleBackColor = true;
            this.cmdSaveConnOption.Click += new System.EventHandler(this.cmdSaveConnOption_Click);
            // 
            // numIntervalRetry
            // 
            this.numIntervalRetry.Location = new System.Drawing.Point(134, 53);
            this.numIntervalRetry.Maximum = new decimal(new int[] {
            65000,
            0,
            0,
            0});
            this.numIntervalRetry.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numIntervalRetry.Name = "numIntervalRetry";
            this.numIntervalRetry.Size = new System.Drawing.Size(68, 20);
            this.numIntervalRetry.TabIndex = 9;
            this.numIntervalRetry.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // lblDisplayRetry
            // 
            this.lblDisplayRetry.AutoSize = true;
            this.lblDisplayRetry.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplayRetry.Location = new System.Drawing.Point(9, 55);
            this.lblDisplayRetry.Name = "lblDisplayRetry";
            this.lblDisplayRetry.Size = new System.Drawing.Size(106, 13);
            this.lblDisplayRetry.TabIndex = 8;
            this.lblDisplayRetry.Text = "Tenta il ripristino ogni";
            // 
            // chkBringUp
            // 
            this.chkBringUp.AutoSize = true;
            this.chkBringUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkBringUp.Location = new System.Drawing.Point(12, 18);
            this.chkBringUp.Name = "chkBringUp";
            this.chkBringUp.Size = new System.Drawing.Size(242, 17);
            this.chkBringUp.TabIndex = 3;
            this.chkBringUp.Text = "Attiva la gestione della connessione (bring up)";
            this.chkBringUp.UseVisualStyleBackColor = true;
            // 
            // cmbVPN
            // 
            this.cmbVPN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVPN.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbVPN.FormattingEnabled = true;
            this.cmbVPN.Location = new System.Drawing.Point(23, 27);
            this.cmbVPN.Name = "cmbVPN";
            this.cmbVPN.Size = new System.Drawing.Size(309, 21);
            this.cmbVPN.TabIndex = 1;
            this.cmbVPN.SelectedIndexChanged += new System.EventHandler(this.cmbVPN_SelectedIndexChanged);
            // 
            // lblDisplayVPN
            // 
            this.lblDisplayVPN.AutoSize = true;
            this.lblDisplayVPN.Location = new System.Drawing.Point(20, 10);
            this.lblDisplayVPN.Name = "lblDisplayVPN";
            this.lblDisplayVPN.Size = new System.Drawing.Size(192, 13);
            this.lblDisplayVPN.TabIndex = 0;
            this.lblDisplayVPN.Text = "Connessioni rilevate nel sistema:";
            // 
            // cmdClose
            // 
            this.cmdClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdClose.Image = ((System.Drawing.Image)(resources.GetObject("cmdClose.Image")));
            this.cmdClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdClose.Location = new System.Drawing.Point(186, 269);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(83, 36);
            this.cmdClose.TabIndex = 1;
            this.cmdClose.Text = "&Chiudi";
            this.cmdClose.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdReload
            // 
            this.cmdReload.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdReload.Image = ((System.Drawing.Image)(resources.GetObject("cmdReload.Image")));
            this.cmdReload.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdReload.Location = new System.Drawing.Point(271, 269);
            this.cmdReload.Name = "cmdReload";
            this.cmdReload.Size = new System.Drawing.Size(91, 36);
            this.cmdReload.TabIndex = 2;
            this.cmdReload.Text = "&Ricarica";
            this.cmdReload.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cmdReload.UseVisualStyleBackColor = true;
            this.cmdReload.Click += new System.EventHandler(this.cmdReload_Click);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(5, 272);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(190, 36);
            this.label4.TabIndex = 16;
            this.label4.Text = "La nuova configurazione sarà applicata con il riavvio del monitoring.";
            // 
            // frmManageConn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(369, 317);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmdReload);
            this.Controls.Add(this.tabManageConn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmManageConn";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Manage Connections";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmManageConn_FormClosing);
            this.tabManageConn.ResumeLayout(false);
            this.tabPageAlert.ResumeLayout(false);
            this.tabPageAlert.PerformLayout();
            this.pnlAlertOption.ResumeLayout(false);
            this.pnlAlertOption.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRetryAlert)).EndInit();
            this.tabPageVPN.ResumeLayout(false);
            this.tabPageVPN.PerformLayout();
            this.pnlConnOption.ResumeLayout(false);
            this.pnlConnOption.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIntervalPromemoria)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIntervalRetry)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tabManageConn;
        private System.Windows.Forms.TabPage tabPageVPN;
        private System.Windows.Forms.TabPage tabPageAlert;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.ComboBox cmbVPN;
        private System.Windows.Forms.Label lblDisplayVPN;
        private System.Windows.Forms.ComboBox cmbAlertConn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlAlertOption;
        private System.Windows.Forms.NumericUpDown numRetryAlert;
        private System.Windows.Forms.Label lblDisplayNumRetry;
        private System.Windows.Forms.Panel pnlConnOption;
        private System.Windows.Forms.CheckBox chkBringUp;
        private System.Windows.Forms.NumericUpDown numIntervalRetry;
        private System.Windows.Forms.Label lblDisplayRetry;
        private System.Windows.Forms.Button cmdSaveConnOption;
        private System.Windows.Forms.Button cmdSaveAlertConn;
        private System.Windows.Forms.CheckBox chkAlertActive;
        private System.Windows.Forms.NumericUpDown numIntervalPromemoria;
        private System.Windows.Forms.Label lblDisplayPromemoria;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblDisplaySec;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cmdReload;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtEmailAlert;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblDisplayPassword;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label lblDisplayUser;
        private System.Windows.Forms.TextBox txtServerSMTP;
        private System.Windows.Forms.Label lblDisplaySMTP;

    }
}
