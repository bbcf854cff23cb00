using System;
using System.Collections;
using System.Reflection;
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

		/// <summary>
		/// Runs the call and gives each message box that it shows the answer.
		/// </summary>
		/// <returns>The texts of the message boxes</returns>
		public static ArrayList Answer(DialogResult answer, MethodInvoker call)
		{
			ArrayList texts = new ArrayList(), answered = new ArrayList();
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in new ArrayList(Application.OpenForms))
				{
					if (form.GetType().Name == "MessageBoxForm" && !answered.Contains(form))
					{
						answered.Add(form);
						texts.Add(form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
						form.DialogResult = answer;
					}
				}
			};
			timer.Start();
			try 
			{
				call();
			} 
			finally 
			{
				timer.Stop();
			}
			return texts;
		}
	}
}
