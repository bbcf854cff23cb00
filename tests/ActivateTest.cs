/*
 * Drives the Activate dialog through its modal loop: Forms.Later queues an action before
 * ShowDialog, the action types a serial, reads whether the accept button is enabled, and then
 * clicks or closes, so ShowDialog's DialogResult shows which happened.
 */
using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace Cylerio.Support.Tests
{
	/// <summary>
	/// The Activate dialog: OK is enabled only for a well-formed serial, OK and Cancel give the DialogResult.
	/// </summary>
	[TestFixture]
	public class ActivateTest
	{
		[Test]
		public void WellFormedSerialEnablesOK()
		{
			Activate dialog = new Activate();
			Button ok = (Button)dialog.AcceptButton;
			Forms.Later(delegate
			{
				dialog.CtlSerial.Text = "CM89DQ-J2KXD6-7YR298-2RVKDT-JYB4JC-6Q6WCG";
				// If OK stays disabled, Close ends the modal loop with Cancel, so the assertion
				// fails instead of the dialog waiting.
				if (ok.Enabled)
					ok.PerformClick();
				else
					dialog.Close();
			});
			Assert.AreEqual(DialogResult.OK, dialog.ShowDialog());
			Assert.IsTrue(dialog.CtlOnline.Checked);
		}

		[Test]
		public void MalformedSerialLeavesOKDisabled()
		{
			Activate dialog = new Activate();
			Button ok = (Button)dialog.AcceptButton;
			// Both start true, so the asserts fail if the action never ran.
			bool shortEnabled = true, foreignEnabled = true;
			Forms.Later(delegate
			{
				// This serial lacks the last character of the well-formed one, and the next one
				// differs in its first character.
				dialog.CtlSerial.Text = "CM89DQ-J2KXD6-7YR298-2RVKDT-JYB4JC-6Q6WC";
				shortEnabled = ok.Enabled;
				dialog.CtlSerial.Text = "AM89DQ-J2KXD6-7YR298-2RVKDT-JYB4JC-6Q6WCG";
				foreignEnabled = ok.Enabled;
				((Button)dialog.CancelButton).PerformClick();
			});
			Assert.AreEqual(DialogResult.Cancel, dialog.ShowDialog());
			Assert.IsFalse(shortEnabled);
			Assert.IsFalse(foreignEnabled);
		}
	}
}
