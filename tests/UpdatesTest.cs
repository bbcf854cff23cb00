/*
 * Checks Updates.Check against rows put into the stub server's [UPDATE] table. Forms.Answer
 * answers the message box the check shows and collects its text, and the check's return value
 * comes back as quit. Each test uses its own product ID because the stub's database keeps rows
 * from earlier tests.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Cylerio.Support.DB;
using NUnit.Framework;

namespace Cylerio.Support.Tests
{
	/// <summary>
	/// The update check against the web server's stand-in: it offers the first newer release that is not a Beta.
	/// </summary>
	[TestFixture]
	public class UpdatesTest
	{
		private static void Release(int productID, string version, string type)
		{
			// The brackets quote the table name, since UPDATE is an SQL keyword.
			new DBAccess().InsertEx("[UPDATE]", new string[] {"ProductID", "Version", "Type", "URL"},
				new string[] {productID.ToString(), version, type, "http://www.cylerio.example/download/" + productID + "/" + version});
		}

		private static ArrayList Check(int productID, string version, DialogResult answer, out bool quit)
		{
			bool result = false;
			ArrayList texts = Forms.Answer(answer, delegate { result = Updates.Check(productID, version); });
			quit = result;
			return texts;
		}

		[Test]
		public void NoReleasesMeansNoUpdates()
		{
			bool quit;
			Assert.AreEqual(new string[] {"No updates were found."}, Check(100, "1.0.0", DialogResult.OK, out quit).ToArray());
			Assert.IsFalse(quit);
		}

		[Test]
		public void OlderReleasesAndBetasAreSkipped()
		{
			Release(101, "1.1.0", "Release");
			Release(101, "1.2.5", "Beta");
			bool quit;
			// 1.1.0 is older than 1.2.0 and 1.2.5 is a Beta, so nothing is offered.
			Assert.AreEqual(new string[] {"No updates were found."}, Check(101, "1.2.0", DialogResult.OK, out quit).ToArray());
			Release(101, "1.2.6", "Release");
			Release(101, "1.2.7", "Release");
			ArrayList texts = Check(101, "1.2.0", DialogResult.No, out quit);
			Assert.AreEqual(1, texts.Count);
			// Of 1.2.6 and 1.2.7, the first newer release is offered, and sharing 1.2 with the
			// installed version makes it free.
			StringAssert.StartsWith("A newer version was found: 1.2.6." + Environment.NewLine + "The new version is a free update.", (string)texts[0]);
			Assert.IsFalse(quit);
		}

		[Test]
		public void NewerMinorOrMajorVersionIsNotFree()
		{
			Release(102, "1.3.0", "Release");
			Release(103, "2.0.0", "Release");
			bool quit;
			StringAssert.Contains("The new version is not a free upgrade.", (string)Check(102, "1.2.0", DialogResult.No, out quit)[0]);
			StringAssert.Contains("The new version is not a free upgrade.", (string)Check(103, "1.2.0", DialogResult.No, out quit)[0]);
		}

		[Test]
		public void YesOpensTheDownloadAndQuits()
		{
			Release(104, "1.0.1", "Release");
			// xdg-open hands the url to $BROWSER, which makes it a folder here
			string opened = Path.Combine(Path.GetTempPath(), "opened" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("BROWSER", "mkdir -p " + opened + "/%s");
			bool quit;
			Check(104, "1.0.0", DialogResult.Yes, out quit);
			Assert.IsTrue(quit);
			// mkdir -p collapses the double slash after "http:", so the folder path has "http:/".
			string url = Path.Combine(opened, "http:/www.cylerio.example/download/104/1.0.1");
			// Opening runs in another process, so the folder is polled for up to 100 × 100 ms, 10
			// seconds.
			for (int i = 0; i < 100 && !Directory.Exists(url); i++)
				Thread.Sleep(100);
			Assert.IsTrue(Directory.Exists(url));
			Directory.Delete(opened, true);
		}
	}
}
