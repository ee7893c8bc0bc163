// Stand-in for bsbtweaks' device installer: creates the registry keys that the program reads and writes,
// HKCU\Software\dravalor\bsbtweaks\ips\saved and ...\processes, where they are missing; changes nothing that is there.
using Microsoft.Win32;

static class DeviceInstaller
{
    static void Main()
    {
        Registry.CurrentUser.CreateSubKey(@"Software\dravalor\bsbtweaks\ips\saved").Close();
        Registry.CurrentUser.CreateSubKey(@"Software\dravalor\bsbtweaks\ips\processes").Close();
    }
}
