/*
 * Runs a tray daemon that watches the RAS connections marked as enabled in VPN_confs.xml, with one
 * unmanaged CallConnRAS and one background thread for each, and shows their state in the tray
 * icon, a 48x48 always-on-top badge and a submenu. Starting the monitor runs a BackgroundWorker
 * that walks the config, adds a submenu item for each enabled entry and starts a
 * Module1.StarterMonitor thread for it; an item's position matches the ConnEntryIndex stored for
 * its connection. SetImageConnectionAsUp/Down and StartSendAlert post to the UI thread, where
 * m_totalActiveConnection tracks the IconOK items and drives the icon that bgTryingToConnect
 * blinks. StopMonitorMenu signals, joins, hangs up and frees every connection, then resets the UI,
 * and Terminate runs it before exiting while monitoring is on.
 */
using System;
using System.Windows.Forms;

namespace PersistentMon
{
    using System.Collections.Generic;

    using System.ComponentModel;

    using System.Drawing;



    using System.Net.Mail;

    using System.Net.NetworkInformation;

    using System.Net.Sockets;

    using System.Runtime.InteropServices;

    using System.Xml;

    public partial class Form1 : Form
    {
        NotifyIcon PersistTrayIcon;

        ContextMenuStrip mnuMainPersistentMon;

        ToolStripMenuItem mnuTerminate;

        ToolStripMenuItem mnuStartMonitor;

        ToolStripSeparator toolStripSeparator1;

        ToolStripMenuItem mnuActiveConnections;

        ToolStripSeparator toolStripSeparator2;

        ContextMenuStrip mnuConnections;

        ToolStripMenuItem mnuManageEntries;

        ImageList imgRepository;

        /// <summary>
        /// The loaded configuration, shared by the start worker, the alert methods and the
        /// connection manager; every write to it is saved back to VPN_confs.xml.
        /// </summary>
        XmlDocument xmlConfDocument;

        frmManageConn frmManageConnection;

        /// <summary>
        /// Sends one alert mail at a time; StartSendAlert won't start it while it is busy.
        /// </summary>
        BackgroundWorker bgSendAlert;

        frmAbout frmAboutSoftware;

        ToolStripMenuItem mnuGeneralOptions;

        ToolStripMenuItem mnuStopMonitor;

        /// <summary>
        /// Reports progress on a timer so that StatusTryingConnections can blink the tray icon on
        /// the UI thread.
        /// </summary>
        BackgroundWorker bgTryingToConnect;

        System.ComponentModel.IContainer components;

        /// <summary>
        /// Built anew on each start; its DoWork is StartMonitorMenu.
        /// </summary>
        BackgroundWorker starterAllConnections;

        /// <summary>
        /// The two frames of the blinking tray icon, used while a connection is not up.
        /// </summary>
        System.Drawing.Icon step1;

        System.Drawing.Icon step2;

        /// <summary>
        /// Tray icon used once every submenu item shows IconOK.
        /// </summary>
        System.Drawing.Icon stepAllUp;

        // The CallConnRAS of each monitored connection, in unmanaged memory, and its thread.
        List<IntPtr> monitoredConnections = new List<IntPtr>();

        /// <summary>
        /// Parallel to monitoredConnections: the thread at each position runs StarterMonitor on the
        /// memory at the same position.
        /// </summary>
        List<System.Threading.Thread> monitorThreads = new List<System.Threading.Thread>();

        ToolStripMenuItem mnuAutoBootStartMonitor;

        /// <summary>
        /// The "on" and "off" pictures fill the same badge; picOff is added first and so lies on
        /// top.
        /// </summary>
        public PictureBox picOn;

        public PictureBox picOff;

        ToolStripMenuItem mnuAbout;

        ToolStripMenuItem mnuDesktopIcon;

        ToolStripSeparator toolStripSeparator3;

        /// <summary>
        /// Number of submenu items that show IconOK; changed only on the UI thread, by the posted
        /// delegates of SetImageConnectionAsUp/Down, and reset to zero by StopMonitorMenu.
        /// </summary>
        public ushort m_totalActiveConnection;

        /// <summary>
        /// Builds the form and reads VPN_confs.xml from the working directory
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            xmlConfDocument = new XmlDocument();
            xmlConfDocument.Load("VPN_confs.xml");
            // Any text that contains "si" counts as yes, so the boot option is read only once,
            // here, and applied in Form1_Load.
            mnuAutoBootStartMonitor.Checked = xmlConfDocument.SelectSingleNode("//boot").InnerText.Contains("si");
            frmManageConnection = new frmManageConn();
            frmAboutSoftware = new frmAbout();
        }

        /// <summary>
        /// Clean any resource used by the forms
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Without disposing only the base runs, since the managed components may already be
            // finalized.
            if (!disposing)
            {
                base.Dispose(disposing);
            }
            else
            {
                try
                {
                    Cleardisposing();
                }
                finally
                {
                    // The finally still disposes the base when releasing the components throws.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// free any component in use by this class
        /// </summary>
        private void Cleardisposing()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Initialization task
        /// </summary>
        public void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.PersistTrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.mnuMainPersistentMon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuStartMonitor = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStopMonitor = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuActiveConnections = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConnections = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAutoBootStartMonitor = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDesktopIcon = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuManageEntries = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuGeneralOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTerminate = new System.Windows.Forms.ToolStripMenuItem();
            this.imgRepository = new System.Windows.Forms.ImageList(this.components);
            this.bgTryingToConnect = new System.ComponentModel.BackgroundWorker();
            this.picOn = new System.Windows.Forms.PictureBox();
            this.picOff = new System.Windows.Forms.PictureBox();
            this.bgSendAlert = new System.ComponentModel.BackgroundWorker();
            this.mnuMainPersistentMon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picOn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOff)).BeginInit();
            this.SuspendLayout();

            // 
            // PersistTrayIcon
            // 
            this.PersistTrayIcon.ContextMenuStrip = this.mnuMainPersistentMon;
            this.PersistTrayIcon.Visible = true;

            // 
            // mnuMainPersistentMon
            // 
            this.mnuMainPersistentMon.Items.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    {
                        this.mnuStartMonitor, this.mnuStopMonitor, this.mnuActiveConnections,
                        this.toolStripSeparator1, this.mnuAutoBootStartMonitor, this.mnuDesktopIcon, this.toolStripSeparator3,
                        this.mnuManageEntries, this.mnuGeneralOptions, this.toolStripSeparator2, this.mnuAbout,
                        this.mnuTerminate
                    });
            this.mnuMainPersistentMon.Name = "contextMenuStrip1";
            this.mnuMainPersistentMon.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.mnuMainPersistentMon.Size = new System.Drawing.Size(229, 220);
            this.mnuMainPersistentMon.Text = "Main Menu";

            // 
            // mnuStartMonitor
            // 
            this.mnuStartMonitor.Image = ((System.Drawing.Image)(resources.GetObject("mnuStartMonitor.Image")));
            this.mnuStartMonitor.Name = "mnuStartMonitor";
            this.mnuStartMonitor.Size = new System.Drawing.Size(228, 22);
            this.mnuStartMonitor.Text = "Start monitoring...";
            this.mnuStartMonitor.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.mnuStartMonitor.Click += new System.EventHandler(this.mnuStartMonitor_Click);

            // 
            // mnuStopMonitor
            // 
            this.mnuStopMonitor.Enabled = false;
            this.mnuStopMonitor.Image = ((System.Drawing.Image)(resources.GetObject("mnuStopMonitor.Image")));
            this.mnuStopMonitor.Name = "mnuStopMonitor";
            this.mnuStopMonitor.Size = new System.Drawing.Size(228, 22);
            this.mnuStopMonitor.Text = "Stop monitoring...";
            this.mnuStopMonitor.Click += new System.EventHandler(this.mnuStopMonitor_Click);

            // 
            // mnuActiveConnections
            // 
            this.mnuActiveConnections.CheckOnClick = true;
            this.mnuActiveConnections.DropDown = this.mnuConnections;
            this.mnuActiveConnections.Enabled = false;
            this.mnuActiveConnections.Image = ((System.Drawing.Image)(resources.GetObject("mnuActiveConnections.Image")));
            this.mnuActiveConnections.Name = "mnuActiveConnections";
            this.mnuActiveConnections.Size = new System.Drawing.Size(228, 22);
            this.mnuActiveConnections.Text = "Connections under monitoring";
            this.mnuActiveConnections.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;

            // 
            // mnuConnections
            // 
            this.mnuConnections.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.mnuConnections.ImageList = this.imgRepository;
            this.mnuConnections.Name = "contextMenuStrip1";
            this.mnuConnections.OwnerItem = this.mnuActiveConnections;
            this.mnuConnections.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.mnuConnections.Size = new System.Drawing.Size(61, 4);

            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(225, 6);

            // 
            // mnuAutoBootStartMonitor
            // 
            this.mnuAutoBootStartMonitor.CheckOnClick = true;
            this.mnuAutoBootStartMonitor.Name = "mnuAutoBootStartMonitor";
            this.mnuAutoBootStartMonitor.Size = new System.Drawing.Size(228, 22);
            this.mnuAutoBootStartMonitor.Text = "Start monitor at boot time";
            this.mnuAutoBootStartMonitor.Click += new System.EventHandler(this.mnuAutoBootStartMonitor_Click);

            // 
            // mnuDesktopIcon
            // 
            this.mnuDesktopIcon.Checked = true;
            this.mnuDesktopIcon.CheckOnClick = true;
            this.mnuDesktopIcon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuDesktopIcon.Name = "mnuDesktopIcon";
            this.mnuDesktopIcon.Size = new System.Drawing.Size(228, 22);
            this.mnuDesktopIcon.Text = "Display desktop manager";
            this.mnuDesktopIcon.Click += new System.EventHandler(this.mnuDesktopIcon_Click);

            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(225, 6);

            // 
            // mnuManageEntries
            // 
            this.mnuManageEntries.Image = ((System.Drawing.Image)(resources.GetObject("mnuManageEntries.Image")));
            this.mnuManageEntries.Name = "mnuManageEntries";
            this.mnuManageEntries.Size = new System.Drawing.Size(228, 22);
            this.mnuManageEntries.Text = "Manage connections";
            this.mnuManageEntries.Click += new System.EventHandler(this.mnuManageEntries_Click);

            // 
            // mnuGeneralOptions
            // 
            this.mnuGeneralOptions.Enabled = false;
            this.mnuGeneralOptions.Image = ((System.Drawing.Image)(resources.GetObject("mnuGeneralOptions.Image")));
            this.mnuGeneralOptions.Name = "mnuGeneralOptions";
            this.mnuGeneralOptions.Size = new System.Drawing.Size(228, 22);
            this.mnuGeneralOptions.Text = "General options";

            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(225, 6);

            // 
            // mnuAbout
            // 
            this.mnuAbout.Image = ((System.Drawing.Image)(resources.GetObject("mnuAbout.Image")));
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Size = new System.Drawing.Size(228, 22);
            this.mnuAbout.Text = "About software...";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);

            // 
            // mnuTerminate
            // 
            this.mnuTerminate.Image = ((System.Drawing.Image)(resources.GetObject("mnuTerminate.Image")));
            this.mnuTerminate.Name = "mnuTerminate";
            this.mnuTerminate.Size = new System.Drawing.Size(228, 22);
            this.mnuTerminate.Text = "Terminate daemon...";
            this.mnuTerminate.Click += new System.EventHandler(this.mnuTerminate_Click);

            // 
            // imgRepository
            // 
            this.imgRepository.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgRepository.ImageStream")));
            this.imgRepository.TransparentColor = System.Drawing.Color.Transparent;
            this.imgRepository.Images.SetKeyName(0, "IconOK");
            this.imgRepository.Images.SetKeyName(1, "IconStop");
            this.imgRepository.Images.SetKeyName(2, "IconTrayRun");
            this.imgRepository.Images.SetKeyName(3, "IconTrayTryRun");
            this.imgRepository.Images.SetKeyName(4, "IconTrayOk");
            this.imgRepository.Images.SetKeyName(5, "IconTrayStart");
            this.imgRepository.Images.SetKeyName(6, "IconTrayStop");

            // 
            // bgTryingToConnect
            // 
            this.bgTryingToConnect.WorkerReportsProgress = true;
            this.bgTryingToConnect.WorkerSupportsCancellation = true;
            this.bgTryingToConnect.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgTryingToConnect_DoWork);
            this.bgTryingToConnect.ProgressChanged +=
                new System.ComponentModel.ProgressChangedEventHandler(this.bgTryingToConnect_ProgressChanged);

            // 
            // picOn
            // 
            this.picOn.ContextMenuStrip = this.mnuMainPersistentMon;
            this.picOn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picOn.Image = ((System.Drawing.Image)(resources.GetObject("picOn.Image")));
            this.picOn.Location = new System.Drawing.Point(0, 0);
            this.picOn.Name = "picOn";
            this.picOn.Size = new System.Drawing.Size(42, 42);
            this.picOn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picOn.TabIndex = 2;
            this.picOn.TabStop = false;

            // 
            // picOff
            // 
            this.picOff.ContextMenuStrip = this.mnuMainPersistentMon;
            this.picOff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picOff.Image = ((System.Drawing.Image)(resources.GetObject("picOff.Image")));
            this.picOff.Location = new System.Drawing.Point(0, 0);
            this.picOff.Name = "picOff";
            this.picOff.Size = new System.Drawing.Size(42, 42);
            this.picOff.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picOff.TabIndex = 3;
            this.picOff.TabStop = false;

            // 
            // bgSendAlert
            // 
            this.bgSendAlert.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgSendAlert_DoWork);

            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Desktop;
            this.ClientSize = new System.Drawing.Size(42, 42);
            this.ControlBox = false;
            this.Controls.Add(this.picOff);
            this.Controls.Add(this.picOn);
            // Mono widens a FixedSingle window to 110 pixels and centres a CenterScreen form after
            // Load; a tool window placed by hand keeps the 48x48 badge where Form1_Load puts it.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(48, 48);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(48, 48);
            this.Name = "Form1";
            this.Opacity = 0.55;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Activated += new System.EventHandler(this.Form1_Activated);
            this.mnuMainPersistentMon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picOn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOff)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Load task
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // A count above one means another process with the same product name is running, this
            // one included.
            if (System.Diagnostics.Process.GetProcessesByName(System.Windows.Forms.Application.ProductName).Length > 1)
            {
                System.Windows.Forms.MessageBox.Show(
                    "E' già presente un'istanza in esecuzione!\nIl programma sarà terminato.",
                    System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                System.Windows.Forms.Application.ExitThread();
                System.Windows.Forms.Application.Exit();
                // The second copy goes no further, so it cannot start monitoring at boot.
                return;
            }

            // The working area of the screen holding the origin; only its Width and Height are
            // used below.
            Rectangle radScreen = Screen.GetWorkingArea(new System.Drawing.Point(0, 0));

            this.Width = 48;
            this.Height = 48;
            ShowInTaskbar = false;

            // The badge hugs the right edge: with a working area 1920 wide, Left is 1920 - 48 =
            // 1872.
            this.Left = radScreen.Width - this.Width;

            const int GuiOffset = -30;

            // controlHeight is -30 - 48 = -78, so a working area 1040 high puts Top at 962,
            // leaving 30 pixels under the badge.
            int controlHeight = GuiOffset - this.Height;
            this.Top = radScreen.Height + controlHeight;

            // GetHicon makes an icon handle of its own, so the bitmap can be disposed while the
            // Icon built on that handle stays in use.
            using (Bitmap bitmap1 = new Bitmap(imgRepository.Images[imgRepository.Images.IndexOfKey("IconTrayRun")]))
            {
                IntPtr src = bitmap1.GetHicon();
                step1 = System.Drawing.Icon.FromHandle(src);
            }

            using (Bitmap bitmap2 = new Bitmap(imgRepository.Images[imgRepository.Images.IndexOfKey("IconTrayTryRun")]))
            {
                IntPtr src = bitmap2.GetHicon();
                step2 = System.Drawing.Icon.FromHandle(src);
            }

            using (Bitmap bitmap4 = new Bitmap(imgRepository.Images[imgRepository.Images.IndexOfKey("IconTrayOk")]))
            {
                IntPtr src = bitmap4.GetHicon();
                stepAllUp = System.Drawing.Icon.FromHandle(src);
            }

            // The starting tray icon is the same image as step1, so the first blink switches it to
            // step2.
            using (Bitmap bitmap3 = new Bitmap(imgRepository.Images[imgRepository.Images.IndexOfKey("IconTrayRun")]))
            {
                IntPtr src = bitmap3.GetHicon();
                PersistTrayIcon.Icon = System.Drawing.Icon.FromHandle(src);
                PersistTrayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
                PersistTrayIcon.BalloonTipText =
                    "Il demone per il monitoraggio delle connessioni è in esecuzione. Servirsi del mouse per modificare le opzioni.";
                PersistTrayIcon.BalloonTipTitle = System.Windows.Forms.Application.ProductName;
                PersistTrayIcon.Text = System.Windows.Forms.Application.ProductName;
                PersistTrayIcon.ShowBalloonTip(2500);
            }


            // The badge stays hidden until the desktop item toggles Visible.
            this.Hide();

            if (mnuAutoBootStartMonitor.Checked)
            {
                // Called straight from Load, so a boot start takes the same path as a menu click.
                mnuStartMonitor_Click(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Activation task
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Activated(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Menu start monitor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuStartMonitor_Click(object sender, System.EventArgs e)
        {
            // Start stays disabled until StopMonitorMenu has succeeded, so a second set of threads
            // can't be started on top of the first.
            mnuStartMonitor.Enabled = false;
            mnuStopMonitor.Enabled = true;
            mnuActiveConnections.Enabled = true;
            // A new worker each time, so a start after a stop doesn't find the old one still busy.
            starterAllConnections = new BackgroundWorker();
            starterAllConnections.DoWork += this.StartMonitorMenu;
            starterAllConnections.ProgressChanged += this.starterAllConnections_ProgressChanged;
            starterAllConnections.WorkerReportsProgress = true;
            starterAllConnections.RunWorkerAsync();
            StartNotifyIconBG();
            // picOff covers picOn, so hiding it shows the "on" picture.
            picOff.Visible = false;
        }

        /// <summary>
        /// Stop process menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuStopMonitor_Click(object sender, System.EventArgs e)
        {
            // StopMonitorMenu always returns true here, so both items are always swapped back.
            if (this.StopMonitorMenu() == true)
            {
                mnuStartMonitor.Enabled = true;
                mnuStopMonitor.Enabled = false;
            }
        }

        /// <summary>
        /// Start process icon status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgTryingToConnect_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Loops until CancelAsync from StopMonitorMenu, reporting once per Module1.Sleep(600)
            // pause; each report blinks the icon once on the UI thread.
            if (bgTryingToConnect.CancellationPending != true)
            {
                do
                {
                    this.bgTryingToConnect.ReportProgress(1);
                    Module1.Sleep(600);
                }
                while (bgTryingToConnect.CancellationPending != true);
            }

            // Marks every run as cancelled, since the loop only ends by cancellation.
            e.Cancel = true;
        }

        /// <summary>
        /// Exit the application
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuTerminate_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show(
                "E' stata richiesta la terminazione del software. Questa operazione potrebbe causerà la terminazione" +
                " di tutte le connessioni monitorate." + "\n\nSi desidera continuare con questa operazione?",
                System.Windows.Forms.Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                == DialogResult.Yes)
            {
                // With Stop disabled nothing is being monitored, so the stop step is skipped and
                // the daemon exits right away.
                if (mnuStopMonitor.Enabled != true || StopMonitorMenu() == true)
                {
                    // Mono's tray icon must leave while the display is still open, or its
                    // finalizer fails after the loop has ended.
                    PersistTrayIcon.Visible = false;
                    System.Windows.Forms.Application.ExitThread();
                    System.Windows.Forms.Application.Exit();
                }
            }
        }

        /// <summary>
        /// start the thread status icon
        /// </summary>
        public void StartNotifyIconBG()
        {
            // Starting a worker that is already running throws, so a busy blinker is left as it
            // is.
            if (bgTryingToConnect.IsBusy != true)
            {
                bgTryingToConnect.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Start a defined status notification popup
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="icon"></param>
        public void StartTryWaiting(string title, string message, frmPopUp.ImagePopup icon)
        {
            // Each popup gets its own thread, so showing it doesn't hold up the caller.
            System.Threading.Thread threadNotifier = new System.Threading.Thread(startNotifier);
            ParamObject paramObj = new ParamObject();
            paramObj.message = message;
            paramObj.imageType = icon;
            paramObj.title = title;
            threadNotifier.Start(paramObj);
        }

        public void EndTryWaiting(string title, string message, frmPopUp.ImagePopup icon)
        {
            // Builds the same popup as StartTryWaiting, with the same thread and parameters.
            System.Threading.Thread threadNotifier = new System.Threading.Thread(startNotifier);
            ParamObject paramObj = new ParamObject();
            paramObj.message = message;
            paramObj.title = title;
            paramObj.imageType = icon;
            threadNotifier.Start(paramObj);
        }

        /// <summary>
        /// Task that shows the status popup
        /// </summary>
        /// <param name="objInfo"></param>
        public static void startNotifier(object objInfo)
        {
            // Runs on the thread from StartTryWaiting or EndTryWaiting; the popup is created on
            // that thread, not on the UI thread.
            ParamObject paramObj = (ParamObject)objInfo;
            frmPopUp wndStatus = new frmPopUp();

            wndStatus.lblInfoDisplay.Text = paramObj.message;
            wndStatus.lblConnectionName.Text = paramObj.title;
            wndStatus.StartVerticalAnimation(paramObj.imageType);
        }

        private void bgTryingToConnect_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            this.StatusTryingConnections();
        }

        private void starterAllConnections_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // The UserState is the connection name that StartMonitorMenu reports, so items are
            // added in config order, one for each enabled entry.
            string strItem = (string)e.UserState;
            mnuConnections.Items.Add(strItem);
        }

        private void mnuDesktopIcon_Click(object sender, System.EventArgs e)
        {
            // CheckOnClick has toggled Checked already, so the badge follows the new state.
            this.Visible = (mnuDesktopIcon.Checked == true);
        }

        private void mnuAbout_Click(object sender, System.EventArgs e)
        {
            this.frmAboutSoftware.Show(this);
        }

        private void mnuManageEntries_Click(object sender, System.EventArgs e)
        {
            // Hands over the same loaded document rather than a path, so edits made there show up
            // here without a reload.
            this.frmManageConnection.SetXMLConfigDoc(xmlConfDocument);
            this.frmManageConnection.LoadVoiceFromXML();
            this.frmManageConnection.Show(this);
        }

        private void mnuAutoBootStartMonitor_Click(object sender, System.EventArgs e)
        {
            // CheckOnClick has already toggled Checked before Click fires.
            xmlConfDocument.SelectSingleNode("//boot").InnerXml = mnuAutoBootStartMonitor.Checked ? "si" : "no";
            try
            {
                xmlConfDocument.Save("VPN_confs.xml");
            }
            catch (Exception myExc)
            {
                MessageBox.Show("Problemi durante il salvataggio dei dati!" + "\r\n" + "Errore: " + myExc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies an entry name into the ANSI dial parameters of a connection
        /// </summary>
        /// <param name="name"></param>
        /// <param name="connection"></param>
        private static unsafe void CopyEntryName(string name, Module1.CallConnRAS* connection)
        {
            // The name is turned into ANSI bytes in unmanaged memory, passed with a limit of 256
            // to Module1.strncpy into szEntryName, then freed.
            IntPtr ansiName = Marshal.StringToHGlobalAnsi(name);
            Module1.strncpy(connection->dialParams.szEntryName, (sbyte*)ansiName, 256);
            Marshal.FreeHGlobal(ansiName);
        }

        /// <summary>
        /// DoWork of starterAllConnections: a monitor thread for each connection in bring-up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private unsafe void StartMonitorMenu(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Counts only the entries that are started, so it matches the position of the item
            // added by the ReportProgress just before it.
            int index = 0;
            foreach (XmlNode node in xmlConfDocument.SelectNodes("//conn"))
            {
                // The entry's attributes are read by position: 0 is the name, 1 the enabled flag,
                // 2 the retry interval and 3 the reminder interval.
                if (node.Attributes.Item(1).Value.Contains("si") != true)
                {
                    continue;
                }
                starterAllConnections.ReportProgress(0, node.Attributes.Item(0).Value);

                // AllocHGlobal leaves the memory uninitialised, so the next step zeroes every
                // field, hrasConn included, before any is used.
                IntPtr memory = Marshal.AllocHGlobal(sizeof(Module1.CallConnRAS));
                Module1.CallConnRAS* connection = (Module1.CallConnRAS*)memory;
                *connection = new Module1.CallConnRAS();
                CopyEntryName(node.Attributes.Item(0).Value, connection);
                connection->ConnEntryIndex = index++;
                // A value that isn't an unsigned integer throws and ends this worker; the threads
                // started before it keep running.
                connection->RetryInterval = UInt32.Parse(node.Attributes.Item(2).Value);
                connection->ReminderInterval = UInt32.Parse(node.Attributes.Item(3).Value);
                // Per the Win32 CreateEvent signature: manual reset, created unsignalled, no name.
                connection->hDisrestarEvent = Module1.CreateEventA(null, 1, 0, null);
                connection->hStopEvent = Module1.CreateEventA(null, 1, 0, null);

                // memory is declared inside the loop body, so each thread captures its own
                // pointer.
                System.Threading.Thread monitor = new System.Threading.Thread(delegate() { Module1.StarterMonitor((void*)memory); });
                // Background threads don't keep the process alive after the UI loop ends.
                monitor.IsBackground = true;
                // Adding and starting under one lock means StopMonitorMenu never meets a listed
                // thread that hasn't started, on which Join would throw.
                lock (monitoredConnections)
                {
                    monitoredConnections.Add(memory);
                    monitorThreads.Add(monitor);
                    monitor.Start();
                }
            }
        }

        /// <summary>
        /// Ends the monitor threads, hangs the connections up and frees them
        /// </summary>
        /// <returns>true when monitoring has stopped</returns>
        public unsafe bool StopMonitorMenu()
        {
            // Runs on the UI thread and holds the lock for the whole teardown, so StartMonitorMenu
            // can't add a connection halfway through.
            lock (monitoredConnections)
            {
                // Every stop event is set before any Join, so the threads wind down together
                // rather than one after another.
                foreach (IntPtr memory in monitoredConnections)
                {
                    Module1.SetEvent(((Module1.CallConnRAS*)memory)->hStopEvent);
                }
                foreach (System.Threading.Thread monitor in monitorThreads)
                {
                    // The UI thread blocks here; the status methods post with BeginInvoke instead
                    // of Invoke, so a monitor thread never waits on it.
                    monitor.Join();
                }
                // Only after every thread has ended is the shared memory no longer in use, so
                // hanging up, closing the handles and freeing come last.
                foreach (IntPtr memory in monitoredConnections)
                {
                    Module1.CallConnRAS* connection = (Module1.CallConnRAS*)memory;
                    // A connection whose hrasConn is still null was never dialled, so there is
                    // nothing to hang up.
                    if (connection->hrasConn != null)
                    {
                        Module1.CloseVPNConn(connection);
                    }
                    Module1.CloseHandle(connection->hConnEvent);
                    Module1.CloseHandle(connection->hDisrestarEvent);
                    Module1.CloseHandle(connection->hStopEvent);
                    Marshal.FreeHGlobal(memory);
                }
                monitoredConnections.Clear();
                monitorThreads.Clear();
            }

            // Clearing the items along with the counter keeps the blink rule in step for the next
            // start.
            mnuConnections.Items.Clear();
            mnuActiveConnections.Enabled = false;
            // Stops the blinker; StatusTryingConnections ignores any report still queued.
            bgTryingToConnect.CancelAsync();
            PersistTrayIcon.Icon = step1;
            picOff.Visible = true;
            m_totalActiveConnection = 0;
            return true;
        }

        /// <summary>
        /// Tray icon: blinks while a monitored connection is not up, all-up icon otherwise
        /// </summary>
        public void StatusTryingConnections()
        {
            // A report that arrives after Stop leaves the icon that Stop set.
            if (bgTryingToConnect.CancellationPending == true)
            {
                return;
            }
            // With 3 items and 2 up the icon toggles step1/step2 on each report; with all 3 up it
            // shows stepAllUp, and with no items yet 0 < 0 fails, so it shows stepAllUp too.
            if (m_totalActiveConnection < mnuConnections.Items.Count)
            {
                PersistTrayIcon.Icon = (PersistTrayIcon.Icon == step1) ? step2 : step1;
            }
            else
            {
                PersistTrayIcon.Icon = stepAllUp;
            }
        }

        /// <summary>
        /// IconOK on the connection's item; called on its monitor thread
        /// </summary>
        /// <param name="index">the item's position under "Connections under monitoring"</param>
        public void SetImageConnectionAsUp(int index)
        {
            // Posts to the UI thread without waiting, as the menu and the counter belong to it.
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                // The items are gone when monitoring has stopped in the meantime.
                if (index < mnuConnections.Items.Count && mnuConnections.Items[index].ImageKey != "IconOK")
                {
                    // The counter moves only on a change from another image to IconOK, so a
                    // repeated "up" is not counted twice.
                    mnuConnections.Items[index].ImageKey = "IconOK";
                    m_totalActiveConnection++;
                }
            }));
        }

        /// <summary>
        /// IconStop on the connection's item; called on its monitor thread
        /// </summary>
        /// <param name="index">the item's position under "Connections under monitoring"</param>
        public void SetImageConnectionAsDown(int index)
        {
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                if (index < mnuConnections.Items.Count)
                {
                    // Decrements only when the item was up, so repeated "down" calls leave the
                    // counter alone.
                    if (mnuConnections.Items[index].ImageKey == "IconOK")
                    {
                        m_totalActiveConnection--;
                    }
                    mnuConnections.Items[index].ImageKey = "IconStop";
                }
            }));
        }

        /// <summary>
        /// Starts bgSendAlert when the alert is active and a connection has failed exactly as
        /// many consecutive redials as it allows; called on the connection's monitor thread
        /// </summary>
        /// <param name="entryName"></param>
        /// <param name="failedRedials"></param>
        public void StartSendAlert(string entryName, int failedRedials)
        {
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                int after;
                // The alert fires only when failedRedials equals the configured count, so a run of
                // failures sends one mail and not one per redial; a count that isn't a number
                // sends none.
                if (xmlConfDocument.SelectSingleNode("//alert/active").InnerText.Contains("si")
                    && Int32.TryParse(xmlConfDocument.SelectSingleNode("//alert/after").InnerText, out after)
                    && failedRedials == after && bgSendAlert.IsBusy != true)
                {
                    bgSendAlert.RunWorkerAsync(entryName);
                }
            }));
        }

        /// <summary>
        /// Dials the alert's helper connection, mails the recipient and hangs the helper up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Argument: the connection that stays down</param>
        private unsafe void bgSendAlert_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on a worker thread and reads the shared document from there.
            string downConnection = (string)e.Argument;
            string after = xmlConfDocument.SelectSingleNode("//alert/after").InnerText;
            string recipient = xmlConfDocument.SelectSingleNode("//alert/email_alert").InnerText;
            string account = xmlConfDocument.SelectSingleNode("//alert/account").InnerText;
            string password = xmlConfDocument.SelectSingleNode("//alert/password").InnerText;
            // The server is "host" or "host:port".
            string[] smtp = xmlConfDocument.SelectSingleNode("//alert/smtp").InnerText.Split(':');

            Module1.CallConnRAS helper = new Module1.CallConnRAS();
            // dwSize tells RAS which layout of the dial parameters is being passed.
            helper.dialParams.dwSize = (uint)sizeof(Module1.tagRASDIALPARAMSA);
            CopyEntryName(xmlConfDocument.SelectSingleNode("//alert/helper").InnerText, &helper);
            // A helper that cannot be dialled sends nothing.
            if (!Module1.GetSavedCredentials(&helper) || Module1.MyRASDial(&helper, null) != 0)
            {
                return;
            }
            try
            {
                // Without ":port" the port is 25; a port that isn't a number throws before any
                // mail is sent, and the finally still hangs the helper up.
                using (SmtpClient client = new SmtpClient(smtp[0], smtp.Length > 1 ? Int32.Parse(smtp[1]) : 25))
                {
                    client.Credentials = new System.Net.NetworkCredential(account, password);
                    // The account is both the login and the sender address.
                    client.Send(account, recipient,
                        System.Windows.Forms.Application.ProductName + ": connessione " + downConnection + " interrotta",
                        "La connessione " + downConnection + " è ancora interrotta dopo " + after +
                        " tentativi di ripristino consecutivi.");
                }
            }
            finally
            {
                // The helper is hung up whether the mail was sent or Send threw.
                Module1.CloseVPNConn(&helper);
            }
        }

        private class ParamObject
        {
            public string message;

            public string title;

            public frmPopUp.ImagePopup imageType;
        }
    }
}
