/*
 * Drives the tweaks program's forms end to end under xUnit, with all their state kept under
 * HKCU\Software\dravalor\bsbtweaks. The constructor wipes that key and starts a WinForms timer
 * that clicks the button of any visible form that has one, noting "caption | label" in boxes, so
 * modal message boxes cannot stall a test. Tests seed saved windows with Install, open the list
 * form through OpenList, press menu items by their Spanish text path with Menu, and read the
 * list's rows by reflecting on KListControl's private items. Dispose closes every open form,
 * disposes each opened list's private timerValidation and deletes the key again. Parallel runs are
 * off because the tests share that key, Application.OpenForms, the cursor position and the
 * HTC_GSENSOR variable; two tests instead call ProcessList and SensorInterop directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MichyPrima.ManilaDotNetSDK;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BsbTweaksTests : IDisposable
{
    const string Key = @"Software\dravalor\bsbtweaks";
    /// <summary>
    /// One entry per box the timer closed, as "caption | label text", in closing order; tests
    /// compare the whole list, so an extra or missing box fails them.
    /// </summary>
    readonly List<string> boxes = new List<string>();
    /// <summary>
    /// Every list form OpenList found, kept so Dispose can reach each one's private timer.
    /// </summary>
    readonly List<MainForm2> lists = new List<MainForm2>();
    readonly System.Windows.Forms.Timer boxCloser = new System.Windows.Forms.Timer();

    public BsbTweaksTests()
    {
        // The parent key is made to exist and the program's own key is removed, so each test
        // starts with no bsbtweaks data at all.
        Registry.CurrentUser.CreateSubKey(@"Software\dravalor").Close();
        Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        // A box is closed as a person closes it: by its button.
        boxCloser.Interval = 100;
        // Timer ticks run on the UI thread, so they fire while Pump runs or while a modal
        // ShowDialog loop is waiting, which is what lets the box be closed from inside it.
        boxCloser.Tick += delegate
        {
            // OpenForms is copied first because clicking a button closes its form and changes the
            // collection during the loop.
            foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
            {
                Button button = box.Controls.OfType<Button>().FirstOrDefault();
                // Forms with no Button, or not yet visible, are left alone.
                if (button == null || !box.Visible)
                    continue;
                // Single throws unless the box holds exactly one Label, which fails the test
                // rather than recording a wrong text.
                boxes.Add(box.Text + " | " + box.Controls.OfType<Label>().Single().Text);
                button.PerformClick();
            }
        };
        boxCloser.Start();
    }

    public void Dispose()
    {
        boxCloser.Dispose();
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            form.Dispose();
        // The list's private timerValidation is read by reflection and disposed, so it cannot keep
        // ticking into the next test.
        foreach (MainForm2 list in lists)
            ((System.Windows.Forms.Timer)typeof(MainForm2).GetField("timerValidation", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list)).Dispose();
        Registry.CurrentUser.DeleteSubKeyTree(Key, false);
    }

    // The device installer's keys, with saved windows given as title, class, process.
    static void Install(params string[] windows)
    {
        // Each window is three strings: the title names a value in both keys, saved gets the class
        // and processes gets the process. For example Install("Notas", "NotesClass", "notes.exe")
        // writes saved\Notas = "NotesClass" and processes\Notas = "notes.exe"; with no arguments
        // both keys are only created, empty. A count that is not a multiple of three throws on the
        // missing element.
        using (RegistryKey saved = Registry.CurrentUser.CreateSubKey(Key + @"\ips\saved"))
        using (RegistryKey processes = Registry.CurrentUser.CreateSubKey(Key + @"\ips\processes"))
        {
            for (int i = 0; i < windows.Length; i += 3)
            {
                saved.SetValue(windows[i], windows[i + 1]);
                processes.SetValue(windows[i], windows[i + 2]);
            }
        }
    }

    static RegistryKey Ips(string sub = null)
    {
        // No argument opens ips itself, "saved" opens ips\saved; the key is opened read-only and
        // is null when it does not exist.
        return Registry.CurrentUser.OpenSubKey(Key + @"\ips" + (sub == null ? "" : @"\" + sub));
    }

    static void Pump(int milliseconds)
    {
        // Runs the message loop for the given time, so timers, clicks and posted messages get
        // handled; the 10 ms sleep keeps the loop from spinning.
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    // Launcher's MainForm, then its soft key, which opens the saved-windows list.
    MainForm2 OpenList()
    {
        MainForm editor = new MainForm();
        editor.Show();
        // The editor's first menu item ("IPs" in the designer) opens the list of saved windows.
        editor.Menu.MenuItems[0].PerformClick();
        Pump(100);
        // The newest list form is taken; null means none was opened, as on a first run, and such a
        // null is not tracked.
        MainForm2 list = Application.OpenForms.OfType<MainForm2>().LastOrDefault();
        if (list != null)
            lists.Add(list);
        return list;
    }

    static MenuItem Menu(Form form, params string[] path)
    {
        Menu menu = form.Menu;
        foreach (string text in path)
            menu = menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == text);
        // With an empty path the result is the form's MainMenu, and this cast throws.
        return (MenuItem)menu;
    }

    static List<ManilaPanelItem> Items(Form form)
    {
        KListControl list = form.Controls.OfType<KListControl>().Single();
        // The control keeps its rows in the private field items; there must be exactly one
        // KListControl on the form.
        IList items = (IList)typeof(KListControl).GetField("items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
        return items.Cast<ManilaPanelItem>().ToList();
    }

    static string[] Shown(Form form)
    {
        // Separators show as "[text]" and any other row is read as a check box, shown as
        // "main/secondary"; a row of a third type would throw here.
        return Items(form).Select(i => i is ManilaPanelSeparatorItem
            ? "[" + ((ManilaPanelSeparatorItem)i).Text + "]"
            : ((ManilaPanelCheckBoxItem)i).MainText + "/" + ((ManilaPanelCheckBoxItem)i).SecondaryText).ToArray();
    }

    [Fact]
    public void ListShowsSavedWindowsAndStoredLanguage()
    {
        Install("Notas", "NotesClass", "notes.exe", "Calendario", "CalClass", "calendar.exe");
        // lang 1 is written after Install so the list finds it at load; the test expects it to
        // mean Español.
        Registry.CurrentUser.OpenSubKey(Key + @"\ips", true).SetValue("lang", 1);

        MainForm2 list = OpenList();

        string[] names = Ips("saved").GetValueNames();
        // Sorting is only for this check; the next line expects rows in the order GetValueNames
        // returns them, between the "[Opciones]" header and an empty trailing separator.
        Assert.Equal(new[] { "Calendario", "Notas" }, names.OrderBy(n => n));
        Assert.Equal(new[] { "[Opciones]" }.Concat(names.Select(n => n + "/" + Ips("saved").GetValue(n))).Concat(new[] { "[]" }), Shown(list));
        Assert.Equal("Se edita esta ventana", list.Controls.OfType<ManilaHeader>().Single().Text);
        Assert.True(Menu(list, "Editar", "Idioma", "Español").Checked);
        Assert.False(Menu(list, "Editar", "Idioma", "Inglés").Checked);
    }

    [Fact]
    public void DeleteRemovesCheckedWindowsOnly()
    {
        Install("Notas", "NotesClass", "notes.exe", "Calendario", "CalClass", "calendar.exe");
        MainForm2 list = OpenList();

        // With nothing checked the delete removes nothing: both values remain and the list still
        // has two separators plus two windows.
        Menu(list, "Editar", "Borrar IPs").PerformClick();
        Assert.Equal(2, Ips("saved").GetValueNames().Length);
        Assert.Equal(4, Items(list).Count);

        // Checking the row in the control is all that marks Notas for deletion; the delete then
        // drops it from both saved and processes.
        Items(list).OfType<ManilaPanelCheckBoxItem>().Single(i => i.MainText == "Notas").Checked = true;
        Menu(list, "Editar", "Borrar IPs").PerformClick();

        Assert.Equal(new[] { "Calendario" }, Ips("saved").GetValueNames());
        Assert.Equal(new[] { "Calendario" }, Ips("processes").GetValueNames());
        Assert.Equal(new[] { "[Opciones]", "Calendario/CalClass", "[]" }, Shown(list));
    }

    [Fact]
    public void LanguageChoiceIsStoredAndShownAtNextLoad()
    {
        Install();
        MainForm2 list = OpenList();

        Menu(list, "Editar", "Idioma", "Inglés").PerformClick();
        // Inglés is stored as 0.
        Assert.Equal(0, Ips().GetValue("lang"));
        // The whole tree is removed before choosing Español, so the expected 1 shows the choice is
        // written even when its key has to be created again.
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\dravalor", false);
        Menu(list, "Editar", "Idioma", "Español").PerformClick();
        Assert.Equal(1, Ips().GetValue("lang"));
        Assert.False(Menu(list, "Editar", "Idioma", "Inglés").Checked);
        list.Close();

        // A fresh list reads the stored choice, so Español is checked and Inglés is not.
        list = OpenList();
        Assert.True(Menu(list, "Editar", "Idioma", "Español").Checked);
        Assert.False(Menu(list, "Editar", "Idioma", "Inglés").Checked);
    }

    [Fact]
    public void MinimizeOpensABusyEditorAndClosesTheList()
    {
        Install();
        MainForm2 list = OpenList();

        Menu(list, "Minimizar").PerformClick();
        Pump(100);

        Assert.True(list.IsDisposed);
        // Two editors are expected in open order: the one OpenList made, not busy, and the one
        // Minimizar opened, busy.
        Assert.Equal(new[] { false, true }, Application.OpenForms.OfType<MainForm>().Select(f => f.IsBusy));
    }

    [Fact]
    public void FirstRunOffersTheEditor()
    {
        // Nothing of the program is in the registry, which the test expects to count as a first
        // run.
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\dravalor", false);
        MainForm2 list = OpenList();
        Pump(100);

        // Exactly one box is expected, captioned CYRIVOTweaks and offering the editor; the list
        // must be absent or disposed and a second editor open after its button is clicked.
        Assert.Equal(new[] { "CYRIVOTweaks | No hay sitios guardados aún. ¿Deseas entrar al editor?" }, boxes);
        Assert.True(list == null || list.IsDisposed);
        Assert.Equal(2, Application.OpenForms.OfType<MainForm>().Count());
    }

    // "Añadir IP", then the phone is shaken (or not) while another window is under the pointer.
    string[] AddWindow(string tilt, bool installed = true)
    {
        // With installed false nothing is seeded, so whatever the test set up beforehand is all
        // the registry holds.
        if (installed)
            Install();
        MainForm2 list = OpenList();
        Form other = new Form();
        other.Text = "Otra ventana";
        other.TopMost = true;
        other.StartPosition = FormStartPosition.Manual;
        // A topmost form at (500, 300) sized 200 by 150 puts its center at (600, 375), where the
        // cursor is placed so this form is the window under the pointer.
        other.SetBounds(500, 300, 200, 150);
        other.Show();
        Pump(200);
        Cursor.Position = new System.Drawing.Point(600, 375);

        string sensor = Path.GetTempFileName();
        // The file named by HTC_GSENSOR holds the reading; it starts at rest, and after 300 ms the
        // given tilt is written and 1500 ms are pumped for the capture.
        File.WriteAllText(sensor, "0 0 -1000");
        Environment.SetEnvironmentVariable("HTC_GSENSOR", sensor);
        Menu(list, "Editar", "Añadir IP").PerformClick();
        Pump(300);
        File.WriteAllText(sensor, tilt);
        Pump(1500);
        File.Delete(sensor);
        return Shown(list);
    }

    [Fact]
    public void ShakeSavesAndListsTheFrontWindow()
    {
        string[] shown = AddWindow("0 1500 -1000");

        // The captured window is stored under its title with an empty class and process, so its
        // row reads "Otra ventana/".
        Assert.Equal("", Ips("saved").GetValue("Otra ventana"));
        Assert.Equal("", Ips("processes").GetValue("Otra ventana"));
        Assert.Equal(new[] { "[Opciones]", "Otra ventana/", "[]" }, shown);
        // Two boxes are expected in order, first for Cerrar and then for the captured window, both
        // with the same label text.
        Assert.Equal(new[] { "Cerrar: Editar | Se edita esta ventana", "Otra ventana: Editar | Se edita esta ventana" }, boxes);
    }

    [Fact]
    public void ShakeSavesTheFirstWindowWhenOnlyTheLanguageWasKept()
    {
        Registry.CurrentUser.CreateSubKey(Key + @"\ips").SetValue("lang", 0);
        // Only lang exists under ips, with no saved or processes keys, and a capture is still
        // expected to store the window in both.
        string[] shown = AddWindow("0 1500 -1000", false);

        Assert.Equal("", Ips("saved").GetValue("Otra ventana"));
        Assert.Equal("", Ips("processes").GetValue("Otra ventana"));
        Assert.Equal(new[] { "[Opciones]", "Otra ventana/", "[]" }, shown);
    }

    [Fact]
    public void PhoneAtRestCapturesNothing()
    {
        string[] shown = AddWindow("0 0 -1000");

        Assert.Empty(Ips("saved").GetValueNames());
        Assert.Equal(new[] { "[Opciones]", "[]" }, shown);
        // The single box here is the one that opens with Añadir IP; no capture box follows.
        Assert.Single(boxes);
    }

    [Fact]
    public void ProcessListNamesEachProcessByItsExecutable()
    {
        // The current test process is found by its id among everything GetProcesses reports.
        ModuleFileName self = ProcessList.GetProcesses().Single(p => p.ProcessId.ToInt32() == System.Diagnostics.Process.GetCurrentProcess().Id);

        Assert.True(File.Exists(self.ToString()));
        // ToString must be an existing file path, and the process name must start with "mono", so
        // this test expects to run under Mono.
        Assert.StartsWith("mono", self.ProcessName);
    }

    [Fact]
    public void ShakeNeedsTwoSkewsWithinTheTime()
    {
        SensorInterop sensor = new SensorInterop();
        SensorInterop.SensorVector zero = default(SensorInterop.SensorVector);
        Func<short, int, SensorInterop.SensorOutput> reading = (y, time) =>
            new SensorInterop.SensorOutput { TiltX = 0, TiltY = y, TiltZ = -1000, Timestamp = time };

        // One SensorInterop keeps state across calls: the same tilt of 1500 gives false at 1000
        // and true at 3900, which are 2900 apart. After that true, 5000 and 8100 are 3100 apart
        // and give false, while 8100 and 9000, 900 apart, give true; the -1500 at 9000 shows that
        // a tilt in the other direction counts too.
        Assert.False(sensor.isActive(zero, reading(0, 0), 1400, 3, 2));
        Assert.False(sensor.isActive(zero, reading(0, 100), 1400, 3, 2));
        Assert.False(sensor.isActive(zero, reading(1500, 1000), 1400, 3, 2));
        Assert.True(sensor.isActive(zero, reading(1500, 3900), 1400, 3, 2));
        Assert.False(sensor.isActive(zero, reading(1500, 5000), 1400, 3, 2));
        Assert.False(sensor.isActive(zero, reading(1500, 8100), 1400, 3, 2));
        Assert.True(sensor.isActive(zero, reading(-1500, 9000), 1400, 3, 2));
    }
}
