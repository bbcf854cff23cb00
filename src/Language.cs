/*
 * Keeps numbered UI strings in a DataSet loaded from an XML language file at basePath\lngxFile. As
 * a designer extender, it also flags components whose string properties are to be translated. At
 * design time, each change to the Strings collection rebuilds the file's first table from the
 * collection and keeps the other tables read from the file. At run time, Get looks an ID up in the
 * table named by CurrentLanguage and falls back to the first table. Init or Auto replace property
 * values of the form "##n" with Get(n).
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Diagnostics;
using Cylerio.Support.DB;
using Cylerio.Support.CylerioWeb;

namespace Cylerio.Support
{
	#region StringComponent

	/// <summary>
	/// The String component is used to generate or use a string database (stored in .lngx files) for
	/// programatically managing language strings in your application.
	/// </summary>
	[global::System.ComponentModel.ProvideProperty("StringDynamic", typeof(object))]
	public class Language : global::System.ComponentModel.Component, IExtenderProvider
	{
		private System.ComponentModel.Container components = null;

		private System.Data.DataSet		dataSet1;
		private System.Data.DataTable		dataTable1;
		private System.Data.DataColumn		dataColumn1;
		private System.Data.DataColumn		dataColumn2;

		/// <summary>
		/// Created in both constructors with strings_Changed attached, so any change to the
		/// collection triggers WriteLngx.
		/// </summary>
		private StringCollection strings;
			
		#region Properties

		[global::System.ComponentModel.DesignerSerializationVisibility
			(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
		public StringCollection Strings 
		{
			get 
			{
				if (strings == null) 
				{
					Trace.Strace(new StackTrace(true));
					Trace.AddError("Strings collection is null!", "In get_String()", EventPriority.Severe);
				}
				return strings;
			}
		}

		private string lngxFile = "Main.lngx";
		public string LNGXFile 
		{
			get 
			{
				return lngxFile;
			}
			set 
			{
				lngxFile = value;
			}
		}

		private string lng = "English";

		/// <summary>
		/// Defaults to the application's startup folder; the file path is built as basePath + "\\"
		/// + lngxFile.
		/// </summary>
		private	string basePath = Application.StartupPath;
		public	string BasePath 
		{
			get 
			{
				return basePath;
			}
			set 
			{
				basePath = value;
			}
		}

		[global::System.ComponentModel.BrowsableAttribute(false)]
		public DataSet LanguageData 
		{
			get 
			{
				if (dataSet1 == null) 
				{
					Trace.Strace(new StackTrace(true));
					Trace.AddError("dataSet1 is null!", "In get_LanguageData()", EventPriority.Severe);
				}
				return dataSet1;
			}
		}

		[global::System.ComponentModel.DesignerSerializationVisibility
			(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[global::System.ComponentModel.BrowsableAttribute(false)]
		public string CurrentLanguage 
		{
			get 
			{
				return lng;
			}
			set
			{
				// Assigning a language reloads the whole file from the LNGXFile and BasePath in
				// effect at that moment.
				lng = value;
				ReadLngx();
			}
		}

		#endregion Properties

		public void WriteLngx()
		{
			// Writes only in design mode, so changes made to Strings at run time never touch the
			// file.
			if (!DesignMode) return;
			if (lngxFile == null || lngxFile.Length == 0) return;
			
			// Reloading first keeps the other language tables from the file; only table 0 is then
			// rebuilt from the collection.
			ReadLngx();

			try 
			{
				dataSet1.Tables[0].Rows.Clear();
				
				foreach (StringItem item in strings) 
				{
					string text = "";
					// Lines are joined with CRLF and the trailing pair is dropped, e.g. {"Hello",
					// "World"} gives "Hello\r\nWorld"; an empty array gives "".
					string[] lines = strings.Get(item.ID).Text;
					foreach(string line in lines) 
					{
						text+=line+"\r\n";
					}
					if (text.Length > 0)
						text = text.Remove(text.Length-2, 2);
					// A duplicate ID breaks the table's unique key, so Add throws, the rest of the
					// loop is skipped, and the rows added so far are still written below.
					dataSet1.Tables[0].Rows.Add(new object[] { item.ID, text });
				}

			} 
			catch (Exception e) 
			{
				Trace.AddException(e);
			}
			try 
			{
				// WriteSchema stores the column types and key, so ReadLngx can restore them with
				// ReadSchema.
				dataSet1.WriteXml(basePath+"\\"+lngxFile, XmlWriteMode.WriteSchema);
			} 
			catch (Exception e) 
			{
				Trace.AddException(e);
			}
		}

		public void ReadLngx()
		{
			if (lngxFile == null || lngxFile.Length == 0)
			{
				return;
			}
			
			try 
			{
				// Clear empties the rows of every table but keeps the designer-built English
				// table; Merge then fills it from the file and adds any tables it lacks.
				dataSet1.Clear();
				DataSet lngx = new DataSet();
				lngx.ReadXml(basePath+"\\"+lngxFile, XmlReadMode.ReadSchema);
				dataSet1.Merge(lngx);
			} 
			catch (Exception e) 
			{
				Trace.AddException(e);
				// At run time a failed load is reported in a message box; at design time it is
				// only logged.
				if (!DesignMode) 
					MessageBox.Show("Could not open language data: " + basePath+"\\"+lngxFile, 
						Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		#region Set by designer

		public Language(System.ComponentModel.IContainer container)
		{
			try 
			{
				strings = new StringCollection();
				strings.Changed += new EventHandler(strings_Changed);

				///
				/// Required for Windows.Forms Class Composition Designer support
				///
				container.Add(this);
				InitializeComponent();
			} 
			catch (Exception e) 
			{
				Trace.AddException(e);
			}
		}

		public Language()
		{
			try 
			{
				strings = new StringCollection();
				strings.Changed += new EventHandler(strings_Changed);

				InitializeComponent();
			} 
			catch (Exception e) 
			{
				Trace.AddException(e);
			}
		}

		#endregion Set by designer

		#region Translate

		/// <summary>
		/// Maps each extended component to its StringDynamic flag.
		/// </summary>
		Hashtable hashTable = new Hashtable();

		/// <summary>
		/// IDs are compared as strings, and the current-language table is searched before table 0;
		/// null comes back when neither has the ID or a lookup throws. With CurrentLanguage
		/// "German" and no such table, the English text is returned.
		/// </summary>
		public string Get(int ID)
		{
			try 
			{
				if (dataSet1.Tables.Contains(CurrentLanguage)) 
				{
					foreach(DataRow row in dataSet1.Tables[CurrentLanguage].Rows)
					{
						if (row["ID"].ToString().Equals(ID.ToString())) 
						{
							return row["String"].ToString();
						}
					}
				}
				
				foreach(DataRow row in dataSet1.Tables[0].Rows)
				{
					if (row["ID"].ToString().Equals(ID.ToString())) 
					{
						return row["String"].ToString();
					}
				}
			}
			catch (Exception e) 
			{
				Trace.AddException(e);
			}
			return null;
		}

		#endregion Translate

		#region Dynamic init

		[global::System.ComponentModel.BrowsableAttribute(true)]
		public void SetStringDynamic(object component, bool value) 
		{
			if (!hashTable.Contains(component))
				hashTable.Add(component, value);
			else hashTable[component] = value;
		}

		[global::System.ComponentModel.BrowsableAttribute(true)]
		public bool GetStringDynamic(object component) 
		{
			// Components whose flag was never set report false.
			if (hashTable.Contains(component))
				return (bool)hashTable[component];
			else 
				return false;
		}

		/// <summary>
		/// Translates only the components whose flag is true.
		/// </summary>
		public void Init() 
		{
			foreach(object obj in hashTable.Keys) 
			{
				if (bool.Parse(hashTable[obj].ToString()))
					InitObj(obj);
			}
		}

		/// <summary>
		/// Translates any object, whether or not it is flagged.
		/// </summary>
		public void Auto(object o) 
		{
			InitObj(o);
		}

		private void InitObj(object start) 
		{
			foreach(MemberInfo m in start.GetType().GetMembers()) 
			{
				if (m.MemberType == MemberTypes.Property) 
				{
					PropertyInfo p = start.GetType().GetProperty(m.Name);
					// Only readable and writable string properties whose current value starts with
					// "##" are changed.
					if (p.CanRead && p.CanWrite && p.PropertyType.ToString().Equals("System.String") && 
						p.GetValue(start, null) != null && p.GetValue(start, null).ToString().StartsWith("##")) 
					{
						// Every "##" is removed and the rest must parse as an integer: "##12"
						// looks up ID 12, while "##abc" is left as it is. The property receives
						// Get's result, which is null for an unknown ID.
						string s = p.GetValue(start, null).ToString().Replace("##", "");
						int i;
						if (int.TryParse(s, out i))
							p.SetValue(start, Get(i), null);
					}
				}
			}
		}

		#endregion Dynamic init

		#region Code generated by designer

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds dataSet1 with a single table, English, keyed by an auto-incrementing int ID, plus
		/// a String column, under the invariant culture.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dataSet1 = new System.Data.DataSet();
			this.dataTable1 = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
			// 
			// dataSet1
			// 
			this.dataSet1.DataSetName = "Lng";
			this.dataSet1.Locale = new System.Globalization.CultureInfo("");
			this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
																		  this.dataTable1});
			// 
			// dataTable1
			// 
			this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
																			  this.dataColumn1,
																			  this.dataColumn2});
			this.dataTable1.Constraints.AddRange(new System.Data.Constraint[] {
																				  new System.Data.UniqueConstraint("Constraint1", new string[] {
																																					   "ID"}, true)});
			this.dataTable1.PrimaryKey = new System.Data.DataColumn[] {
																		  this.dataColumn1};
			this.dataTable1.TableName = "English";
			// 
			// dataColumn1
			// 
			this.dataColumn1.AllowDBNull = false;
			this.dataColumn1.AutoIncrement = true;
			this.dataColumn1.Caption = "ID";
			this.dataColumn1.ColumnName = "ID";
			this.dataColumn1.DataType = typeof(int);
			// 
			// dataColumn2
			// 
			this.dataColumn2.Caption = "String";
			this.dataColumn2.ColumnName = "String";
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();

		}

		#endregion Code generated by designer

		private void strings_Changed(object sender, EventArgs e)
		{
			WriteLngx();
		}

		public bool CanExtend(object extendee)
		{
			// StringItem and Language instances never get the extender property.
			if (extendee is StringItem || extendee is Language)
				return false;
			
			// Any read/write String property or instance String field qualifies
			foreach(MemberInfo m in extendee.GetType().GetMembers()) 
			{
				if (m.MemberType == MemberTypes.Property) 
				{
					PropertyInfo p = extendee.GetType().GetProperty(m.Name);
					if (p.CanRead && p.CanWrite && p.PropertyType.ToString().Equals("System.String")) 
					{
						return true;
					}
				}
				if (m.MemberType == MemberTypes.Field) 
				{
					FieldInfo f = extendee.GetType().GetField(m.Name);
					if (!f.IsStatic && f.FieldType.ToString().Equals("System.String")) 
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	#endregion StringComponent
}
