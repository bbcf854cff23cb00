/*
 * Writes events with Trace, then reloads Trace.logx into TraceLog to check each event's Type,
 * Message, Comment and Priority. Describe joins the first three with spaces.
 */
using System;
using System.Data;
using NUnit.Framework;

namespace Cylerio.Support.Tests
{
	/// <summary>
	/// The trace log: events added through Trace are read back from Trace.logx.
	/// </summary>
	[TestFixture]
	public class TraceTest
	{
		[Test]
		public void EventsAreReadBackFromTheLog()
		{
			Trace.Init();
			Trace.AddGeneral("Opened", "a <file>");
			Trace.AddCall("Open", Parameter.Describe("name", "x"), Parameter.Describe("mode", 2));

			// appended events are in the file before the log ends
			Trace.TraceLog = null;
			Assert.IsTrue(Trace.Load());
			DataRowCollection rows = Trace.TraceLog.Tables["Event"].Rows;
			// Init writes this first row.
			Assert.AreEqual("Beginning Trace Log", rows[0]["Message"]);
			Assert.AreEqual("General Opened a <file>", Describe(rows[rows.Count - 2]));
			Assert.AreEqual("Call Open name=x,mode=2", Describe(rows[rows.Count - 1]));

			Trace.AddError("Disk full", "while saving", EventPriority.Severe);
			try 
			{
				throw new InvalidOperationException("Broken");
			} 
			catch (Exception e) 
			{
				Trace.AddException(e);
			}
			Trace.End();

			Trace.TraceLog = null;
			Assert.IsTrue(Trace.Load());
			rows = Trace.TraceLog.Tables["Event"].Rows;
			// The Call row is now fourth from the end, so AddError, AddException and End each
			// added exactly one row.
			Assert.AreEqual("Call Open name=x,mode=2", Describe(rows[rows.Count - 4]));
			Assert.AreEqual("Error Disk full while saving Severe", Describe(rows[rows.Count - 3]) + " " + rows[rows.Count - 3]["Priority"]);
			Assert.AreEqual("Exception Broken Tests Fatal", Describe(rows[rows.Count - 2]) + " " + rows[rows.Count - 2]["Priority"]);
			Assert.AreEqual("General End of Log End", Describe(rows[rows.Count - 1]));
		}

		[Test]
		public void AnyTextIsReadBackFromTheLog()
		{
			Trace.Init();
			// Quotes, an ampersand and non-ASCII characters must survive the write and read
			// unchanged.
			Trace.AddGeneral("Said \"Gr\u00fc\u00dfe\" & left", "5 \u20ac");
			Trace.AddAssign("path", null);

			Trace.TraceLog = null;
			Assert.IsTrue(Trace.Load());
			DataRowCollection rows = Trace.TraceLog.Tables["Event"].Rows;
			Assert.AreEqual("General Said \"Gr\u00fc\u00dfe\" & left 5 \u20ac", Describe(rows[rows.Count - 2]));
			// A null value gives an empty comment, just as Parameter.Describe gives "path=".
			Assert.AreEqual("Assign path ", Describe(rows[rows.Count - 1]));
			Assert.AreEqual("path=", Parameter.Describe("path", null));
		}

		private static string Describe(DataRow r)
		{
			return r["Type"] + " " + r["Message"] + " " + r["Comment"];
		}
	}
}
