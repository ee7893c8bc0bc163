partial class MainForm2
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.Timer timerValidation;
    private MichyPrima.ManilaDotNetSDK.ManilaHeader manilaHeader;
    private System.Windows.Forms.MenuItem menuItemMinimize;
    private System.Windows.Forms.MenuItem menuItemEdit;
    private System.Windows.Forms.MenuItem menuItemAddIP;
    private System.Windows.Forms.MenuItem menuItemDeleteIP;
    private System.Windows.Forms.MenuItem menuItemEnable;
    private System.Windows.Forms.MenuItem menuItemLanguages;
    private System.Windows.Forms.MenuItem menuItemSpanish;
    private System.Windows.Forms.MenuItem menuItemEnglish;
    private MichyPrima.ManilaDotNetSDK.KListControl kListControl1;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.mainMenu1 = new System.Windows.Forms.MainMenu();
        this.menuItemMinimize = new System.Windows.Forms.MenuItem();
        this.menuItemEdit = new System.Windows.Forms.MenuItem();
        this.menuItemAddIP = new System.Windows.Forms.MenuItem();
        this.menuItemDeleteIP = new System.Windows.Forms.MenuItem();
        this.menuItemEnable = new System.Windows.Forms.MenuItem();
        this.menuItemLanguages = new System.Windows.Forms.MenuItem();
        this.menuItemSpanish = new System.Windows.Forms.MenuItem();
        this.menuItemEnglish = new System.Windows.Forms.MenuItem();
        this.timerValidation = new System.Windows.Forms.Timer();
        this.manilaHeader = new MichyPrima.ManilaDotNetSDK.ManilaHeader();
        this.kListControl1 = new MichyPrima.ManilaDotNetSDK.KListControl();
        this.SuspendLayout();
        // 
        // mainMenu1
        // 
        this.mainMenu1.MenuItems.Add(this.menuItemMinimize);
        this.mainMenu1.MenuItems.Add(this.menuItemEdit);
        //
        // menuItemMinimize
        //
        this.menuItemMinimize.Text = "Minimizar";
        this.menuItemMinimize.Click += new System.EventHandler(this.menuItemMinimize_Click);
        // 
        // menuItemEdit
        // 
        this.menuItemEdit.MenuItems.Add(this.menuItemAddIP);
        this.menuItemEdit.MenuItems.Add(this.menuItemDeleteIP);
        this.menuItemEdit.MenuItems.Add(this.menuItemEnable);
        this.menuItemEdit.MenuItems.Add(this.menuItemLanguages);
        this.menuItemEdit.Text = "Editar";
        //
        // menuItemAddIP
        //
        this.menuItemAddIP.Text = "Añadir IP";
        this.menuItemAddIP.Click += new System.EventHandler(this.menuItemAddIP_Click);
        //
        // menuItemDeleteIP
        //
        this.menuItemDeleteIP.Text = "Borrar IPs";
        this.menuItemDeleteIP.Click += new System.EventHandler(this.menuItemDeleteIP_Click);
        //
        // menuItemEnable
        //
        this.menuItemEnable.Text = "Habilitar";
        //
        // menuItemLanguages
        //
        this.menuItemLanguages.MenuItems.Add(this.menuItemSpanish);
        this.menuItemLanguages.MenuItems.Add(this.menuItemEnglish);
        this.menuItemLanguages.Text = "Idioma";
        //
        // menuItemSpanish
        //
        this.menuItemSpanish.Text = "Español";
        this.menuItemSpanish.Click += new System.EventHandler(this.menuItemSpanish_Click);
        //
        // menuItemEnglish
        //
        this.menuItemEnglish.Text = "Inglés";
        this.menuItemEnglish.Click += new System.EventHandler(this.menuItemEnglish_Click);
        //
        // timerValidation
        //
        this.timerValidation.Tick += new System.EventHandler(this.timerValidation_Tick);
        // 
        // manilaHeader
        // 
        this.manilaHeader.Location = new System.Drawing.Point(0, 0);
        this.manilaHeader.Name = "manilaHeader";
        this.manilaHeader.Size = new System.Drawing.Size(240, 24);
        // 
        // kListControl1
        // 
        this.kListControl1.AutoScroll = true;
        this.kListControl1.Location = new System.Drawing.Point(0, 25);
        this.kListControl1.Name = "kListControl1";
        this.kListControl1.Size = new System.Drawing.Size(240, 269);
        this.kListControl1.TabIndex = 11;
        // 
        // MainForm2
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(240, 294);
        this.Controls.Add(this.kListControl1);
        this.Controls.Add(this.manilaHeader);
        this.Location = new System.Drawing.Point(0, 0);
        this.Menu = this.mainMenu1;
        this.Name = "bsbtweaks";
        this.Text = "bsbtweaks";
        this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        this.Load += new System.EventHandler(this.MainForm2_Load);
        this.ResumeLayout(false);
    }
}
