/*
 * Holds the state of the main tweaks window: its menu, a Manila header and list control, two
 * timers, a SensorInterop reader with a reading and an origin vector, and pairs of
 * ManilaPanelOnOffItem and ItemLabels whose texts all come from StringResolver lookups. Native
 * entry points in coredll and HTCUtil cover brightness levels, backlight limits, device power and
 * boot actions, and foreground window queries. Constructing the form runs every field initializer,
 * the lookups included, before InitializeComponent. menuItem1_Click opens a MainForm2, and Dispose
 * releases the component container before the base form.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using MichyPrima.ManilaDotNetSDK;


public sealed partial class MainForm : System.Windows.Forms.Form
{
	#region VARIABLES
	private int state;
	/// <summary>
	/// Public and false by default; IsBusy and StatusText are the only instance fields here that
	/// code outside the class can reach directly.
	/// </summary>
	public bool IsBusy;

	/// <summary>
	/// Disposed in Dispose only when disposing is true; the null check there lets a form whose
	/// container was never filled still dispose.
	/// </summary>
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.MainMenu mainMenu1;
	private System.Windows.Forms.MenuItem menuItem1;
	private System.Windows.Forms.MenuItem menuItem2;
	/// <summary>
	/// The header and list control come from the ManilaDotNetSDK namespace imported above, not from
	/// Windows Forms.
	/// </summary>
	private MichyPrima.ManilaDotNetSDK.ManilaHeader manilaHeader1;
	private MichyPrima.ManilaDotNetSDK.KListControl kListControl1;
	private System.Windows.Forms.MenuItem menuItem3;
	private System.Windows.Forms.MenuItem menuItem4;
	private System.Windows.Forms.MenuItem menuItem5;
	private System.Windows.Forms.MenuItem menuItem6;
	private System.Windows.Forms.MenuItem menuItem7;
	private System.Windows.Forms.MenuItem menuItem8;
	private System.Windows.Forms.MenuItem menuItem9;
	private System.Windows.Forms.MenuItem menuItem10;
	private System.Windows.Forms.MenuItem menuItem11;
	private System.Windows.Forms.MenuItem menuItem12;
	private System.Windows.Forms.MenuItem menuItem13;
	private System.Windows.Forms.MenuItem menuItem14;
	private System.Windows.Forms.MenuItem menuItem15;
	private System.Windows.Forms.MenuItem menuItem16;
	private System.Windows.Forms.MenuItem menuItem17;
	private System.Windows.Forms.MenuItem menuItem18;
	private System.Windows.Forms.MenuItem menuItem19;
	private System.Windows.Forms.MenuItem menuItem20;
	/// <summary>
	/// A Windows Forms timer raises Tick on the UI thread, so its handler can touch the controls
	/// without Invoke; timer2 behaves the same way.
	/// </summary>
	private System.Windows.Forms.Timer timer1;
	private System.Windows.Forms.MenuItem menuItem21;
	private System.Windows.Forms.MenuItem menuItem22;
	private System.Windows.Forms.Timer timer2;

	/// <summary>
	/// Win32 ShowWindow returns nonzero when the window was visible before the call, not whether
	/// the call succeeded.
	/// </summary>
	[DllImport("coredll.dll")]
	private static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
	/// <summary>
	/// Each brightness call passes its int by reference, so the native side reads and writes the
	/// caller's variable. The Set variants therefore also need a variable rather than a literal,
	/// and the int result is the native status.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("HTCUtil.dll")]
	private extern static int HTCUtilGetOnBatteryBrightnessLevel(ref int onBatteryBrightnessPercentage);
	[System.Runtime.InteropServices.DllImport("HTCUtil.dll")]
	private extern static int HTCUtilSetOnBatteryBrightnessLevel(ref int newonBatteryBrightnessPercentage);
	[System.Runtime.InteropServices.DllImport("HTCUtil.dll")]
	private extern static int HTCUtilSetOnPowerBrightnessLevel(ref int newonPowerBrightnessPercentage);
	[System.Runtime.InteropServices.DllImport("HTCUtil.dll")]
	private extern static int HTCUtilGetOnPowerBrightnessLevel(ref int onPowerBrightnessPercentage);
	/// <summary>
	/// Min and Max fill their argument the same way, with the bound the native library reports.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("HTCUtil.dll")]
	private extern static int HTCUtilGetBacklightMinBrightness(ref int backlightMinBrightnessPercentage);
	[System.Runtime.InteropServices.DllImport("HTCUtil.dll")]
	private extern static int HTCUtilGetBacklightMaxBrightness(ref int backlightMaxBrightnessPercentage);

	/// <summary>
	/// These take no arguments and return nothing, so CharSet has no effect. SetLastError lets
	/// Marshal.GetLastWin32Error read the native error code right after each call, before another
	/// P/Invoke overwrites it.
	/// </summary>
	[DllImport("HtcUtil", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern void HTCUtilDeviceOff();

	[DllImport("HtcUtil", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern void HTCUtilEnterBootloaderMode();

	[DllImport("HtcUtil", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern void HTCUtilPowerOffReset();

	[DllImport("HtcUtil", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern void HTCUtilSetClearStorageFlag();

	[DllImport("HtcUtil", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern void HTCUtilTurnOnFlightMode();

	/// <summary>
	/// Returns the id of the thread that created the window and writes the owning process id to
	/// processId.
	/// </summary>
	[DllImport("coredll")]
	public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);
	/// <summary>
	/// Copies at most maxCount characters, terminator included, into text, so the StringBuilder's
	/// capacity must be at least maxCount. Returns the count copied, zero for an empty title or a
	/// failure.
	/// </summary>
	[DllImport("coredll.dll")]
	internal static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);
	/// <summary>
	/// May return IntPtr.Zero when no window has the foreground.
	/// </summary>
	[DllImport("coredll.dll")]
	internal static extern IntPtr GetForegroundWindow();

	/// <summary>
	/// Used as a threshold for SensorInterop.isActive, 140 accepts a reading only when its squared
	/// distance from the vector exceeds 140 * 140 = 19600. For example, a tilt of (100, 100, 0)
	/// against the origin gives 10000 + 10000 = 20000, which passes.
	/// </summary>
	int shakeForce = 140;

	/// <summary>
	/// Starts as an empty string rather than null, so it can be appended to or measured at once.
	/// </summary>
	public string StatusText = "";
	/// <summary>
	/// One SensorInterop per form keeps the sensor handle, the running skew count and the deadline
	/// alive between reads.
	/// </summary>
	SensorInterop sensor = new SensorInterop();
	/// <summary>
	/// A default struct, with every field zero until SensorInterop.start fills it through its out
	/// parameter.
	/// </summary>
	SensorInterop.SensorOutput reading = new SensorInterop.SensorOutput();

	/// <summary>
	/// Starts at (0, 0, 0); passed as isActive's vector, it makes the distance simply the length of
	/// the raw tilt.
	/// </summary>
	SensorInterop.SensorVector origin = new SensorInterop.SensorVector();

	#endregion

	#region CONTROLS
	/// <summary>
	/// Each ManilaPanelOnOffItem below is followed by the ItemLabels with the same name suffix; the
	/// orientation pair comes first.
	/// </summary>
	private MichyPrima.ManilaDotNetSDK.ManilaPanelOnOffItem mpooio_orientation_on_off = new ManilaPanelOnOffItem();
	/// <summary>
	/// Instance field initializers run in declaration order before the constructor body. All these
	/// StringResolver lookups and new items are therefore built when MainForm is created, and an
	/// exception from any of them aborts construction.
	/// </summary>
	private ItemLabels tole_orientation = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283887181), StringResolver.Lookup(-1283887225));
	private ManilaPanelOnOffItem mpooio_item2 = new ManilaPanelOnOffItem();
	/// <summary>
	/// Every first label argument is one of two lookups. Item2 takes the other one, as do items 5,
	/// 6, 20, 26, 34 and 37 to 40.
	/// </summary>
	private ItemLabels tole_item2 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283887121), StringResolver.Lookup(-1283887163));
	private ManilaPanelOnOffItem mpooio_item3 = new ManilaPanelOnOffItem();
	/// <summary>
	/// Item3 shares its first two lookups with item23 and differs only in the third.
	/// </summary>
	private ItemLabels tole_item3 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283887327), StringResolver.Lookup(-1283887330));
	private ManilaPanelOnOffItem mpooio_item4 = new ManilaPanelOnOffItem();
	/// <summary>
	/// Item4 and item10 share the same third lookup.
	/// </summary>
	private ItemLabels tole_item4 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283887347), StringResolver.Lookup(-1283887255));
	private ManilaPanelOnOffItem mpooio_item5 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item5 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283887275), StringResolver.Lookup(-1283888973));
	private ManilaPanelOnOffItem mpooio_item6 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item6 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283888963), StringResolver.Lookup(-1283889016));
	private ManilaPanelOnOffItem mpooio_item7 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item7 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888920), StringResolver.Lookup(-1283888949));
	private ManilaPanelOnOffItem mpooio_item8 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item8 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889094), StringResolver.Lookup(-1283889136));
	private ManilaPanelOnOffItem mpooio_item9 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item9 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889123), StringResolver.Lookup(-1283889037));
	private ManilaPanelOnOffItem mpooio_item10 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item10 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889027), StringResolver.Lookup(-1283887255));
	private ManilaPanelOnOffItem mpooio_item11 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item11 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889081), StringResolver.Lookup(-1283888735));
	private ManilaPanelOnOffItem mpooio_item12 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item12 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888724), StringResolver.Lookup(-1283888653));
	private ManilaPanelOnOffItem mpooio_item13 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item13 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888665), StringResolver.Lookup(-1283888697));
	private ManilaPanelOnOffItem mpooio_item14 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item14 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888844), StringResolver.Lookup(-1283888871));
	private ManilaPanelOnOffItem mpooio_item15 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item15 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888781), StringResolver.Lookup(-1283888815));
	private ManilaPanelOnOffItem mpooio_item16 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item16 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888830), StringResolver.Lookup(-1283888480));
	private ManilaPanelOnOffItem mpooio_item17 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item17 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888486), StringResolver.Lookup(-1283888400));
	private ManilaPanelOnOffItem mpooio_item18 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item18 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888407), StringResolver.Lookup(-1283888436));
	private ManilaPanelOnOffItem mpooio_item19 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item19 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888606), StringResolver.Lookup(-1283888635));
	private ManilaPanelOnOffItem mpooio_item20 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item20 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283888524), StringResolver.Lookup(-1283888091));
	private ManilaPanelOnOffItem mpooio_item21 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item21 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888221), StringResolver.Lookup(-1283888228));
	private ManilaPanelOnOffItem mpooio_item22 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item22 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888137), StringResolver.Lookup(-1283888176));
	private ManilaPanelOnOffItem mpooio_item23 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item23 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283887327), StringResolver.Lookup(-1283888190));
	private ManilaPanelOnOffItem mpooio_item24 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item24 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888322), StringResolver.Lookup(-1283888265));
	private ManilaPanelOnOffItem mpooio_item25 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item25 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283888286), StringResolver.Lookup(-1283888291));
	private ManilaPanelOnOffItem mpooio_item26 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item26 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283889997), StringResolver.Lookup(-1283890028));
	private ManilaPanelOnOffItem mpooio_item27 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item27 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283890039), StringResolver.Lookup(-1283889937));
	private ManilaPanelOnOffItem mpooio_item28 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item28 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889981), StringResolver.Lookup(-1283890136));
	private ManilaPanelOnOffItem mpooio_item29 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item29 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283890150), StringResolver.Lookup(-1283890060));
	private ManilaPanelOnOffItem mpooio_item30 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item30 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283890071), StringResolver.Lookup(-1283890108));
	private ManilaPanelOnOffItem mpooio_item31 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item31 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889744), StringResolver.Lookup(-1283889752));
	private ManilaPanelOnOffItem mpooio_item32 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item32 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889764), StringResolver.Lookup(-1283889693));
	private ManilaPanelOnOffItem mpooio_item33 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item33 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889710), StringResolver.Lookup(-1283889717));
	private ManilaPanelOnOffItem mpooio_item34 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item34 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283889862), StringResolver.Lookup(-1283889897));
	private ManilaPanelOnOffItem mpooio_item35 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item35 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889916), StringResolver.Lookup(-1283889824));
	private ManilaPanelOnOffItem mpooio_item36 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item36 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889829), StringResolver.Lookup(-1283889416));
	private ManilaPanelOnOffItem mpooio_item37 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item37 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283889430), StringResolver.Lookup(-1283889647));
	private ManilaPanelOnOffItem mpooio_item38 = new ManilaPanelOnOffItem();
	/// <summary>
	/// Item38 reuses item20's second lookup, and items 37 to 40 share one third lookup, so these
	/// labels differ only where their arguments do.
	/// </summary>
	private ItemLabels tole_item38 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283888524), StringResolver.Lookup(-1283889647));
	private ManilaPanelOnOffItem mpooio_item39 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item39 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283889654), StringResolver.Lookup(-1283889647));
	private ManilaPanelOnOffItem mpooio_item40 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item40 = new ItemLabels(StringResolver.Lookup(-1283887134), StringResolver.Lookup(-1283889231), StringResolver.Lookup(-1283889647));
	private ManilaPanelOnOffItem mpooio_item41 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item41 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889160), StringResolver.Lookup(-1283889191));
	private ManilaPanelOnOffItem mpooio_item42 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item42 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889359), StringResolver.Lookup(-1283889382));
	private ManilaPanelOnOffItem mpooio_item43 = new ManilaPanelOnOffItem();
	/// <summary>
	/// Item43 and item44 share their second lookup; items 41 and 45 do the same.
	/// </summary>
	private ItemLabels tole_item43 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889289), StringResolver.Lookup(-1283889300));
	private ManilaPanelOnOffItem mpooio_item44 = new ManilaPanelOnOffItem();
	private ItemLabels tole_item44 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889289), StringResolver.Lookup(-1283889336));
	private ManilaPanelOnOffItem mpooio_item45 = new ManilaPanelOnOffItem();
	/// <summary>
	/// Last pair; orientation plus items 2 to 45 make 45 on/off items, each with its own label set.
	/// </summary>
	private ItemLabels tole_item45 = new ItemLabels(StringResolver.Lookup(-1283887546), StringResolver.Lookup(-1283889160), StringResolver.Lookup(-1283891039));
	#endregion

	/// <summary>
	/// By the time this body runs, every field initializer above has already run, so none of them
	/// can rely on anything InitializeComponent creates.
	/// </summary>
	public MainForm()
	{
		InitializeComponent();
	}

	private void menuItem1_Click(object sender, EventArgs e)
	{
		try
		{
			// Each click builds a fresh MainForm2, and Show returns at once without waiting for
			// that form to close. Only ObjectDisposedException is caught; any other exception
			// leaves the handler.
			new MainForm2().Show();
		}
		catch (ObjectDisposedException)
		{
			// With nothing saved yet the list opens the editor and closes itself while it loads.
		}
	}

	protected override void Dispose(bool disposing)
	{
		// Components are released only on the disposing path, where managed objects may still be
		// touched; the base call runs on both paths, after the components.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Holds three texts for one list item, set once in a constructor and not reassigned anywhere
	/// inside the class.
	/// </summary>
	public sealed class ItemLabels
	{
		private string normalText;
		private string variantText;

		private string modeTable;

		/// <summary>
		/// Stores the arguments as given, null included; the field initializers above pass
		/// StringResolver results straight in.
		/// </summary>
		public ItemLabels(string normal, string variant, string mode)
		{
			this.normalText = normal;
			this.variantText = variant;

			this.modeTable = mode;
		}

		/// <summary>
		/// Uses String.Empty for all three, so a label built this way never holds null.
		/// </summary>
		public ItemLabels()
		{
			this.normalText = String.Empty;
			this.variantText = String.Empty;

			this.modeTable = String.Empty;
		}

	}
}
