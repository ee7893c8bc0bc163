/*
 * Lists saved windows from the registry and lets the user add the current foreground window by
 * shaking the device, or delete checked entries. LoadSavedWindows reads window titles with their
 * class names from the ips\saved key, and process names from ips\processes, into entries, then
 * fills kListControl1 between an "Opciones" header and a trailing empty header. itemCount tracks
 * the list length so that trailing header can be found and replaced. Adding starts
 * timerValidation; its tick polls the sensor and, on a strong enough reading, records the
 * foreground window's title, class and process in both keys and appends it to the list. Deleting
 * removes checked titles from both keys, then clears and reloads everything.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Linq;
using MichyPrima.ManilaDotNetSDK;
using Microsoft.Win32;

public sealed partial class MainForm2 : Form
{
    /// <summary>
    /// Number of items added through AddItem and AddSectionHeader. It doubles as the next YIndex
    /// and as the position of the last item, so it must be reset whenever kListControl1 is cleared.
    /// With n saved windows the list is header, n items, empty header, giving itemCount = n + 2.
    /// </summary>
    int itemCount = 0;
    bool isOut;

    /// <summary>
    /// Win32 calls from coredll, used to identify the foreground window by text, class and owning
    /// process.
    /// </summary>
    [DllImport("coredll.dll")]
    internal static extern int FindWindow(string AppClass, string AppName);

    [DllImport("coredll.dll")]
    internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    [DllImport("coredll.dll")]
    internal static extern IntPtr GetForegroundWindow();

    [DllImport("coredll")]
    public static extern int GetWindowThreadProcessId(IntPtr hwnd, out int lpdwProcessId);

    [DllImport("coredll.dll")]
    internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    /// <summary>
    /// Sensor state for the shake check: start fills reading, and origin stays at its default value
    /// and is passed to isActive as the reference vector.
    /// </summary>
    SensorInterop.SensorOutput reading = default(SensorInterop.SensorOutput);
    SensorInterop sensor = new SensorInterop();
    SensorInterop.SensorVector origin = default(SensorInterop.SensorVector);
    /// <summary>
    /// Scaled by 10 in timerValidation_Tick, so isActive receives a threshold of 1400.
    /// </summary>
    int shakeForce = 140;

    [DllImport("coredll.dll", SetLastError = true)]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    [DllImport("coredll.dll")]
    private static extern int ShowWindow(IntPtr hWnd, int visible);

    [DllImport("coredll.dll")]
    private static extern uint GetModuleFileName(
    IntPtr hModule,
    [MarshalAs(UnmanagedType.LPWStr)]string lpFileName,
    uint nSize);

    public MainForm2()
    {
        InitializeComponent();
    }

    internal static string GetForegroundClassName()
    {
        // Class names longer than the 255 characters the buffer holds are cut off by GetClassName.
        StringBuilder className = new StringBuilder(256);
        GetClassName(GetForegroundWindow(), className, className.Capacity);
        return className.ToString();
    }

    internal static string GetForegroundWindowText()
    {
        StringBuilder windowText = new StringBuilder(256);
        // A zero result means either no text or a failed call, and both give an empty string.
        if (GetWindowText(GetForegroundWindow(), windowText, windowText.Capacity) > 0)
        {
            return windowText.ToString();
        }
        return String.Empty;
    }

    private string getWindowProcessName(string _in)
    {
        // Returns the text after the last backslash. For example, "\Windows\app.exe" gives
        // "app.exe", and a string with no backslash is returned whole.
        string[] words = _in.Split("\\".ToCharArray());
        return words[words.Count() - 1];
    }

    private void timerValidation_Tick(object sender, EventArgs e)
    {
        int inTime = 3;
        int inCounter = 2;

        // Runs on every tick while the timer is enabled, until isActive reports a reading past the
        // threshold.
        sensor.start(ref reading);
        if (sensor.isActive(origin, reading, 10 * shakeForce, inTime, inCounter))
        {
            // Stops polling at once, so each Add IP click captures at most one window.
            timerValidation.Enabled = false;
            int ActiveProcess = 0;
            string processName = string.Empty;
            GetWindowThreadProcessId(GetForegroundWindow(), out ActiveProcess);

            ModuleFileName[] processes = ProcessList.GetProcesses();
            foreach (ModuleFileName lstItem in processes)
            {
                // Matches processes by the foreground window's process id. If there are several
                // matches the last one wins, and with none processName stays empty.
                if (lstItem.ProcessId.ToInt32() == ActiveProcess)
                {
                    processName = lstItem.ProcessName;
                }
            }
            
            // Removes the trailing empty header at index itemCount - 1. With 2 saved windows that
            // is index 3; the new window then takes index 3 and a fresh header index 4.
            kListControl1.RemoveItem(kListControl1[itemCount - 1]);
            itemCount--;

            AddItem(kListControl1, GetForegroundWindowText(), GetForegroundClassName(), false, true);
            AddSectionHeader(kListControl1, string.Empty);
            SaveWindow(GetForegroundWindowText(), GetForegroundClassName());
            SaveProcess(GetForegroundWindowText(), processName);
            ManilaMessageBoxHelper.MessageBoxShow("Se edita esta ventana", GetForegroundWindowText() + ": Editar", "Cancelar");
            Show();
            isOut = true;
        }
    }


    /// <summary>
    /// Stores the window title as the value name and its class as the data, so a second window with
    /// the same title overwrites the first. The chain needs Software\dravalor\bsbtweaks\ips to
    /// exist, because OpenSubKey returns null for a missing key; only "saved" is created when
    /// absent.
    /// </summary>
    private void SaveWindow(string inVal, string currentClass)
    {
        Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips", true).CreateSubKey("saved").SetValue(inVal, currentClass);
    }

    /// <summary>
    /// Same layout as SaveWindow, but under "processes", mapping the title to the process name
    /// found in the tick.
    /// </summary>
    private void SaveProcess(string inVal, string processName)
    {
        Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips", true).CreateSubKey("processes").SetValue(inVal, processName);
    }

    /// <summary>
    /// DeleteValue throws when the title has no value. The caller's catch absorbs that, but the
    /// DeleteProcess call after it is then skipped for that item.
    /// </summary>
    private void DeleteWindow(string inVal)
    {
        Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips").OpenSubKey("saved", true).DeleteValue(inVal);
    }

    private void DeleteProcess(string inVal)
    {
        Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips").OpenSubKey("processes", true).DeleteValue(inVal);
    }

    private void menuItemMinimize_Click(object sender, EventArgs e)
    {
        MainForm frmIpEdit = new MainForm();
        frmIpEdit.Show();
        // Marks the new MainForm as busy before this form closes and hands control over to it.
        frmIpEdit.IsBusy = true;
        this.Close();
    }

    private void menuItemAddIP_Click(object sender, EventArgs e)
    {
        // The timer is started before ShowWindow is called on this form, so polling continues
        // while another window is in front; the tick calls Show() to come back.
        timerValidation.Enabled = true;
        ManilaMessageBoxHelper.MessageBoxShow("Se edita esta ventana", "Cerrar: Editar", "Cancelar");
        ShowWindow(this.Handle, 6);
    }

    private void menuItemDeleteIP_Click(object sender, EventArgs e)
    {
        isOut = true;
        // Stops one short of itemCount so the trailing empty header is skipped. Only exact
        // ManilaPanelCheckBoxItem instances are considered, which also skips the "Opciones" header
        // at index 0.
        for (int h = 0; h < itemCount - 1; h++)
        {
            try
            {
                if (kListControl1[h].GetType() == typeof(ManilaPanelCheckBoxItem))
                {
                    ManilaPanelCheckBoxItem item = kListControl1[h] as ManilaPanelCheckBoxItem;
                    if (item.Checked == true)
                    {
                        DeleteWindow(item.MainText);
                        DeleteProcess(item.MainText);
                    }
                }
            }
            catch { }
        }
        // The list, entries and itemCount are all reset before reloading, because LoadSavedWindows
        // appends to entries and to the list and would otherwise duplicate them.
        kListControl1.Clear();
        entries.Clear();
        itemCount = 0;
        LoadSavedWindows();
    }

    
    private void MainForm2_Load(object sender, EventArgs e)
    {
        // Sizes the list from the screen height rather than the designer size of 269.
        kListControl1.Height = Screen.PrimaryScreen.Bounds.Height - 90;
        manilaHeader.Text = "Se edita esta ventana";
        LoadSavedWindows();
    }

    public sealed partial class ProfileEntry
    {
        private string _title, _className, _processName;
        /// <summary>
        /// The arguments come in the order title, processName, className, which differs from the
        /// order of the fields.
        /// </summary>
        public ProfileEntry(string title, string processName, string className)
        {
            _title = title;
            _className = className;
            _processName = processName;
        }

        public ProfileEntry()
        {
            _title = string.Empty;
            _className = string.Empty;
            _processName = string.Empty;
        }

        public string Title { get { return _title; } set { _title = value; } }
        public string ClassName { get { return _className; } set { _className = value; } }
        public string ProcessName { get { return _processName; } set { _processName = value; } }
    }

    /// <summary>
    /// Filled only by LoadSavedWindows and emptied only by menuItemDeleteIP_Click.
    /// </summary>
    List<ProfileEntry> entries = new List<ProfileEntry>();

    private void LoadSavedWindows()
    {
        
        AddSectionHeader(kListControl1, "Opciones");
        bool cancelOut = false;

        try
        {
            // A lang value of 1 checks Spanish and any other number checks English. A missing key
            // or value, or text that does not parse, raises an exception, and the catch then falls
            // back to English.
            int cui = int.Parse(Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips").GetValue("lang").ToString());
            if (cui == 1) menuItemSpanish.Checked = true;
            else menuItemEnglish.Checked = true;
        }
        catch { menuItemEnglish.Checked = true; }
        
        // The ?. covers a missing dravalor key; under bsbtweaks the ips key is assumed to exist,
        // while a missing "saved" key just gives an empty name list.
        if (Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor")?.OpenSubKey("bsbtweaks") != null)
        {
            string[] sites = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips").OpenSubKey("saved")?.GetValueNames() ?? new string[0];

            foreach (string item in sites)
            {
                ProfileEntry i = new ProfileEntry();
                i.Title = item;
                i.ClassName = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips").OpenSubKey("saved").GetValue(item, null).ToString();
                // The default "BSBMOBILE2" marks a title with no process value, and such entries
                // get "CYRIVO". A stored value that equals the default is treated the same way.
                string s_app = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips").OpenSubKey("processes").GetValue(item, "BSBMOBILE2").ToString();
                if (s_app != "BSBMOBILE2") i.ProcessName = s_app;
                else i.ProcessName = "CYRIVO";
                entries.Add(i);
            }
        }
        else {
            // With no settings key the form shows the prompt, opens MainForm and closes itself.
            // cancelOut then suppresses the trailing header.
            cancelOut = true;
            ManilaMessageBoxHelper.MessageBoxShow("No hay sitios guardados aún. ¿Deseas entrar al editor?", "CYRIVOTweaks", "Cancelar");
            MainForm frmIpEdit = new MainForm();
            frmIpEdit.Show();
            this.Close();
        }
        foreach (ProfileEntry k in entries)
        {
            AddItem(kListControl1, k.Title, k.ClassName, false, true);
        } 
        if (!cancelOut) AddSectionHeader(kListControl1, string.Empty);

    }

    private void AddItem(MichyPrima.ManilaDotNetSDK.KListControl list, string mainText, string secondaryText, bool isChecked, bool showSeparator)
    {
        ManilaPanelCheckBoxItem item = new ManilaPanelCheckBoxItem();
        // YIndex is taken before itemCount is incremented, so it equals the item's zero-based
        // position in the list.
        item.YIndex = itemCount;
        list.AddItem(item);
        item.MainText = mainText;
        item.Checked = isChecked;
        item.SecondaryText = secondaryText;
        item.ShowSeparator = showSeparator;
        itemCount++;
    }
    private void AddSectionHeader(MichyPrima.ManilaDotNetSDK.KListControl list, string headerText)
    {
        ManilaPanelSeparatorItem item = new ManilaPanelSeparatorItem();
        item.YIndex = itemCount;
        item.Text = headerText;
        list.AddItem(item);
        itemCount++;
    }



    private void menuItemSpanish_Click(object sender, EventArgs e)
    {
        menuItemEnglish.Checked = false;
        menuItemSpanish.Checked = true;
        // Opening ips for writing fails when any key on the path is missing. The catch then
        // creates the whole path with CreateSubKey and writes the value there. Spanish is stored
        // as 1, the value LoadSavedWindows reads back as Spanish.
        try { Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips", true).SetValue("lang", 1); }
        catch { Registry.CurrentUser.OpenSubKey("Software", true).CreateSubKey("dravalor").CreateSubKey("bsbtweaks").CreateSubKey("ips").SetValue("lang", 1); }
    }

    private void menuItemEnglish_Click(object sender, EventArgs e)
    {
        menuItemEnglish.Checked = true;
        menuItemSpanish.Checked = false;
        // Same fallback as the Spanish handler, storing 0, which LoadSavedWindows treats as
        // English.
        try { Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("dravalor").OpenSubKey("bsbtweaks").OpenSubKey("ips", true).SetValue("lang", 0); }
        catch { Registry.CurrentUser.OpenSubKey("Software", true).CreateSubKey("dravalor").CreateSubKey("bsbtweaks").CreateSubKey("ips").SetValue("lang", 0); }
    }
}
