using System;
using System.Windows.Forms;

namespace Cylerio.Support.Tests
{
	/// <summary>
	/// Acts on the forms that a call shows, from a timer started before the call.
	/// </summary>
	public class Forms
	{
		/// <summary>
		/// Runs the action once, as soon as the message loop of a form shown next runs.
		/// </summary>
		public static void Later(MethodInvoker action)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				timer.Stop();
				action();
			};
			timer.Start();
		}
	}
}
