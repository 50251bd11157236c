using System;
using System.Windows.Forms;

namespace PersistentMon
{
    public partial class frmAbout : System.Windows.Forms.Form
    {
        public frmAbout()
        {
            InitializeComponent();
            this.Text = "Informazioni su " + Application.ProductName;
            lblProductName.Text = Application.ProductName;
            lblVersion.Text = "Versione " + Application.ProductVersion;
        }

        /// <summary>
        /// Chiude la finestra nascondendola
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdClose_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Form1 keeps one instance and shows it again, so a user's close only hides it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmAbout_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Hide();
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
        }
    }
}
