using System;
using System.Diagnostics;
using System.Net;
using System.Web.Services.Protocols;

namespace Cylerio.Support
{
	/// <summary>
	/// Web prepares the clients of the Cylerio web services and opens web pages.
	/// </summary>
	public class Web
	{
		private Web()
		{
		}

		/// <summary>
		/// Hands the client the user's default network credentials, so that the Cylerio services can authorize the call.
		/// </summary>
		/// <param name="client">The web service client</param>
		public static void Authorize(SoapHttpClientProtocol client)
		{
			client.Credentials = CredentialCache.DefaultCredentials;
		}

		/// <summary>
		/// Opens the url in the desktop's browser. Under Mono on Unix, Process.Start of a url does not reach the
		/// desktop's URL opener, so xdg-open is started with it.
		/// </summary>
		/// <param name="url">The web page</param>
		public static void Open(string url)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Process.Start("xdg-open", "\"" + url + "\"");
			else
				Process.Start(url);
		}
	}
}
