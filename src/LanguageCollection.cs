/*
 * StringItem holds the numeric ID and the text lines of one string, and raises Changed when its
 * text is replaced. StringCollection stores these items, gives each item whose ID is -1 the next
 * free ID, and raises its own Changed on insert, set, remove and clear. It also raises Changed on
 * text changes of items added through Add. Language handles this event by rewriting its language
 * file.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Cylerio.Support
{
	#region StringItem
	[global::System.ComponentModel.ToolboxItem(false)]
	[global::System.ComponentModel.DesignTimeVisible(false)]
	[global::System.Serializable]
	public class StringItem: System.ComponentModel.Component
	{
		#region  Event handling

		public event System.EventHandler Changed;

		private void RaiseChanged() 
		{
			if(Changed != null)
				Changed(this, EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// -1 marks an ID not yet assigned; the collection replaces it on insertion.
		/// </summary>
		private	int				id = -1;
		private	string[]		text;

		public StringItem() {}

		public string[]	Text
		{
			get 
			{
				return text;
			}
			set 
			{
				text = value;
				// Only setting Text raises Changed; changing ID does not.
				this.RaiseChanged();
			}
		}

		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public override string ToString()
		{
			// E.g. ID 3 with {"Hello", "World"} gives "3: Hello World"; a null text gives "3: ".
			return id.ToString() + ": " + (text == null ? "" : String.Join(" ", text));
		}
		
	}
	#endregion

	#region StringCollection

	public class StringCollection: CollectionBase
	{
		#region Event handling

		public event System.EventHandler Changed;

		#endregion

		/// <summary>
		/// The next ID to hand out; it only grows and is not reset by Clear.
		/// </summary>
		private int lastID;
		
		public StringCollection()
		{
			lastID      = 0;
		}

		protected override void OnClearComplete() 
		{
			base.OnClearComplete();
			RaiseChanged();
		}

		protected override void OnInsertComplete(int index, object value) 
		{
			base.OnInsertComplete(index, value);
			RaiseChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);
			RaiseChanged();
		}
		
		protected override void OnSetComplete(int index, object oldValue, object newValue) 
		{
			base.OnSetComplete(index, oldValue, newValue);
			RaiseChanged();
		}

		/// <summary>
		/// Also runs for inserts made through IList and applies the same ID rule; for an item that
		/// Add has already numbered, it only raises lastID when needed.
		/// </summary>
		protected override void OnInsert(int index, object value) 
		{
			try 
			{
				StringItem item = (StringItem)value;
				if (item.ID == -1) 
				{
					item.ID = lastID;
					lastID++;
				} 
				else 
				{
					lastID = Math.Max(lastID, item.ID + 1);
				}
				base.OnInsert(index, item);
			} 
			catch (Exception ex) 
			{
				Trace.AddException(ex);
			}
		}

		public int Add(StringItem item)
		{
			int i = -1;
			try 
			{
				// Adding items with IDs -1, -1, 7, -1 in that order numbers them 0, 1, 7, 8.
				if (item.ID == -1) 
				{
					item.ID = lastID;
					lastID++;
				} 
				else 
				{
					lastID = Math.Max(lastID, item.ID + 1);
				}
				item.Changed += new EventHandler(item_Changed);
				i = base.List.Add(item);
				RaiseChanged();
			} 
			catch (Exception ex) 
			{
				Trace.AddException(ex);
			}
			return i;
		}

		/// <summary>
		/// Linear search that returns the first item with the ID, or null if none has it.
		/// </summary>
		public StringItem Get (int ID) 
		{
			try 
			{
				foreach(StringItem item in base.List) 
				{
					if (item.ID == ID) 
					{
						return item;
					}
				}
				return null;
			} 
			catch (Exception ex) 
			{
				Trace.AddException(ex);
			}
			return null;
		}

		public StringItem this[int index] 
		{
			get
			{
				return (StringItem)base.List[index];
			}
			set
			{
				base.List[index] = value;
				RaiseChanged();
			}
		}

		private void RaiseChanged() 
		{
			if(Changed != null)
				Changed(this, EventArgs.Empty);
		}

		private void item_Changed(object sender, EventArgs e)
		{
			RaiseChanged();
		}
	}

	#endregion
}
