/*
 * Round-trips Language strings through a .lngx file in a fresh temp folder. A Language sited in
 * design mode writes its strings as they are added or changed, and the test adds a German table to
 * that file. A second, run-time Language then reads it, falls back to the written text where
 * German has none, and applies strings to controls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace Cylerio.Support.Tests
{
	/// <summary>
	/// The language strings: written at design time to the .lngx, read and used at run time.
	/// </summary>
	[TestFixture]
	public class LanguageTest
	{
		#region Design time site

		/// <summary>
		/// A site as the Windows Forms designer gives a component.
		/// </summary>
		private class DesignSite : ISite
		{
			private IComponent component;

			public DesignSite(IComponent component)
			{
				this.component = component;
			}

			public IComponent Component { get { return component; } }
			public IContainer Container { get { return null; } }
			/// <summary>
			/// DesignMode true makes the Language act as in the designer, which is what writes the
			/// .lngx file here.
			/// </summary>
			public bool DesignMode { get { return true; } }
			public string Name { get { return "language1"; } set {} }
			public object GetService(Type service) { return null; }
		}

		#endregion Design time site

		private string basePath;

		[SetUp]
		public void SetUp()
		{
			Trace.Init();
			// A GUID keeps each test's folder apart, and TearDown deletes it together with the
			// files written into it.
			basePath = Path.Combine(Path.GetTempPath(), "lngx" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(basePath);
		}

		[TearDown]
		public void TearDown()
		{
			Directory.Delete(basePath, true);
		}

		private static StringItem Item(int id, params string[] text)
		{
			StringItem item = new StringItem();
			item.ID = id;
			// Each argument is one line of the text: Get returns the lines joined by CRLF, as
			// "Save\r\nall" shows, and no arguments give "".
			item.Text = text;
			return item;
		}

		[Test]
		public void StringsWrittenAtDesignTimeAreReadAtRunTime()
		{
			Language design = new Language();
			design.BasePath = basePath;
			design.LNGXFile = "Test.lngx";
			design.Site = new DesignSite(design);
			design.Strings.Add(Item(-1, "Opn"));
			design.Strings.Add(Item(-1, "Save", "all"));
			design.Strings.Add(Item(-1));
			design.Strings.Add(Item(-1, "Close"));
			// The text is changed after Add, yet the file holds "Open", as the French lookup below
			// shows.
			design.Strings[0].Text = new string[] {"Open"};

			// a translator adds a German table with one of the strings
			string file = Path.Combine(basePath, "Test.lngx");
			DataSet ds = new DataSet();
			ds.ReadXml(file, XmlReadMode.ReadSchema);
			DataTable german = ds.Tables[0].Clone();
			german.TableName = "German";
			// The clone keeps the written table's columns, so the row is ID 0 and its text.
			german.Rows.Add(new object[] {0, "Offnen"});
			ds.Tables.Add(german);
			ds.WriteXml(file, XmlWriteMode.WriteSchema);

			Language language = new Language();
			language.BasePath = basePath;
			language.LNGXFile = "Test.lngx";
			language.CurrentLanguage = "German";
			Assert.AreEqual("Offnen", language.Get(0));
			Assert.AreEqual("Save\r\nall", language.Get(1));
			Assert.AreEqual("", language.Get(2));
			Assert.AreEqual("Close", language.Get(3));
			Assert.IsNull(language.Get(4));
			// There is no French table, so lookups fall back to the design-time text.
			language.CurrentLanguage = "French";
			Assert.AreEqual("Open", language.Get(0));

			Label label = new Label(), dynamic = new Label(), fixedText = new Label();
			label.Text = dynamic.Text = fixedText.Text = "##1";
			language.Auto(label);
			Assert.AreEqual("Save\r\nall", label.Text);
			language.SetStringDynamic(dynamic, true);
			language.SetStringDynamic(fixedText, false);
			language.Init();
			Assert.AreEqual("Save\r\nall", dynamic.Text);
			// Init applies only controls marked dynamic, so fixedText keeps its "##1".
			Assert.AreEqual("##1", fixedText.Text);
		}

		[Test]
		public void MissingFileIsReported()
		{
			Language language = new Language();
			language.BasePath = basePath;
			language.LNGXFile = "Missing.lngx";
			ArrayList texts = Forms.Answer(DialogResult.OK, delegate { language.CurrentLanguage = "English"; });
			// The message joins folder and file with a backslash even on this platform, and
			// Forms.Answer clicks OK on it.
			Assert.AreEqual(new string[] {"Could not open language data: " + basePath + "\\Missing.lngx"}, texts.ToArray());
			Assert.IsNull(language.Get(0));
		}

		[Test]
		public void ItemsWithoutAnIDAreNumberedAfterTheLastID()
		{
			StringCollection strings = new StringCollection();
			StringItem first = Item(-1, "a");
			StringItem given = Item(7, "b");
			StringItem next = Item(-1, "c");
			strings.Add(first);
			strings.Add(given);
			strings.Add(next);
			// The first item gets 0 with no ID before it, 7 is kept, and the last gets 7 + 1.
			Assert.AreEqual(new int[] {0, 7, 8}, new int[] {first.ID, given.ID, next.ID});
			Assert.AreSame(given, strings.Get(7));
		}
	}
}
