/*
 * Holds two SOAP client proxies built on SoapHttpClientProtocol. DBAccess sends query text and
 * table, column and value arrays to a database service. Activation sends a serial, descriptive
 * strings and a product id to an activation service. Every operation comes in three forms: a
 * blocking call, a Begin call that starts the request and returns an IAsyncResult, and an End call
 * that must get that IAsyncResult to collect the reply. Each constructor sets Url to a fixed
 * endpoint, which can be reassigned before any call.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Web.Services;
using System.Data;
using System.Management;

namespace Cylerio.Support.DB {
	/// <remarks/>
	[System.Web.Services.WebServiceBindingAttribute(Name="DBAccessSoap", Namespace="Cylerio.Web")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class DBAccess : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
		/// <remarks/>
		public DBAccess() 
		{
			// Default endpoint for every DBAccess call; assign Url on the instance to reach
			// another server.
			this.Url = "http://www.cylerio.example/dbaccess/basic.asmx";
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("Cylerio.Web/Select", RequestNamespace="Cylerio.Web", ResponseNamespace="Cylerio.Web", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public System.Data.DataSet Select(string query) 
		{
			// Invoke serializes the arguments in the order given, which must match this method's
			// parameter list, sends them as the Select operation and blocks until the reply
			// arrives; SOAP faults and transport errors surface as exceptions here.
			object[] results = this.Invoke("Select", new object[] {query});
			// The reply's return value is the first element; the cast throws if the service sends
			// back something other than a DataSet.
			return ((System.Data.DataSet)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginSelect(string query, System.AsyncCallback callback, object asyncState) 
		{
			// BeginInvoke finds the SOAP settings by the operation name, so this reuses the
			// attribute on Select; the call returns at once and callback, if given, runs when the
			// request completes.
			return this.BeginInvoke("Select", new object[] {query}, callback, asyncState);
		}
    
		/// <remarks/>
		public System.Data.DataSet EndSelect(System.IAsyncResult asyncResult) 
		{
			// Pass only the IAsyncResult returned by BeginSelect; errors from the request are
			// raised here.
			object[] results = this.EndInvoke(asyncResult);
			return ((System.Data.DataSet)(results[0]));
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("Cylerio.Web/Update", RequestNamespace="Cylerio.Web", ResponseNamespace="Cylerio.Web", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public int Update(string query) 
		{
			// Sends the query text unchanged as the Update operation and waits for the integer the
			// service returns.
			object[] results = this.Invoke("Update", new object[] {query});
			return ((int)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginUpdate(string query, System.AsyncCallback callback, object asyncState) 
		{
			// Same pattern as BeginSelect, completed by EndUpdate.
			return this.BeginInvoke("Update", new object[] {query}, callback, asyncState);
		}
    
		/// <remarks/>
		public int EndUpdate(System.IAsyncResult asyncResult) 
		{
			object[] results = this.EndInvoke(asyncResult);
			// Unboxes the int reply; a null or non-int value makes the cast throw.
			return ((int)(results[0]));
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("Cylerio.Web/UpdateEx", RequestNamespace="Cylerio.Web", ResponseNamespace="Cylerio.Web", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public int UpdateEx(string table, string[] cols, string[] values, string filter) 
		{
			// cols and values go as two separate arrays, and nothing here checks that they have
			// the same length; filter is passed as plain text.
			object[] results = this.Invoke("UpdateEx", new object[] {
						table,
						cols,
						values,
						filter});
			return ((int)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginUpdateEx(string table, string[] cols, string[] values, string filter, System.AsyncCallback callback, object asyncState) 
		{
			// Argument order must stay table, cols, values, filter to match UpdateEx.
			return this.BeginInvoke("UpdateEx", new object[] {
						table,
						cols,
						values,
						filter}, callback, asyncState);
		}
    
		/// <remarks/>
		public int EndUpdateEx(System.IAsyncResult asyncResult) 
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((int)(results[0]));
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("Cylerio.Web/InsertEx", RequestNamespace="Cylerio.Web", ResponseNamespace="Cylerio.Web", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public int InsertEx(string table, string[] cols, string[] values) 
		{
			// Like UpdateEx without a filter: the table name and the column and value arrays are
			// sent as given.
			object[] results = this.Invoke("InsertEx", new object[] {
						table,
						cols,
						values});
			return ((int)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginInsertEx(string table, string[] cols, string[] values, System.AsyncCallback callback, object asyncState) 
		{
			return this.BeginInvoke("InsertEx", new object[] {
						table,
						cols,
						values}, callback, asyncState);
		}
    
		/// <remarks/>
		public int EndInsertEx(System.IAsyncResult asyncResult) 
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((int)(results[0]));
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("Cylerio.Web/DeleteEx", RequestNamespace="Cylerio.Web", ResponseNamespace="Cylerio.Web", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public int DeleteEx(string table, string filter) 
		{
			// Sends just the table name and the filter text.
			object[] results = this.Invoke("DeleteEx", new object[] {
						table,
						filter});
			return ((int)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginDeleteEx(string table, string filter, System.AsyncCallback callback, object asyncState) 
		{
			return this.BeginInvoke("DeleteEx", new object[] {
						table,
						filter}, callback, asyncState);
		}
    
		/// <remarks/>
		public int EndDeleteEx(System.IAsyncResult asyncResult) 
		{
			object[] results = this.EndInvoke(asyncResult);
			return ((int)(results[0]));
		}
	}
}

namespace Cylerio.Support.CylerioWeb {
	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cylerio.com/webservices/")]
	public enum ActivateResult {
        
		/// <remarks/>
		Success,
        
		/// <remarks/>
		SerialNotFound,
        
		/// <remarks/>
		TooMany,
	}

	/// <remarks/>
	[System.Web.Services.WebServiceBindingAttribute(Name="ActivationSoap", Namespace="http://cylerio.com/webservices/")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class Activation : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
		/// <remarks/>
		public Activation() {
			// Activation has its own fixed endpoint, separate from the one DBAccess uses.
			this.Url = "http://www.cylerio.example/activation/activate.asmx";
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://cylerio.com/webservices/IsValidLicense", RequestNamespace="http://cylerio.com/webservices/", ResponseNamespace="http://cylerio.com/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool IsValidLicense(string serial, string sysDrvID, string MAC, string videoCard, string CPUID, string RAM, string totalHDSizeMB, string motherboard, int productID) {
			// Sends the serial, seven descriptive strings and the product id in this order; all
			// but productID are strings, so swapped arguments still compile but put values in the
			// wrong fields.
			object[] results = this.Invoke("IsValidLicense", new object[] {
						serial,
						sysDrvID,
						MAC,
						videoCard,
						CPUID,
						RAM,
						totalHDSizeMB,
						motherboard,
						productID});
			// The service's yes or no answer; a missing value makes the unboxing cast throw.
			return ((bool)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginIsValidLicense(string serial, string sysDrvID, string MAC, string videoCard, string CPUID, string RAM, string totalHDSizeMB, string motherboard, int productID, System.AsyncCallback callback, object asyncState) {
			// Same nine arguments as IsValidLicense, started without blocking.
			return this.BeginInvoke("IsValidLicense", new object[] {
						serial,
						sysDrvID,
						MAC,
						videoCard,
						CPUID,
						RAM,
						totalHDSizeMB,
						motherboard,
						productID}, callback, asyncState);
		}
    
		/// <remarks/>
		public bool EndIsValidLicense(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://cylerio.com/webservices/Activate", RequestNamespace="http://cylerio.com/webservices/", ResponseNamespace="http://cylerio.com/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public ActivateResult Activate(string serial, string sysDrvID, string MAC, string videoCard, string CPUID, string RAM, string totalHDSizeMB, string motherboard, int productID) {
			// Same nine arguments as IsValidLicense, but the reply is an ActivateResult rather
			// than a bool.
			object[] results = this.Invoke("Activate", new object[] {
						serial,
						sysDrvID,
						MAC,
						videoCard,
						CPUID,
						RAM,
						totalHDSizeMB,
						motherboard,
						productID});
			// Any of the three ActivateResult members can come back, so SerialNotFound and TooMany
			// need handling apart from Success.
			return ((ActivateResult)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginActivate(string serial, string sysDrvID, string MAC, string videoCard, string CPUID, string RAM, string totalHDSizeMB, string motherboard, int productID, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("Activate", new object[] {
						serial,
						sysDrvID,
						MAC,
						videoCard,
						CPUID,
						RAM,
						totalHDSizeMB,
						motherboard,
						productID}, callback, asyncState);
		}
    
		/// <remarks/>
		public ActivateResult EndActivate(System.IAsyncResult asyncResult) {
			// Finishes only a request begun by BeginActivate.
			object[] results = this.EndInvoke(asyncResult);
			return ((ActivateResult)(results[0]));
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://cylerio.com/webservices/IsValidLicense2", RequestNamespace="http://cylerio.com/webservices/", ResponseNamespace="http://cylerio.com/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool IsValidLicense2(string serial, string sysDrvID, string MAC, string videoCard, string CPUID, string RAM, string totalHDSizeMB, string motherboard, int productID, string version) {
			// Identical to IsValidLicense plus a version string, sent as the tenth argument under
			// the separate IsValidLicense2 operation.
			object[] results = this.Invoke("IsValidLicense2", new object[] {
						serial,
						sysDrvID,
						MAC,
						videoCard,
						CPUID,
						RAM,
						totalHDSizeMB,
						motherboard,
						productID,
						version});
			return ((bool)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginIsValidLicense2(string serial, string sysDrvID, string MAC, string videoCard, string CPUID, string RAM, string totalHDSizeMB, string motherboard, int productID, string version, System.AsyncCallback callback, object asyncState) {
			// Keeps version last, after productID, as in IsValidLicense2.
			return this.BeginInvoke("IsValidLicense2", new object[] {
						serial,
						sysDrvID,
						MAC,
						videoCard,
						CPUID,
						RAM,
						totalHDSizeMB,
						motherboard,
						productID,
						version}, callback, asyncState);
		}
    
		/// <remarks/>
		public bool EndIsValidLicense2(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
    
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://cylerio.com/webservices/Activate2", RequestNamespace="http://cylerio.com/webservices/", ResponseNamespace="http://cylerio.com/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public ActivateResult Activate2(string serial, string sysDrvID, string MAC, string videoCard, string CPUID, string RAM, string totalHDSizeMB, string motherboard, int productID, string version) {
			// Activate with the extra version string; the reply is the same ActivateResult enum.
			object[] results = this.Invoke("Activate2", new object[] {
						serial,
						sysDrvID,
						MAC,
						videoCard,
						CPUID,
						RAM,
						totalHDSizeMB,
						motherboard,
						productID,
						version});
			return ((ActivateResult)(results[0]));
		}
    
		/// <remarks/>
		public System.IAsyncResult BeginActivate2(string serial, string sysDrvID, string MAC, string videoCard, string CPUID, string RAM, string totalHDSizeMB, string motherboard, int productID, string version, System.AsyncCallback callback, object asyncState) {
			// Starts Activate2 without blocking; finish it with EndActivate2.
			return this.BeginInvoke("Activate2", new object[] {
						serial,
						sysDrvID,
						MAC,
						videoCard,
						CPUID,
						RAM,
						totalHDSizeMB,
						motherboard,
						productID,
						version}, callback, asyncState);
		}
    
		/// <remarks/>
		public ActivateResult EndActivate2(System.IAsyncResult asyncResult) {
			// Accepts only the IAsyncResult from BeginActivate2.
			object[] results = this.EndInvoke(asyncResult);
			return ((ActivateResult)(results[0]));
		}
	}
}
