using System;
using System.Data;
using Cylerio.Support.DB;
using NUnit.Framework;

namespace Cylerio.Support.Tests
{
	/// <summary>
	/// Activation, licence check and deactivation against the web server's stand-in.
	/// </summary>
	[TestFixture]
	public class ActivationTest
	{
		private DBAccess db = new DBAccess();

		[Test]
		public void DeactivateDeletesTheOrdersActivations()
		{
			db.InsertEx("Orders", new string[] {"SerialNo"}, new string[] {"DEACT-1"});
			string orderID = db.Select("SELECT OrderID FROM Orders WHERE SerialNo='DEACT-1'").Tables[0].Rows[0]["OrderID"].ToString();
			db.InsertEx("Activation", new string[] {"OrderID"}, new string[] {orderID});
			db.InsertEx("Activation", new string[] {"OrderID"}, new string[] {orderID});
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
