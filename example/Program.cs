/*
 * Calls Trace.Init first and Trace.End last; between them, it activates the typed serial only when
 * the dialog closes with OK and online activation is checked, then checks for updates.
 */
using System;
using System.Windows.Forms;
using Cylerio.Support;

namespace Cylerio.Support.Example
{
	/// <summary>
	/// What a Cylerio product does with the support library at its start.
	/// </summary>
	public class Program
	{
		private const int ProductID = 1;
		private const string Version = "1.0.0";

		[STAThread]
		public static void Main()
		{
			Trace.Init();

			Activate activate = new Activate();
			if (activate.ShowDialog() == DialogResult.OK && activate.CtlOnline.Checked)
			{
				try 
				{
					Activation.Activate(activate.CtlSerial.Text, ProductID, Version);
				} 
				catch (ApplicationException e) 
				{
					// An ApplicationException from activation only shows a message box, so the
					// update check still runs.
					MessageBox.Show(e.Message, "Activation", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			Updates.Check(ProductID, Version);

			Trace.End();
		}
	}
}
