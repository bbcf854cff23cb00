/*
 * Checks the Activation calls. GetSysInfo's figures are compared with Linux's /proc/meminfo and
 * root drive. The licence and deactivation calls go to the stub web server, whose licence methods
 * refuse every serial and whose in-memory database keeps rows between requests.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Cylerio.Support.DB;
using NUnit.Framework;

namespace Cylerio.Support.Tests
{
	/// <summary>
	/// The machine fingerprint, and activation, licence check and deactivation against the web server's stand-in.
	/// </summary>
	[TestFixture]
	public class ActivationTest
	{
		private DBAccess db = new DBAccess();

		[Test]
		public void SysInfoGivesThisMachinesFigures()
		{
			string sysDrvID, MAC, videoCard, CPUID, RAM, totalHDSizeMB, motherboard;
			Activation.GetSysInfo(out sysDrvID, out MAC, out videoCard, out CPUID, out RAM, out totalHDSizeMB, out motherboard);

			Match memTotal = Regex.Match(File.ReadAllText("/proc/meminfo"), @"MemTotal:\s+(\d+) kB");
			// MemTotal is in kB, and the byte count is capped at 0xFFFFFFFF before conversion to
			// MiB: 8,000,000 kB gives 8,192,000,000 bytes, capped to 4,294,967,295, so RAM is
			// "4095".
			ulong totalPhys = Math.Min(ulong.Parse(memTotal.Groups[1].Value) * 1024, 0xFFFFFFFF);
			Assert.AreEqual((totalPhys / 1048576).ToString(), RAM);
			// totalHDSizeMB counts units of 256 MiB: a 100 GiB root drive gives 102400 MiB and
			// "400".
			Assert.AreEqual((new DriveInfo("/").TotalSize / 1048576 / 256).ToString(), totalHDSizeMB);
			foreach (string hex in new string[] {sysDrvID, MAC, CPUID})
				Assert.IsTrue(Regex.IsMatch(hex, "^[0-9A-F]+$"), hex);
			Assert.AreEqual("Unknown", videoCard);
			Assert.AreEqual("Unknown", motherboard);
		}

		[Test]
		public void LicenceServiceRefuses()
		{
			Assert.IsFalse(Activation.IsLicenseValid("CM89DQ-J2KXD6-7YR298-2RVKDT-JYB4JC-6Q6WCG", 1, "1.0.0"));
			ApplicationException e = Assert.Throws<ApplicationException>(delegate
			{
				Activation.Activate("CM89DQ-J2KXD6-7YR298-2RVKDT-JYB4JC-6Q6WCG", 1, "1.0.0");
			});
			Assert.AreEqual("Serial number could not be found in database or is invalid.", e.Message);
		}

		[Test]
		public void DeactivateDeletesTheOrdersActivations()
		{
			db.InsertEx("Orders", new string[] {"SerialNo"}, new string[] {"DEACT-1"});
			// OrderID is not given on insert, so it is read back by the serial.
			string orderID = db.Select("SELECT OrderID FROM Orders WHERE SerialNo='DEACT-1'").Tables[0].Rows[0]["OrderID"].ToString();
			db.InsertEx("Activation", new string[] {"OrderID"}, new string[] {orderID});
			db.InsertEx("Activation", new string[] {"OrderID"}, new string[] {orderID});
			// This activation belongs to another order, and Deactivate must leave it in place.
			db.InsertEx("Activation", new string[] {"OrderID"}, new string[] {"-1"});

			Activation.Deactivate("DEACT-1");
			Assert.AreEqual(0, db.Select("SELECT * FROM Activation WHERE OrderID=" + orderID).Tables[0].Rows.Count);
			Assert.AreEqual(1, db.Select("SELECT * FROM Activation WHERE OrderID=-1").Tables[0].Rows.Count);
		}

		[Test]
		public void DeactivateOfAnUnknownSerialThrows()
		{
			ApplicationException e = Assert.Throws<ApplicationException>(delegate { Activation.Deactivate("NO-SUCH-SERIAL"); });
			Assert.AreEqual("Could not deactivate. The serial number could not be found in the database.", e.Message);
		}
	}
}
