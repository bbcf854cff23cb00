using System;
using System.Diagnostics;

namespace Cylerio.Support 
{
	#region Event type and priority

	/// <summary>
	/// The kind of an event in the trace log.
	/// </summary>
	public enum EventType 
	{
		General,
		UserAction,
		Exception,
		Assign,
		Condition,
		Call,
		Error
	}

	/// <summary>
	/// The priority of an event in the trace log.
	/// </summary>
	public enum EventPriority 
	{
		Low,
		Severe,
		Fatal
	}

	#endregion Event type and priority

	#region Event

	/// <summary>
	/// An event object. To retain consistency you don't create this object to add messages to the event storage,
	/// instead call Trace.AddError|Message|Warning(msgObj).
	/// </summary>
	/// <seealso cref="Trace.AddError"/>
	/// <seealso cref="Trace.AddMessage"/>
	/// <seealso cref="Trace.AddWarning"/>
	[Serializable]
	public class Event 
	{
		private	EventType					type;
		private	string						message;
		private	string						comment;
		private	EventPriority				priority;
		private	string						location;
		private	Exception					exception;
		private	DateTime					time;

		public Event()
		{
		}

		/// <summary>
		/// Creates an event with all of its details.
		/// </summary>
		/// <param name="type">Type of message.</param>
		/// <param name="msg">Message itself.</param>
		/// <param name="comment">A comment to this message.</param>
		/// <param name="priority">The priority of this message/error.</param>
		/// <param name="location">The relevant method this is thrown from.</param>
		/// <param name="ex">The exception belonging to this message, if any.</param>
		/// <param name="time">The time this message was recorded.</param>
		public Event(EventType type, string msg, string comment, EventPriority priority, string location, Exception ex, DateTime time)
		{
			this.type		= type;
			this.message	= msg;
			this.comment	= comment;
			this.priority	= priority;
			this.location	= location;
			this.exception	= ex;
			this.time		= time;
		}

		#region Properties
		public EventType Type 
		{
			get 
			{
				return type;
			}
			set 
			{
				type = value;
			}
		}
 
		public string Message 
		{
			get 
			{
				return message;
			}
			set 
			{
				message = value;
			}
		}
 
		public string Comment 
		{
			get 
			{
				return comment;
			}
			set 
			{
				comment = value;
			}
		}

		public EventPriority Priority 
		{
			get 
			{
				return priority;
			}
			set 
			{
				priority = value;
			}
		}
 
		public string Location 
		{
			get 
			{
				return location;
			}
			set 
			{
				location = value;
			}
		}
 
		public Exception Exception 
		{
			get 
			{
				return exception;
			}
			set 
			{
				exception = value;
			}
		}

		public DateTime Time 
		{
			get 
			{
				return time;
			}
			set 
			{
				time = value;
			}
		}
		#endregion Properties

		internal object[] GetRow() 
		{
			return new object[]{type.ToString(), message, comment, priority.ToString(), 
									location, (exception == null) ? "" : exception.ToString(), time.ToString()};
		}
	}

	#endregion Event

	#region Parameter description

	public class Parameter 
	{
		public static string Describe(string paramname, object paramvalue) 
		{
			return paramname + "=" + Convert.ToString(paramvalue);
		}
	}

	#endregion Parameter description
}
