partial class MainForm
{
	private void InitializeComponent()
	{
		this.mainMenu1 = new System.Windows.Forms.MainMenu();
		this.menuItem1 = new System.Windows.Forms.MenuItem();
		this.manilaHeader1 = new MichyPrima.ManilaDotNetSDK.ManilaHeader();
		this.kListControl1 = new MichyPrima.ManilaDotNetSDK.KListControl();
		this.SuspendLayout();
		// 
		// mainMenu1
		// 
		this.mainMenu1.MenuItems.Add(this.menuItem1);
		// 
		// menuItem1
		// 
		this.menuItem1.Text = "IPs";
		this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
		// 
		// manilaHeader1
		// 
		this.manilaHeader1.Location = new System.Drawing.Point(0, 0);
		this.manilaHeader1.Name = "manilaHeader1";
		this.manilaHeader1.Size = new System.Drawing.Size(240, 24);
		this.manilaHeader1.Text = "CYRIVOTweaks";
		// 
		// kListControl1
		// 
		this.kListControl1.AutoScroll = true;
		this.kListControl1.Location = new System.Drawing.Point(0, 25);
		this.kListControl1.Name = "kListControl1";
		this.kListControl1.Size = new System.Drawing.Size(240, 269);
		// 
		// MainForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.ClientSize = new System.Drawing.Size(240, 294);
		this.Controls.Add(this.kListControl1);
		this.Controls.Add(this.manilaHeader1);
		this.Menu = this.mainMenu1;
		this.Name = "MainForm";
		this.Text = "CYRIVOTweaks";
		this.ResumeLayout(false);
	}
}
