using System;
using System.Data;
using System.Threading;
using System.Web.Services.Protocols;
using Cylerio.Support.DB;
using NUnit.Framework;

namespace Cylerio.Support.Tests
{
	/// <summary>
	/// The DB access client against the web server's stand-in.
	/// </summary>
	[TestFixture]
	public class DBAccessTest
	{
		private DBAccess db = new DBAccess();

		[SetUp]
		public void SetUp()
		{
			// The form tests before these leave Windows Forms' SynchronizationContext on this thread. Mono's web requests
			// post their work to it, so an End call that blocks this thread could wait for its own answer until the timeout.
			SynchronizationContext.SetSynchronizationContext(null);
		}

		private string[] Serials(string filter)
		{
			DataSet ds = db.Select("SELECT SerialNo FROM Orders WHERE " + filter + " ORDER BY SerialNo");
			string[] serials = new string[ds.Tables[0].Rows.Count];
			for (int i = 0; i < serials.Length; i++)
				serials[i] = ds.Tables[0].Rows[i]["SerialNo"].ToString();
			return serials;
		}

		[Test]
		public void RowsChangeWhereTheFilterSays()
		{
			string[] cols = new string[] {"SerialNo"};
			Assert.AreEqual(1, db.InsertEx("Orders", cols, new string[] {"DBA-1"}));
			Assert.AreEqual(1, db.InsertEx("Orders", cols, new string[] {"DBA-2"}));
			Assert.AreEqual(1, db.InsertEx("Orders", cols, new string[] {"DBA-3"}));

			Assert.AreEqual(1, db.UpdateEx("Orders", cols, new string[] {"DBA-'4'"}, "SerialNo='DBA-3'"));
			Assert.AreEqual(1, db.DeleteEx("Orders", "SerialNo='DBA-1'"));
			Assert.AreEqual(new string[] {"DBA-'4'", "DBA-2"}, Serials("SerialNo LIKE 'DBA-%'"));
			Assert.AreEqual(2, db.Update("DELETE FROM Orders WHERE SerialNo LIKE 'DBA-%'"));
		}

		[Test]
		public void BeginAndEndGiveWhatTheCallGives()
		{
			db.InsertEx("Orders", new string[] {"SerialNo"}, new string[] {"DBA-5"});
			DataSet ds = db.EndSelect(db.BeginSelect("SELECT SerialNo FROM Orders WHERE SerialNo='DBA-5'", null, null));
			Assert.AreEqual("DBA-5", ds.Tables[0].Rows[0]["SerialNo"]);
			Assert.AreEqual(1, db.EndDeleteEx(db.BeginDeleteEx("Orders", "SerialNo='DBA-5'", null, null)));
			Assert.AreEqual(0, db.Select("SELECT SerialNo FROM Orders WHERE SerialNo='DBA-5'").Tables[0].Rows.Count);
		}

		[Test]
		public void FailingQueryThrows()
		{
			Assert.Throws<SoapException>(delegate { db.Select("SELECT Nothing FROM NoTable"); });
			Assert.Throws<SoapException>(delegate { db.EndUpdate(db.BeginUpdate("UPDATE NoTable SET a=1", null, null)); });
		}
	}
}
