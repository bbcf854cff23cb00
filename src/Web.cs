using System.Net;
using System.Web.Services.Protocols;

namespace Cylerio.Support
{
	/// <summary>
	/// Web prepares the clients of the Cylerio web services.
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
	}
}
