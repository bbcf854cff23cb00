// A stand-in for the Cylerio web server (www.cylerio.example), which can't be had here. It answers the SOAP calls
// of the library's two proxies (src/DB/Support.cs): the DB access service /dbaccess/basic.asmx on an SQLite
// database made from schema.sql, and the licence service /activation/activate.asmx, which always refuses.
// The library reaches it as its web proxy: http_proxy=http://127.0.0.1:PORT, with PORT the first argument.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Mono.Data.Sqlite;

namespace Cylerio.Support.Stubs
{
	/// <summary>
	/// The web server's stand-in.
	/// </summary>
	public class WebServer
	{
		private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

		private static SqliteConnection db;

		public static void Main(string[] args)
		{
			db = new SqliteConnection("Data Source=:memory:");
			db.Open();
			Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")), null);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + args[0] + "/");
			listener.Start();
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try 
				{
					Answer(context);
				} 
				catch (Exception e) 
				{
					Console.Error.WriteLine(e);
				}
				context.Response.Close();
			}
		}

		#region Requests

		/// <summary>
		/// Answers one SOAP request: the SOAPAction header names the method, the body's element holds the parameters.
		/// </summary>
		private static void Answer(HttpListenerContext context)
		{
			XmlDocument request = new XmlDocument();
			request.Load(context.Request.InputStream);
			XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
			ns.AddNamespace("soap", SoapNamespace);
			XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
			string action = context.Request.Headers["SOAPAction"].Trim('"');
			string method = action.Substring(action.LastIndexOf('/') + 1);

			StringBuilder reply = new StringBuilder();
			XmlWriter writer = XmlWriter.Create(reply);
			writer.WriteStartElement("soap", "Envelope", SoapNamespace);
			writer.WriteStartElement("soap", "Body", SoapNamespace);
			try 
			{
				object result = Call(method, call);
				writer.WriteStartElement(method + "Response", call.NamespaceURI);
				writer.WriteStartElement(method + "Result", call.NamespaceURI);
				if (result is DataSet)
					((IXmlSerializable)result).WriteXml(writer);
				else
					writer.WriteString(result.ToString());
			} 
			catch (Exception e) 
			{
				writer.WriteStartElement("soap", "Fault", SoapNamespace);
				writer.WriteElementString("faultcode", "soap:Server");
				writer.WriteElementString("faultstring", e.Message);
				writer.WriteElementString("detail", "");
				context.Response.StatusCode = 500;
			}
			writer.Close();

			byte[] body = Encoding.UTF8.GetBytes(reply.ToString());
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		/// <summary>
		/// Runs the method with the parameters of the call and returns its result: a DataSet, or what is written as text.
		/// </summary>
		private static object Call(string method, XmlElement call)
		{
			string table = Text(call, "table");
			string[] cols = Texts(call, "cols");
			switch (method)
			{
				case "Select":
					DataSet ds = new DataSet();
					new SqliteDataAdapter(Command(Text(call, "query"), null)).Fill(ds);
					return ds;
				case "Update":
					return Execute(Text(call, "query"), null);
				case "InsertEx":
					return Execute("INSERT INTO " + table + " (" + String.Join(",", cols) + ") VALUES (" +
						Parameters(cols, "{1}") + ")", Texts(call, "values"));
				case "UpdateEx":
					return Execute("UPDATE " + table + " SET " + Parameters(cols, "{0}={1}") + " WHERE " +
						Text(call, "filter"), Texts(call, "values"));
				case "DeleteEx":
					return Execute("DELETE FROM " + table + " WHERE " + Text(call, "filter"), null);
				case "Activate":
				case "Activate2":
					// the licence service accepts no serial
					return "SerialNotFound";
				case "IsValidLicense":
				case "IsValidLicense2":
					return "false";
			}
			throw new ApplicationException("Unknown method " + method);
		}

		private static string Text(XmlElement call, string name)
		{
			XmlElement e = call[name, call.NamespaceURI];
			return (e == null) ? null : e.InnerText;
		}

		private static string[] Texts(XmlElement call, string name)
		{
			XmlElement e = call[name, call.NamespaceURI];
			if (e == null)
				return new string[0];
			string[] texts = new string[e.ChildNodes.Count];
			for (int i = 0; i < texts.Length; i++)
				texts[i] = e.ChildNodes[i].InnerText;
			return texts;
		}

		#endregion Requests

		#region Database

		/// <summary>
		/// Joins a placeholder of each column with a comma: format {0} is the column, {1} its parameter.
		/// </summary>
		private static string Parameters(string[] cols, string format)
		{
			string[] parts = new string[cols.Length];
			for (int i = 0; i < cols.Length; i++)
				parts[i] = String.Format(format, cols[i], "@p" + i);
			return String.Join(",", parts);
		}

		private static SqliteCommand Command(string sql, string[] values)
		{
			SqliteCommand command = new SqliteCommand(sql, db);
			for (int i = 0; values != null && i < values.Length; i++)
				command.Parameters.AddWithValue("@p" + i, values[i]);
			return command;
		}

		private static int Execute(string sql, string[] values)
		{
			return Command(sql, values).ExecuteNonQuery();
		}

		#endregion Database
	}
}
