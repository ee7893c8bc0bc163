using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public sealed class ModuleFileName
{
	[DllImport("coredll.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
	static extern int GetModuleFileName(IntPtr hModule, StringBuilder sb, int cchPath);
	IntPtr ptr;
	int size;
	int idModule;

	int idModule2;
	string FullPath;

	internal ModuleFileName(IntPtr moduleH, int sizeofFormat, int idModule1, int idModule2)
	{
		ptr = moduleH;
		size = sizeofFormat;
		idModule = idModule1;
		this.idModule2 = idModule2;
		StringBuilder sb = new StringBuilder(1024);
		GetModuleFileName(ptr, sb, sb.Capacity);
		FullPath = sb.ToString();
	}

	public override string ToString()
	{
		return(FullPath);
	}
}
