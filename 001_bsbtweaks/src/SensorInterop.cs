/*
 * Reads tilt from the HTC sensor library and turns strong readings into shake events. start opens
 * a sensor handle on first use and fills a SensorOutput. isActive measures that reading against a
 * reference SensorVector, carrying a skew count and a deadline between calls, so a shake needs
 * several strong readings inside one time window.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using MichyPrima.ManilaDotNetSDK;

public sealed class SensorInterop
{
	// Methods
	[DllImport("HTCSensorSDK")]
	private static extern IntPtr HTCSensorGetDataOutput(IntPtr Id, out SensorOutput ODR);
	[DllImport("HTCSensorSDK")]
	private static extern IntPtr HTCSensorOpen(int iSensorID);
	[DllImport("HTCSensorSDK")]
	private static extern void HTCSensorClose(IntPtr hSensorHandle);


	[DllImport("coredll", SetLastError = true)]
	private static extern IntPtr CreateEvent(IntPtr securityAttributes, bool manualReset, bool initialState, string lpName);
	[DllImport("coredll", SetLastError = true)]
	private static extern bool EventModify(IntPtr hEvent, uint action);
	[DllImport("coredll")]
	private static extern bool CloseHandle(IntPtr hObject);

	[DllImport("coredll.dll")]
	private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
	[DllImport("coredll.dll")]
	private static extern bool SetForegroundWindow(IntPtr hWnd);
	[DllImport("coredll", SetLastError = true)]
	private static extern void keybd_event(byte bScan, byte bVk, int dwFlags, int dwExtraInfo);

	// Fields
	public int Timeout;
	public int Mode;
	private int numberSkew;
	/// <summary>
	/// Zero until the first start call; if the open returns zero, the next call tries again.
	/// </summary>
	private IntPtr hSensor;

	// Opens the G-sensor at the first call; every call reads its tilt into ODR.
	public void start(ref SensorOutput ODR)
	{
		if (hSensor == IntPtr.Zero)
			hSensor = HTCSensorOpen(1);
		HTCSensorGetDataOutput(hSensor, out ODR);
	}

	// A reading farther than threshold from the vector is a skew; count skews within seconds of a run's first one make a shake.
	public bool isActive(SensorVector vector, SensorOutput ODR, int threshold, int seconds, int count)
	{
		// The differences are widened to long because three squared short differences, each up to
		// 65535 squared, can overflow an int.
		long dx = ODR.TiltX - vector.X, dy = ODR.TiltY - vector.Y, dz = ODR.TiltZ - vector.Z;
		// A reading exactly at the threshold does not count, and a weak reading returns without
		// touching the count or the deadline.
		if (dx * dx + dy * dy + dz * dz <= (long)threshold * threshold)
			return false;
		// Example with count 3 and seconds 2: skews at timestamps 5000, 6000 and 6500 set Timeout
		// to 7000 and return false, false, true. Had the third come at 8000, it would instead
		// start a new run with Timeout 10000.
		if (numberSkew == 0 || ODR.Timestamp > Timeout)
		{
			numberSkew = 0;
			Timeout = ODR.Timestamp + seconds * 1000;
		}
		numberSkew++;
		if (numberSkew < count)
			return false;
		numberSkew = 0;
		return true;
	}


	// Nested Types
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct SensorOutput
	{	// Fields
		/// <summary>
		/// Pack = 1 lays the four shorts and three ints out in 20 bytes with no padding, matching
		/// the block HTCSensorGetDataOutput writes into.
		/// </summary>
		public short TiltX;
		public short TiltY;
		public short TiltZ;
		public short Flags;
		public int Timestamp;
		public int Value;
		public int Offset;
	}


	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct SensorVector
	{	// Fields
		public short X;
		public short Y;
		public short Z;
	}
}
