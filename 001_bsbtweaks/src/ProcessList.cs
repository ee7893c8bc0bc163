/*
 * Lists running processes by path: GetProcesses wraps each System.Diagnostics process Id in an
 * IntPtr, and each ModuleFileName asks coredll's GetModuleFileName for its path once, in its
 * constructor, keeping it for ToString and ProcessName.
 */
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
		// Room for 1024 characters; the returned length is not checked, so on failure the path
		// stays empty and ProcessName returns an empty string.
		StringBuilder sb = new StringBuilder(1024);
		GetModuleFileName(ptr, sb, sb.Capacity);
		FullPath = sb.ToString();
	}

	public IntPtr ProcessId
	{
		get { return ptr; }
	}

	public string ProcessName
	{
		get { return System.IO.Path.GetFileName(FullPath); }
	}

	public override string ToString()
	{
		return(FullPath);
	}
}

public static class ProcessList
{
	// One entry per running process: on the device GetModuleFileName takes the process handle.
	public static ModuleFileName[] GetProcesses()
	{
		System.Diagnostics.Process[] running = System.Diagnostics.Process.GetProcesses();
		ModuleFileName[] processes = new ModuleFileName[running.Length];
		for (int i = 0; i < running.Length; i++)
		{
			processes[i] = new ModuleFileName(new IntPtr(running[i].Id), 0, 0, 0);
		}
		return processes;
	}
}
