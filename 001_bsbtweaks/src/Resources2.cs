/*
 * Declares a sealed internal class with never-assigned static ResourceManager and CultureInfo
 * fields and an empty constructor.
 */
using System.Resources;
using System.Globalization;
using System.Diagnostics;
using System.Windows.Forms;

[DebuggerNonUserCode]
internal sealed class Resources2
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal Resources2()
    {
    }
}
