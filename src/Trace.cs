/*
 * Keeps a static event log in the TraceLog DataSet and mirrors it to Trace.logx in the startup
 * folder. Init or Load has to run first, because until TraceLog exists Add drops every event. Each
 * Add appends a row, then splices a matching <Event> element into the file text before
 * </TraceLog>. Init, End, AddException, AddError and Save instead rewrite the whole file from the
 * DataSet. Most helpers record as location the frame string saved by the latest Strace call.
 */
using System;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

/*
**************************************************
**************  EVENT TRACING API  ***************
**************************************************
*/
namespace Cylerio.Support
{
    public class Trace
    {
        /// <summary>
        /// List of events
        /// </summary>
        public static DataSet TraceLog;

        /// <summary>
        /// Private field for strace
        /// </summary>
        static string StackTrace;

        
        /// <summary>
        /// Initializes the trace log schema
        /// </summary>
        /// <returns>Returns the dataset with an empty table whose schema
        /// includes the mappings</returns>
        internal static DataSet GetSchema()
        {
            // Every column is a string mapped as an attribute, so each row is written as a single
            // <Event .../> element under the <TraceLog> root, which is the shape SaveAppend
            // reproduces by hand.
            DataSet ds = new DataSet("TraceLog");
            ds.Tables.Add("Event");
            DataColumn c;
            c = new DataColumn("Type", typeof(string));
            c.ColumnMapping = MappingType.Attribute;
            ds.Tables[0].Columns.Add( c );
            c = new DataColumn("Message", typeof(string));
            c.ColumnMapping = MappingType.Attribute;
            ds.Tables[0].Columns.Add( c );
            c = new DataColumn("Comment", typeof(string));
            c.ColumnMapping = MappingType.Attribute;
            ds.Tables[0].Columns.Add( c );
            c = new DataColumn("Priority", typeof(string));
            c.ColumnMapping = MappingType.Attribute;
            ds.Tables[0].Columns.Add( c );
            c = new DataColumn("Location", typeof(string));
            c.ColumnMapping = MappingType.Attribute;
            ds.Tables[0].Columns.Add( c );
            c = new DataColumn("Exception", typeof(string));
            c.ColumnMapping = MappingType.Attribute;
            ds.Tables[0].Columns.Add( c );
            c = new DataColumn("Time", typeof(string));
            c.ColumnMapping = MappingType.Attribute;
            ds.Tables[0].Columns.Add( c );
            return ds;
        }

        /// <summary>
        /// Private field for initialization flag
        /// </summary>
        static bool Inited = false;

        /// <summary>
        /// Initializes the event log
        /// </summary>
        public static void Init()
        {
            // Runs once; after that Inited stays true and later calls do nothing.
            if(!Inited)
            {
                TraceLog = GetSchema();

                Event ev;
                // Frame 0 of a stack trace taken here is Init itself, so all four start rows carry
                // this method as their location.
                string strace = new StackTrace(true).GetFrame(0).ToString();

                ev = new Event(EventType.General,
                    "Beginning Trace Log",
                    Application.ProductName,
                    EventPriority.Low,
                    strace, null, DateTime.Now);
                TraceLog.Tables[0].Rows.Add(
                    ev.GetRow()
                );

                ev = new Event(EventType.General,
                    "OS Version",
                    Environment.OSVersion.ToString(),
                    EventPriority.Low,
                    strace, null, DateTime.Now);
                TraceLog.Tables[0].Rows.Add(
                    ev.GetRow()
                );

                ev = new Event(EventType.General,
                    "Application Version",
                    Application.ProductVersion,
                    EventPriority.Low,
                    strace, null, DateTime.Now);
                TraceLog.Tables[0].Rows.Add(
                    ev.GetRow()
                );

                ev = new Event(EventType.General,
                    "Application Path",
                    Application.StartupPath,
                    EventPriority.Low,
                    strace, null, DateTime.Now);
                TraceLog.Tables[0].Rows.Add(
                    ev.GetRow()
                );

                // Writes the complete file, which SaveAppend later searches for </TraceLog>.
                Save();

                Inited = true;
            }
        }

        /// <summary>
        /// Needs TraceLog to exist; it adds the closing row and rewrites the whole file.
        /// </summary>
        public static void End()
        {
            Event ev;
            string strace = new StackTrace(true).GetFrame(0).ToString();

            ev = new Event(EventType.General,
                "End of Log",
                "End",
                EventPriority.Low,
                strace, null, DateTime.Now);
            TraceLog.Tables[0].Rows.Add(
                ev.GetRow()
            );

            Save();
        }

        public static void Add(string strace, EventType type, string msg, string comment, EventPriority priority , Exception ex)
        {
            // Events added before Init or Load are dropped.
            if(TraceLog == null) return;
            DataRow r;
            Event ev = new Event(type, msg, comment, priority, strace, ex, DateTime.Now);
            r = TraceLog.Tables[0].Rows.Add(
                ev.GetRow()
            );
            // The row is already in memory; SaveAppend only updates the file.
            SaveAppend(r);
        }

        public static void Strace(System.Diagnostics.StackTrace st)
        {
            // Frame 0 is the method in which the caller built the StackTrace; it is stored and
            // reused as the location by the other helpers until the next Strace.
            StackTrace = st.GetFrame(0).ToString();
            Add(StackTrace, EventType.General, "Trace Event", "", EventPriority.Low, null);
        }

        public static void AddGeneral(string message, string comment)
        {
            Add(StackTrace, EventType.General, message, comment, EventPriority.Low, null);
        }

        public static void AddUserAction(string action, string parameters)
        {
            Add(StackTrace, EventType.UserAction, action, parameters, EventPriority.Low, null);
        }

        public static void AddException(Exception ex)
        {
            // Uses the exception's own stack trace as location and its Source as comment, always
            // at Fatal priority, then rewrites the whole file; ex must not be null.
            Add(ex.StackTrace, EventType.Exception, ex.Message, ex.Source, EventPriority.Fatal, ex);
            Save();
        }

        public static void AddAssign(string variable, object value)
        {
            Add(StackTrace, EventType.Assign, variable, Convert.ToString(value), EventPriority.Low, null);
        }

        public static void AddLoop(string condition)
        {
            Add(StackTrace, EventType.Condition, "Loop", condition, EventPriority.Low, null);
        }

        public static void AddCall(string function, params string[] parameters)
        {
            // E.g. AddCall("Open", "a", "b") records "a,b", and a call without parameters records
            // an empty string.
            string par="";
            if(parameters != null) {
                foreach(string s in parameters)
                    par += s + ",";
            }
            if(par.Length>0)
                par = par.Remove(par.Length-1, 1);
            Add(StackTrace, EventType.Call, function, par, EventPriority.Low, null);
        }

        public static void AddError(string message, string comment, EventPriority priority)
        {
            Add(StackTrace, EventType.Error, message, comment, priority, null);
            Save();
        }

        public static void AddCondition(string condition, bool result)
        {
            Add(StackTrace, EventType.Condition, condition, result.ToString(), EventPriority.Low, null);
        }

        public static void Clear()
        {
            // Empties only the rows in memory; the file keeps its events until the next full Save.
            TraceLog.Clear();
        }

        public static void Save()
        {
            try
            {
                // WriteSchema puts the schema inline, so Load can read it back with ReadSchema.
                TraceLog.WriteXml(Application.StartupPath + "\\Trace.logx", XmlWriteMode.WriteSchema);
            }
            catch(Exception)
            {
                MessageBox.Show("Error writing trace log!");
            }
        }

        public static void SaveAppend(DataRow r)
        {
            try
            {
                // Rebuilds the file: it reads all of the text, inserts the new element and writes
                // the text back; any failure, such as a missing file, is silently ignored.
                string fname = Application.StartupPath + "\\Trace.logx";
                StreamReader sr = new StreamReader(fname);
                string s = sr.ReadToEnd();
                sr.Close();
                // IndexOf finds the first </TraceLog>; when it is absent the result is -1, Insert
                // throws, and the event does not reach the file.
                int i = s.IndexOf("</TraceLog>");
                // Opening this writer empties the file; it is used only for its NewLine and is
                // closed before the text is written again.
                StreamWriter sw = new StreamWriter(fname);
                // The Exception attribute is written only for rows with exception text. & is
                // replaced before <, > and quotes, so a "b" <c> becomes a &quot;b&quot; &lt;c&gt;.
                // Time, stored via DateTime.ToString, is parsed back and written as
                // yyyy-MM-ddTHH:mm:ss.
                if(r["Exception"].ToString().Length>0)
                    s = s.Insert(i, 
                        "  <Event Type=\"" +
                        r["Type"].ToString().Replace("<","&lt;").Replace(">", "&gt;") +
                        "\" Message=\"" +
                        r["Message"].ToString().Replace("&","&amp;").Replace("<","&lt;").Replace(">", "&gt;").Replace("\"","&quot;") +
                        "\" Comment=\"" +
                        r["Comment"].ToString().Replace("&","&amp;").Replace("<","&lt;").Replace(">", "&gt;").Replace("\"","&quot;") +
                        "\" Priority=\"" + 
                        r["Priority"].ToString().Replace("<","&lt;").Replace(">", "&gt;") + 
                        "\" Location=\"" +
                        r["Location"].ToString().Replace("&","&amp;").Replace("<","&lt;").Replace(">", "&gt;").Replace("\"","&quot;") +
                        "\" Time=\"" + 
                        DateTime.Parse(r["Time"].ToString()).ToString("s") + 
                        "\" Exception=\"" +
                        r["Exception"].ToString().Replace("&","&amp;").Replace("<","&lt;").Replace(">", "&gt;").Replace("\"","&quot;") +
                        "\" />" + 
                        sw.NewLine);
                else
                    s = s.Insert(i, 
                        "  <Event Type=\"" +
                        r["Type"].ToString().Replace("<","&lt;").Replace(">", "&gt;") +
                        "\" Message=\"" +
                        r["Message"].ToString().Replace("&","&amp;").Replace("<","&lt;").Replace(">", "&gt;").Replace("\"","&quot;") +
                        "\" Comment=\"" +
                        r["Comment"].ToString().Replace("&","&amp;").Replace("<","&lt;").Replace(">", "&gt;").Replace("\"","&quot;") +
                        "\" Priority=\"" + 
                        r["Priority"].ToString().Replace("<","&lt;").Replace(">", "&gt;") + 
                        "\" Location=\"" +
                        r["Location"].ToString().Replace("&","&amp;").Replace("<","&lt;").Replace(">", "&gt;").Replace("\"","&quot;") +
                        "\" Time=\"" + 
                        DateTime.Parse(r["Time"].ToString()).ToString("s") + 
                        "\" />" + 
                        sw.NewLine);

                sw.Close();

                // The text is encoded as UTF-8 and written over the file through FileMode.Create.
                byte[] Buffer = System.Text.Encoding.UTF8.GetBytes(s);

                FileStream oStream = new FileStream(fname, FileMode.Create,FileAccess.Write,
                    FileShare.Write, 4096);

                oStream.Write(Buffer, 0, Buffer.Length); // write out.

                oStream.Close();
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Loads the log and returns true when Trace.logx exists; otherwise it starts a fresh log
        /// through Init and returns false, as it also does on any read error.
        /// </summary>
        public static bool Load()
        {
            try
            {
                if(TraceLog == null)
                    TraceLog = new DataSet();
                if(File.Exists(
                    Application.StartupPath + "\\Trace.logx"))
                {
                    // Reset drops all tables and schema, so ReadSchema can rebuild them from the
                    // file.
                    TraceLog.Reset();
                    TraceLog.ReadXml(
                        Application.StartupPath + "\\Trace.logx",
                        XmlReadMode.ReadSchema);
                    return true;
                }
                else
                {
                    Init();
                }
            }
            catch(Exception)
            {
            }
            return false;
        }
    }
}
