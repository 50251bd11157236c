using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace PersistentMon
{
	public partial class frmPopUp
	{
		/// <summary>	
		/// Enumeratore che identifica le diverse tipologie di PopUp visualizzabili 
		/// - Info = PopUp informativo link in fase di ripristino o problematico 
		/// - Connected = Link Up 
		/// - DisConnected = Link Down 
		/// - AgentGuard = Simulazione dell'esistenza di un Client sul PC remoto 
		/// </summary>	
		  public enum ImagePopup
			{
				Info,
				Connected,
				Disconnected,
				AgentGuard
			}

		// libgdiplus draws text through pango, which is not thread-safe, and each popup runs on a
		// thread of its own: the popups take turns at processing their messages, where they paint.
		private static readonly object paintLock = new object();

		public frmPopUp()
		{
			InitializeComponent();
		}

		private void picClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void frmPopUp_Load(object sender, EventArgs e)
		{
			this.Width = 250;
			this.Height = 75;

			this.Visible = false;
		}

		private void frmPopUp_Activated(object sender, EventArgs e)
		{
			this.Hide();
		}

		private void frmPopUp_Shown(object sender, EventArgs e)
		{

		}

		/// <summary>	
		/// Scelta della Picture Box da Mostrare a seconda del Type 
		/// </summary>	
		/// <param name="imageType"></param>	
		private void SetImage(ImagePopup imageType)
		{
			// All four pictures share one spot, so hide them all before showing one.
			this.picInfo.Visible = false;
			this.picConnected.Visible = false;
			this.picDisconnected.Visible = false;
			this.picAgent.Visible = false;

			if (imageType == ImagePopup.Connected) {
				this.picConnected.Visible = true;

			}
			else if (imageType == ImagePopup.Disconnected) {
				this.picDisconnected.Visible = true;
			}
			else if (imageType == ImagePopup.Info) {
				this.picInfo.Visible = true;
			}
			else if (imageType == ImagePopup.AgentGuard) {
				this.picAgent.Visible = true;
			}


		}

		/// <summary>	
		/// Animazione del PopUp che scorre orizzontalmente dalla destra verso sinistra
		/// </summary>	
		/// <param name="heightBase"></param>	
		/// <param name="imageType"></param>	
		public void StartHorizontalAnimation(int heightBase, ImagePopup imageType)
		{
			int X, MaxX;
			System.Drawing.Point p = new System.Drawing.Point(0, 0);

			Rectangle screen = Screen.GetWorkingArea(p);
			X = screen.Width;
			MaxX = screen.Width - this.Width;

			this.SetDesktopLocation(X, heightBase);

			this.SetImage(imageType);

			System.Windows.Forms.Application.DoEvents();

			this.Visible = true;

			do {
				// The loop moves 5 px every 10 ms and stops once X drops below MaxX. With a 1024
				// px wide area and a 250 px form, MaxX is 774 and the form stops at 769.
				X -= 5;

				this.TopMost = true;

				this.Left = X;
				this.Top = heightBase;

				// The loop blocks the UI thread, so DoEvents is what lets the form repaint between
				// steps.
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			} while (X >= MaxX);

			System.Threading.Thread.Sleep(3000);
			this.Close();
		}

		/// <summary>	
		/// Animazione del PopUp al presentarsi delle varie informazioni
		/// </summary>	
		/// <param name="loc"></param>	
		/// <param name="imageType"></param>	
		public void StartOpacityAnimation(System.Drawing.Point loc, ImagePopup imageType)
		{
			int counter = 0;
			this.Opacity = 0;
			this.SetDesktopLocation(loc.X, loc.Y);

			this.SetImage(imageType);

			System.Windows.Forms.Application.DoEvents();

			this.Visible = true;

			do {
				counter += 1;
				this.TopMost = true;
				// Dividing by 100.0 keeps the result fractional; integer division would leave the
				// opacity at 0 until the last step. Counter 37 gives an opacity of 0.37.
				this.Opacity = counter / 100.0;
				this.SetDesktopLocation(loc.X, loc.Y);

				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			} while (counter < 100);

			System.Threading.Thread.Sleep(3000);
			this.Close();
		}

		/// <summary>	
		///  Animazione del PopUp che scorre verticalmente da sotto verso l'alto	
		/// </summary>	
		/// <param name="imageType"></param>	
		public void StartVerticalAnimation(ImagePopup imageType)
		{
			int Y, MaxY, X;
			int yPadding = 2;
			int xPadding = 5;

			Rectangle screen = Screen.PrimaryScreen.Bounds;

			// This uses the full screen bounds rather than the working area. On a 1024x768 screen
			// with a 250x75 form, MaxY is 695 and Y starts at 843.
			MaxY = screen.Height - (this.Height - yPadding);
			Y = screen.Height + this.Height;

			// X leaves 5 px of the form past the right edge. For 1024 and 250 that gives 779.
			X = screen.Width - (this.Width - xPadding);

			this.SetDesktopLocation(X, Y);
			this.SetImage(imageType);

			lock (paintLock) {
				System.Windows.Forms.Application.DoEvents();
			}

			this.Visible = true;

			do {
				Y -= 2;

				this.TopMost = true;

				this.Left = X;
				this.Top = Y;

				lock (paintLock) {
					System.Windows.Forms.Application.DoEvents();
				}
				System.Threading.Thread.Sleep(14);
			} while (Y >= MaxY);

			System.Threading.Thread.Sleep(3000);
			this.Close();
		}
	}
}
