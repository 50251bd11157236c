using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PersistentMon
{
	public partial class frmPopUp : Form
	{
		// Form 重写 Dispose，以清理组件列表。 
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		// Windows 窗体设计器所必需的 

		private System.ComponentModel.IContainer components;

		// 注意: 以下过程是 Windows 窗体设计器所必需的 
		// 可以使用 Windows 窗体设计器进行修改。 
		// 不要使用代码编辑器修改它。 
		public System.Windows.Forms.Label lblInfoDisplay;
		private System.Windows.Forms.PictureBox picConnected;
		private System.Windows.Forms.PictureBox picDisconnected;
		private System.Windows.Forms.PictureBox picInfo;
		private System.Windows.Forms.PictureBox picAgent;
		public System.Windows.Forms.Label lblConnectionName;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPopUp));
			this.lblInfoDisplay = new System.Windows.Forms.Label();
			this.picConnected = new System.Windows.Forms.PictureBox();
			this.picDisconnected = new System.Windows.Forms.PictureBox();
			this.picInfo = new System.Windows.Forms.PictureBox();
			this.picAgent = new System.Windows.Forms.PictureBox();
			this.lblConnectionName = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)this.picConnected).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.picDisconnected).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.picInfo).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.picAgent).BeginInit();
			this.SuspendLayout();
			// 
			// lblInfoDisplay
			// 
			this.lblInfoDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblInfoDisplay.Location = new System.Drawing.Point(49, 26);
			this.lblInfoDisplay.Name = "lblInfoDisplay";
			this.lblInfoDisplay.Size = new System.Drawing.Size(201, 40);
			this.lblInfoDisplay.TabIndex = 1;
			this.lblInfoDisplay.Text = "Connessione in fase di ripristino";
			// 
			// picConnected
			// 
			this.picConnected.Image = ((System.Drawing.Image)(resources.GetObject("picConnected.Image")));
			this.picConnected.Location = new System.Drawing.Point(3, 26);
			this.picConnected.Name = "picConnected";
			this.picConnected.Size = new System.Drawing.Size(40, 40);
			this.picConnected.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picConnected.TabIndex = 2;
			this.picConnected.TabStop = false;
			// 
			// picDisconnected
			// 
			this.picDisconnected.Image = ((System.Drawing.Image)(resources.GetObject("picDisconnected.Image")));
			this.picDisconnected.Location = new System.Drawing.Point(4, 26);
			this.picDisconnected.Name = "picDisconnected";
			this.picDisconnected.Size = new System.Drawing.Size(40, 40);
			this.picDisconnected.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picDisconnected.TabIndex = 3;
			this.picDisconnected.TabStop = false;
			// 
			// picInfo
			// 
			this.picInfo.Image = ((System.Drawing.Image)(resources.GetObject("picInfo.Image")));
			this.picInfo.Location = new System.Drawing.Point(4, 26);
			this.picInfo.Name = "picInfo";
			this.picInfo.Size = new System.Drawing.Size(40, 40);
			this.picInfo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picInfo.TabIndex = 4;
			this.picInfo.TabStop = false;
			// 
			// picAgent
			// 
			this.picAgent.Image = ((System.Drawing.Image)(resources.GetObject("picAgent.Image")));
			this.picAgent.Location = new System.Drawing.Point(4, 26);
			this.picAgent.Name = "picAgent";
			this.picAgent.Size = new System.Drawing.Size(40, 40);
			this.picAgent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picAgent.TabIndex = 5;
			this.picAgent.TabStop = false;
			// 
			// lblConnectionName
			// 
			this.lblConnectionName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic) | System.Drawing.FontStyle.Underline), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblConnectionName.Location = new System.Drawing.Point(49, 6);
			this.lblConnectionName.Name = "lblConnectionName";
			this.lblConnectionName.Size = new System.Drawing.Size(193, 20);
			this.lblConnectionName.TabIndex = 6;
			this.lblConnectionName.Text = "NomeConnessione";
			// 
			// frmPopUp
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(250, 71);
			this.ControlBox = false;
			this.Controls.Add(this.lblConnectionName);
			this.Controls.Add(this.picAgent);
			this.Controls.Add(this.picInfo);
			this.Controls.Add(this.picDisconnected);
			this.Controls.Add(this.picConnected);
			this.Controls.Add(this.lblInfoDisplay);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPopUp";
			this.Opacity = 0.85;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.TopMost = true;
			this.Load += new System.EventHandler(this.frmPopUp_Load);
			this.Shown += new System.EventHandler(this.frmPopUp_Shown);
			this.Activated += new System.EventHandler(this.frmPopUp_Activated);
			((System.ComponentModel.ISupportInitialize)this.picConnected).EndInit();
			((System.ComponentModel.ISupportInitialize)this.picDisconnected).EndInit();
			((System.ComponentModel.ISupportInitialize)this.picInfo).EndInit();
			((System.ComponentModel.ISupportInitialize)this.picAgent).EndInit();
			this.ResumeLayout(false);

		}
	}
}
