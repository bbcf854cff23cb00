/*
 * Looks up update records for one product and offers the user the oldest newer non-beta version.
 * Check starts an asynchronous select and keeps a progress window responsive while it polls. It
 * gathers the result through CheckCallback into the shared static dsUpdates, then compares each
 * row's version with the running one. It returns true only when the user accepts a download.
 */
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;

namespace Cylerio.Support
{
	/// <summary>
	/// Updates checks for product updates
	/// </summary>
	public class Updates
	{
		/// <summary>
		/// Shared by Check and CheckCallback, and reset to null at the start of each check, so null
		/// afterwards means the query never finished.
		/// </summary>
		private static DataSet dsUpdates;

		private Updates()
		{
		}

		/// <summary>
		/// Finishes the select using the DBAccess passed as the async state object; Check calls it
		/// only once IsCompleted is true.
		/// </summary>
		private static void CheckCallback(System.IAsyncResult ar)
		{
			Cylerio.Support.DB.DBAccess dba = (Cylerio.Support.DB.DBAccess)ar.AsyncState;
			dsUpdates = dba.EndSelect(ar);
		}

		/// <summary>
		/// Check product with id for updates
		/// </summary>
		/// <param name="productID">Product id</param>
		/// <param name="productVersion">Product version</param>
		/// <returns>True if program should quit to allow an update</returns>
		public static bool Check(int productID, string productVersion)
		{
			Cylerio.Support.DB.DBAccess dba = new Cylerio.Support.DB.DBAccess();
			Cylerio.Support.Web.Authorize(dba);
			System.IAsyncResult ar;
			dsUpdates = null;
			ar = dba.BeginSelect("SELECT * FROM [UPDATE] WHERE ProductID = " + productID.ToString()
				+ " ORDER BY Version ASC",
				null, dba);

			Progress p = new Progress();
			p.Text = "Look for Updates";
			p.Status.Text = "Checking for product updates. Please wait...";
			p.Show();

			// Polls about every 10 ms and pumps messages so the window repaints, stopping on
			// completion or when elapsed ticks reach dba.Timeout; e.g. 1500 elapsed with Timeout
			// 3000 gives 1500 / 30 = 50 percent.
			for(int startTime = System.Environment.TickCount, endTime = System.Environment.TickCount;!ar.IsCompleted && 
				(endTime - startTime) < dba.Timeout;
				p.ProgressBar.Value = ((endTime - startTime) % dba.Timeout) / (dba.Timeout / 100),
				p.Refresh(),
				Application.DoEvents(),
				System.Threading.Thread.Sleep(10))
				endTime = System.Environment.TickCount;

			p.Close();
			if(ar.IsCompleted)
				CheckCallback(ar);

			dba.Dispose();
			if(dsUpdates != null)
				if(dsUpdates.Tables[0].Rows.Count > 0)
				{
					bool shown = false;
					System.Version dbVersion, curVersion;
					// Rows come in ascending version order, so the first qualifying row is the
					// smallest newer release.
					foreach(DataRow r in dsUpdates.Tables[0].Rows)
					{
						dbVersion = new System.Version(r["Version"].ToString());
						curVersion = new System.Version(productVersion);
						if(dbVersion <= curVersion)
							continue;
						if(r["Type"].ToString().Equals("Beta"))
							continue;
						shown = true;
						string msg;
						msg = "A newer version was found: " + r["Version"].ToString() + ".";
						msg += System.Environment.NewLine;
						// Example: 2.3 to 2.4 or 3.0 is not free, while 2.3.1 to 2.3.5 is free.
						if(dbVersion.Major > curVersion.Major)
							msg += "The new version is not a free upgrade.";
						else if(dbVersion.Minor > curVersion.Minor)
							msg += "The new version is not a free upgrade.";
						else
							msg += "The new version is a free update.";
						msg += System.Environment.NewLine;
						msg += "The program will close while installing the update.";
						msg += System.Environment.NewLine;
						msg += System.Environment.NewLine;
						msg += "Would you like to download and install this update?";
						if(MessageBox.Show(msg, "Updates", MessageBoxButtons.YesNo,
							MessageBoxIcon.Question) == DialogResult.Yes)
						{
							Web.Open(r["URL"].ToString());
							return true;
						}
						// A declined offer ends the loop, so later versions are not offered.
						break;
					}
					if(!shown)
						MessageBox.Show("No updates were found.", "Updates",
							MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
					MessageBox.Show("No updates were found.", "Updates",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageBox.Show("Could not check for updates.", "Updates",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			// Reached on decline, no updates found, or a failed query.
			return false;
		}
	}
}
