/*
 * Signs SyranorRequest URLs by hashing their sorted query parameters plus a secret with MD5, then
 * appending the hex digest as a "signature" parameter. Other request types are left unchanged, and
 * token refresh and invalidation do nothing.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using static RestClient;
using UnityEngine.Assertions;

public class SyranorSignatureProvider : ICredentialsProvider
{
	private string _secret;
	private MD5 _md5 = new MD5CryptoServiceProvider();

	public SyranorSignatureProvider( string secret )
	{
		this._secret = secret;
	}

	public void Authorize (RestClient.RestRequest request)
	{
		if (request is SyranorRequest) {
			SyranorRequest unityRequest = request as SyranorRequest;
			// Splitting on both separators and skipping the first piece leaves only the name=value
			// pairs. For example, "u?b=2&a=1" is hashed as "a=1&b=2&" followed by the secret.
			var pairs = request.url.Split ('?', '&').Skip (1).ToList ();
			pairs.Sort ();
			pairs.Add (_secret);

			var flatParams = String.Join ("&", pairs.ToArray ());
			var inputBytes = Encoding.UTF8.GetBytes (flatParams);
			var hashBytes = _md5.ComputeHash (inputBytes);
			var hash = Utils.ToHexString (hashBytes);

			unityRequest.AddUrlParameter ("signature", hash);

		}
	}

	public bool IsValid ()
	{
		return true;
	}

	public PendingRestRequest RefreshAccessToken (RestClient client)
	{
		return null;
	}
	
	public void InvalidateCredentials ()
	{
	}
}
