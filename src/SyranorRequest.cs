/*
 * A REST request whose URL can take extra query parameters, and which counts as authorized once it
 * carries a signature parameter.
 */
using System;
using System.Security.Cryptography;
using static RestClient;


public class SyranorRequest : SimpleRequest {
	public SyranorRequest (string url, string method, bool useAuthorization = true) : base(url, method, useAuthorization)
	{
		
	}

	public override bool IsAuthorized ()
	{
		return url.Contains ("&signature=");
	}
	
	public void AddUrlParameter( string name , string value )
	{
		// The first parameter opens the query with '?', and each later one is joined with '&'.
		char separator = url.Contains("?") ? '&' : '?';
		_url += String.Format("{0}{1}={2}", separator, name, value);
	}
}
