/*
 * Builds a fingerprint of the machine from Win32 calls and WMI, then sends it with a serial number
 * to a web service that activates a license or checks it. It can also remove an activation through
 * a database service. GetSysInfo produces seven strings, which Activate and IsLicenseValid pass
 * unchanged to the web proxy. Activate and Deactivate start an asynchronous call and poll it on
 * the UI thread while a Progress window shows the elapsed time. They then read the outcome from
 * the static fields ActivateResult and dsDA, which the two callback methods fill, so those fields
 * only ever hold the result of the latest call.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Management;
using Cylerio.Support.DB;
using Cylerio.Support.CylerioWeb;

namespace Cylerio.Support
{
	public class Activation
	{

		#region Unmanaged code

		#region Structures

		/// <summary>
		/// Mirrors the 16-byte UUID layout that the Rpcrt4 calls fill; Data4 is marshalled as an
		/// inline array of 8 bytes, and GetSysInfo reads its last six bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			private struct GUID
		{
			public uint Data1;
			public ushort Data2;
			public ushort Data3;
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=8, ArraySubType=UnmanagedType.U1)]
			public byte[] Data4;
		}

		/// <summary>
		/// Every field is declared as a 32-bit uint in the Win32 field order, so GetSystemInfo
		/// writes into it by position; GetSysInfo only adds some of the fields together.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
			private struct SYSTEM_INFO
		{
			public uint OemID; // this is a union of ProcessorArchitecture, Reserved, and OemId
			public uint PageSize;
			public uint lpMinimumApplicationAddress;
			public uint lpMaximumApplicationAddress;
			public uint dwActiveProcessorMask;
			public uint dwNumberOfProcessors;
			public uint dwProcessorType;
			public uint dwAllocationGranularity;
			public uint dwProcessorID;
		}

		/// <summary>
		/// Receives the memory counts from GlobalMemoryStatus as 32-bit values; only dwTotalPhys is
		/// read.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			private struct MEMORYSTATUS
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public uint dwTotalPhys;
			public uint dwAvailPhys;
			public uint dwTotalPageFile;
			public uint dwAvailPageFile;
			public uint dwTotalVirtual;
			public uint dwAvailVirtual;
		}
		#endregion Structures

		#region Dll Imports
		
		[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
		private static extern uint GetDriveType(string root);

		[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
		private static extern void GlobalMemoryStatus(ref MEMORYSTATUS info);

		[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
		private static extern void GetSystemInfo(ref SYSTEM_INFO info);

		/// <summary>
		/// Fills three byte counts for the given root; GetSysInfo uses only the total size.
		/// </summary>
		[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
		private static extern uint GetDiskFreeSpaceEx(string lpDirectoryName, ref ulong lpFreeBytesAvailable, ref ulong lpTotalNumberOfBytes,ref ulong lpTotalNumberOfFreeBytes);

		[DllImport("Rpcrt4.dll", CharSet=CharSet.Auto)]
		private static extern uint UuidCreate(ref GUID uuid);

		[DllImport("Rpcrt4.dll", CharSet=CharSet.Auto)]
		private static extern uint UuidCreateSequential(ref GUID uuid);

		/// <summary>
		/// The text buffers are passed as preallocated strings of MAX_PATH characters; only the
		/// serial number out-value is used afterwards.
		/// </summary>
		[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
		private static extern uint GetVolumeInformation(
			string lpRootPathName,
			string lpVolumeNameBuffer,
			uint nVolumeNameSize,
			ref uint lpVolumeSerialNumber,
			ref uint lpMaximumComponentLength,
			ref uint lpFileSystemFlags,
			string lpFileSystemNameBuffer,
			uint nFileSystemNameSize);

		#endregion Dll Imports

		/// <summary>
		/// Length, in characters, of both text buffers handed to GetVolumeInformation.
		/// </summary>
		private const int MAX_PATH = 260;

		#endregion Unmanaged code

		/// <summary>
		/// Private so the class, which has only static members, cannot be created.
		/// </summary>
		private Activation()
		{
		}

		#region Activation

		/// <summary>
		/// Result of the last completed activation call, written by ActivateCallback and read by
		/// Activate; it starts as Success and is not reset between calls.
		/// </summary>
		private static ActivateResult ActivateResult = ActivateResult.Success;
		/// <summary>
		/// Rows of the last completed order lookup, written by DeactivateCallback; Deactivate sets
		/// it to null before each lookup, so an earlier lookup's rows are not reused.
		/// </summary>
		private static DataSet dsDA = null;

		/// <summary>
		/// Get system info.
		/// </summary>
		/// <param name="sysDrvID">System drive ID.</param>
		/// <param name="MAC">MAC address.</param>
		/// <param name="videoCard">Video card type.</param>
		/// <param name="CPUID">CPU ID.</param>
		/// <param name="RAM">Memory size.</param>
		/// <param name="totalHDSizeMB">Total size of logical fixed disks in units of 256 MB.</param>
		/// <param name="motherboard">Motherboard type.</param>
		public static void GetSysInfo(out string sysDrvID, out string MAC, out string videoCard, out string CPUID,
			out string RAM, out string totalHDSizeMB, out string motherboard)
		{
			#region Get Hard Disk Serial Number

			string strVolumeNameBuffer = new String('\0',MAX_PATH);
			string strFileSystemNameBuffer = new String('\0',MAX_PATH);

			uint dwVolumeSerialNumber = 0;
			uint dwMaximumComponentLength = 0;
			uint dwFileSystemFlags = 0;
			
			// Reads the volume serial number of drive C: only, whatever the system drive is; the
			// return value is not checked.
			GetVolumeInformation(
				"C:\\",
				strFileSystemNameBuffer,
				MAX_PATH,
				ref dwVolumeSerialNumber,
				ref dwMaximumComponentLength,
				ref dwFileSystemFlags,
				strVolumeNameBuffer,
				MAX_PATH);

			// Formats the 32-bit serial as uppercase hex without padding, e.g. 0x0012ABCD gives
			// "12ABCD".
			sysDrvID = dwVolumeSerialNumber.ToString ("X");

			#endregion Get Hard Disk Serial Number


			#region Get MAC Address

			// Each of the six node bytes read below is formatted in hex without padding, so bytes
			// 00 1A 2B 03 4C 5D give "01A2B34C5D".
			GUID uid = new GUID ();
			if (Environment.OSVersion.Version.Major < 5) 
			{
				// Win NT/9x
				UuidCreate (ref uid);
			}
			else 
			{
				// Win 2K/XP
				UuidCreateSequential (ref uid);
			}

			// Convert Last 6 Byte Values of Node field to Hex Strings and Concatenate to Form MAC Address
			MAC = uid.Data4[2].ToString ("X") + uid.Data4[3].ToString ("X") + 
				uid.Data4[4].ToString ("X") + uid.Data4[5].ToString ("X") +
				uid.Data4[6].ToString ("X") + uid.Data4[7].ToString ("X");

			#endregion Get MAC Address


			#region Get Video Card

			// Stays "Unknown" when WMI lists no video controller or when any lookup throws, since
			// the catch swallows the exception.
			videoCard = "Unknown";

			try 
			{
				ManagementClass objVideo = new ManagementClass("Win32_VideoController");

				// When several controllers are listed, the last one overwrites the earlier ones.
				foreach (ManagementObject obj1 in objVideo.GetInstances()) 
				{
					// Strips the PCI tokens, the separators and every '0' from the PnP device ID,
					// e.g. PCI\VEN_1234&DEV_5678&SUBSYS_00000000&REV_01 becomes 123456781.
					videoCard = obj1["PNPDeviceID"].ToString().Replace("PCI", "").Replace("\\","").
						Replace("&","").Replace("VEN","").Replace("DEV","").Replace("SUBSYS","").
						Replace("REV","").Replace("_","").Replace("0","");

				}
			} 
			catch {}

			#endregion Get Video Card


			#region Get CPU ID

			SYSTEM_INFO si1 = new SYSTEM_INFO();
			GetSystemInfo (ref si1);

			// The sum is unsigned 32-bit and wraps on overflow in the default unchecked context;
			// fields summing to 65546 give the hex string "1000A".
			uint sum1 = si1.dwActiveProcessorMask + si1.dwAllocationGranularity + si1.dwNumberOfProcessors +
				si1.dwProcessorID + si1.dwProcessorType + si1.OemID;

			CPUID = sum1.ToString("X");
			#endregion Get CPU ID


			#region Get RAM info

			MEMORYSTATUS ms = new MEMORYSTATUS();
			GlobalMemoryStatus (ref ms);

			// Integer division turns bytes into whole megabytes, e.g. 2147483648 bytes give 2048.
			int totalPhys = (int)(ms.dwTotalPhys/1048576);

			RAM = totalPhys.ToString();

			#endregion Get RAM info

			#region Get Total HD Size

			uint sizeHD = 0;
			string[] strDrives = Directory.GetLogicalDrives();
			
			foreach (string s in strDrives) 
			{
				// Only drives reporting type 3 are counted; other drive types add nothing.
				if (GetDriveType (s) == 3) 
				{ // Fixed
					ulong free=0,total=0,totalFree=0,freeMB;
					GetDiskFreeSpaceEx (s, ref free, ref total, ref totalFree);
					// freeMB holds the disk's total size in megabytes here, and each disk adds its
					// megabytes divided by 256, truncated: a 137438953472-byte disk gives 131072
					// MB and adds 512.
					freeMB = total / 1048576;
					sizeHD += (uint)freeMB/256;
				}
			}
			totalHDSizeMB = sizeHD.ToString ();

			#endregion Get Total HD Size


			#region Get Motherboard

			motherboard = "Unknown";
			
			try 
			{
				ManagementClass objMotherboard = new ManagementClass("Win32_BaseBoard");
				
				// The trimmed Product value of the last base board listed wins; an exception keeps
				// the value held so far, initially "Unknown".
				foreach (ManagementObject obj1 in objMotherboard.GetInstances()) 
				{
					motherboard = obj1["Product"].ToString().Trim();
				}
			}
			catch (Exception) { }

			#endregion Get Motherboard
		}

		/// <summary>
		/// Ends the web call and stores its result; Activate calls it directly once polling sees
		/// completion, because BeginActivate2 receives null as its callback.
		/// </summary>
		private static void ActivateCallback(IAsyncResult ar)
		{
			Cylerio.Support.CylerioWeb.Activation activation = (Cylerio.Support.CylerioWeb.Activation)ar.AsyncState;
			ActivateResult = activation.EndActivate2(ar);
		}

		/// <summary>
		/// Ends the database select and stores the returned rows; Deactivate calls it directly
		/// after polling, for the same reason as ActivateCallback.
		/// </summary>
		private static void DeactivateCallback(IAsyncResult ar) 
		{
			DBAccess db = (DBAccess)ar.AsyncState;
			dsDA = db.EndSelect(ar);
		}

		/// <summary>
		/// Sends the fingerprint with the serial, product ID and version, and waits up to
		/// act.Timeout milliseconds; SerialNotFound and TooMany throw ApplicationException, and any
		/// other result returns normally.
		/// </summary>
		public static void Activate(string serial, int productID, string version)
		{
			Cylerio.Support.CylerioWeb.Activation act = new Cylerio.Support.CylerioWeb.Activation();
			Cylerio.Support.Web.Authorize(act);
			
			string sysDrvID, MAC, videoCard, CPUID, RAM, totalHDSizeMB, motherboard;
			GetSysInfo(out sysDrvID ,out MAC, out videoCard, out CPUID, out RAM, out totalHDSizeMB, out motherboard); 
			
			// The proxy is passed as the async state so that ActivateCallback can call
			// EndActivate2 on it.
			IAsyncResult ar = act.BeginActivate2(serial, sysDrvID, MAC, videoCard, CPUID, RAM, totalHDSizeMB, motherboard, productID, version,
				null, act);

			Progress progress = new Progress();
			progress.Text = "Activation";
			progress.Status.Text = "Processing online activation. Please wait...";
			progress.Show();

			int startTime = Environment.TickCount;
			int endTime = Environment.TickCount;

			// Polls every 10 ms and pumps messages with DoEvents so the progress window repaints;
			// the loop stops when the call completes or the elapsed ticks reach Timeout.
			while (!ar.IsCompleted && (endTime-startTime) < act.Timeout)
			{
				// Maps elapsed time to 0–99 percent: with a Timeout of 30000, 15000 ms elapsed
				// gives 15000 / 300 = 50; the modulo never changes the value, because the loop
				// only runs while elapsed is below Timeout.
				progress.ProgressBar.Value = (endTime-startTime)%act.Timeout / (act.Timeout / 100);
				progress.Refresh();
				Application.DoEvents();
				Thread.Sleep(10);
				endTime = Environment.TickCount;
			}

			if (ar.IsCompleted)
				ActivateCallback(ar);
			progress.Close();
			act.Dispose();

			switch (ActivateResult)
			{
				case ActivateResult.SerialNotFound:
					throw new ApplicationException("Serial number could not be found in database or is invalid.");
				case ActivateResult.TooMany:
					throw new ApplicationException("The application has been activated on too many different systems. Contact Cylerio Software.");
			}
		}

		/// <summary>
		/// Sends the same fingerprint as Activate but calls the service synchronously, shows no
		/// progress window and returns its answer directly.
		/// </summary>
		public static bool IsLicenseValid(string serial, int productID, string version)
		{
			Cylerio.Support.CylerioWeb.Activation act = new Cylerio.Support.CylerioWeb.Activation();
			Cylerio.Support.Web.Authorize(act);
			
			string sysDrvID, MAC, videoCard, CPUID, RAM, totalHDSizeMB, motherboard;
			GetSysInfo(out sysDrvID ,out MAC, out videoCard, out CPUID, out RAM, out totalHDSizeMB, out motherboard); 
			
			return act.IsValidLicense2(serial, sysDrvID, MAC, videoCard, CPUID, RAM, totalHDSizeMB, motherboard, productID, version);
		}
	
		/// <summary>
		/// Looks up the order for the serial, then deletes that order's rows from Activation; it
		/// throws ApplicationException when the lookup returns no rows or does not finish within
		/// db.Timeout.
		/// </summary>
		public static void Deactivate(string serial)
		{
			DBAccess db = new DBAccess();
			Cylerio.Support.Web.Authorize(db);

			// Doubles single quotes so the serial stays inside the SQL string literal, e.g. AB'12
			// becomes AB''12; a null serial becomes an empty string.
			string safeSerial = (serial == null) ? "" : serial.Replace("'", "''");
			dsDA = null;
			IAsyncResult ar = db.BeginSelect("SELECT OrderID FROM Orders WHERE SerialNo='" + safeSerial + "'",
				null, db);
			
			Progress progress = new Progress();
			progress.Text = "Deactivation";
			progress.Status.Text = "Processing online deactivation. Please wait...";
			progress.Show();

			int startTime = Environment.TickCount;
			int endTime = Environment.TickCount;

			while (!ar.IsCompleted && (endTime-startTime) < db.Timeout)
			{
				progress.ProgressBar.Value = (endTime-startTime)%db.Timeout / (db.Timeout / 100);
				progress.Refresh();
				Application.DoEvents();
				Thread.Sleep(10);
				endTime = Environment.TickCount;
			}
			if (ar.IsCompleted)
				DeactivateCallback(ar);
			
			// Only the first matching row's OrderID is used, and the window and connection are
			// closed before the throw.
			if (dsDA != null && dsDA.Tables[0].Rows.Count > 0)
			{
				// This delete runs synchronously, without any progress polling.
				db.Update("DELETE FROM Activation WHERE OrderID=" + dsDA.Tables[0].Rows[0]["OrderID"].ToString());
			}
			else
			{
				progress.Close();
				db.Dispose();	
				throw new ApplicationException("Could not deactivate. The serial number could not be found in the database.");
			}

			progress.Close();
			db.Dispose();
		}
		#endregion Activation
	}
}
