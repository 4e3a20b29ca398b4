/*
 * Issues bearer credentials for REST requests by signing JSON Web Tokens with the RSA private key
 * of a certificate loaded from a pooled text asset. RefreshAccessToken either signs a
 * self-contained token locally and stores it at once, or, when retrieveTokenAsync is set, sends a
 * CredentialsRequest whose form carries a scoped assertion and stores the parsed reply through
 * OnTokenReceived. The stored token and the time it arrived are the state that IsValid,
 * GetAccessToken and Authorize read, so a refresh must deliver a token before Authorize is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;

public class BackendCredentialProvider : ICredentialsProvider
{
	public const string ACCESS_TOKEN_URL = "https://www.googleapis.com/oauth2/v4/token";
	public const string GRANT_TYPE = "urn:ietf:params:oauth:grant-type:jwt-bearer";

	string[] _scopes;
	string _projectName;

	TokenResponse _token = null;
	/// <summary>
	/// Unix seconds when _token arrived; the token expires at this value plus expires_in.
	/// </summary>
	long _tokenTimestamp = 0;
	X509Certificate2 _certificate;
	bool _asyncTokenRetrieval = false;

	public BackendCredentialProvider(string[] scopes)
	{
		_scopes = scopes;
		_projectName = Backend.backendAppId;

		// DEBUG_MODE selects a separate certificate asset, and its bytes are opened with an empty
		// password.
		var fileName = Utils.DEBUG_MODE ? "ApiCertificate-dev" : "ApiCertificate";
		var asset = ObjectPool.GetObject<UnityEngine.TextAsset>(fileName);

		// Without the certificate nothing can be signed and requests go unauthorized.
		if (asset != null)
			_certificate = new X509Certificate2(asset.bytes, string.Empty);
	}

	public bool retrieveTokenAsync
	{
		get { return _asyncTokenRetrieval; }
		set { _asyncTokenRetrieval = value; }
	}

	public PendingRestRequest RefreshAccessToken(RestClient client)
	{
		// Nothing is stored here, so a caller checking IsValid afterwards still sees the previous
		// state, which is invalid before any token has arrived.
		if (_certificate == null)
			return new PendingRestRequest();
		if (_asyncTokenRetrieval) 
		{
			// The reply body is decoded as UTF-8 JSON into a TokenResponse before OnTokenReceived
			// stores it; until then any earlier token stays in place.
			return client.Execute<TokenResponse> (new CredentialsRequest (this), OnTokenReceived, (byte[] data) => {
				return Utils.FromJson<TokenResponse>(Encoding.UTF8.GetString(data));
			} );
		} 
		// The locally signed token is itself the bearer value, with a 3600-second lifetime that
		// matches the exp claim set in GenerateJWTSignatureSTS.
		TokenResponse token = new TokenResponse();
		token.token_type = "Bearer";
		token.expires_in = 3600;
		token.access_token = GenerateJWTSignatureSTS();
		OnTokenReceived(token);
		return new PendingRestRequest();
	}

	void OnTokenReceived(TokenResponse response)
	{
		_token = response;
		_tokenTimestamp = (long)Utils.UnixTimeSeconds();
	}

	public void Authorize(RestClient.RestRequest request)
	{
		if (request.requestHeaders == null)
			request.requestHeaders = new Dictionary<string, string>();

		// Gives token_type and access_token joined by one space, for example "Bearer " followed by
		// the signed token.
		request.requestHeaders["Authorization"] = string.Join(" ", new string[] { _token.token_type, _token.access_token });
	}

	public bool IsValid()
	{
		// Example: a token received at 1000 with expires_in 3600 counts as valid while the current
		// time is below 4600.
		return (_token != null) && (Utils.UnixTimeSeconds() < (_tokenTimestamp + _token.expires_in));
	}

	public void InvalidateCredentials()
	{
		// Zeroing the timestamp puts the expiry expires_in seconds after the epoch, long past, so
		// IsValid turns false while the token object is kept.
		_tokenTimestamp = 0;
	}

	public string GetAccessToken()
	{
		if (IsValid())
			return _token.access_token;

		return null;
	}

	string GenerateJWTSignature()
	{
		// Builds header.payload.signature, each part URL-safe base64 of UTF-8 JSON; this variant
		// carries the space-joined scopes and is exchanged at the token endpoint.
		string jwtEncodedHeader = Utils.ToJson(new JWTHeader());
		string urlEncodedHeader = URLSafeBase64(Encoding.UTF8.GetBytes(jwtEncodedHeader));

		JWTClaim payload = new JWTClaim();
		payload.iss = _projectName + "@appspot.gserviceaccount.com";
		payload.scope = string.Join(" ", _scopes);
		payload.iat = (long)Utils.UnixTimeSeconds();
		payload.exp = payload.iat + 3600;

		string jwtEncodedPayload = Utils.ToJson(payload);
		string urlEncodedPayload = URLSafeBase64(Encoding.UTF8.GetBytes(jwtEncodedPayload));

		byte[] tosign = Encoding.UTF8.GetBytes(string.Format("{0}.{1}", urlEncodedHeader, urlEncodedPayload));
		string urlEncodedSignature;

		var rsaSigner = _certificate.PrivateKey as System.Security.Cryptography.RSACryptoServiceProvider;
		// Signing with rsa sha256
		byte[] sig = rsaSigner.SignData(tosign, "SHA256");
		urlEncodedSignature = URLSafeBase64(sig);

		return string.Format("{0}.{1}.{2}", urlEncodedHeader, urlEncodedPayload, urlEncodedSignature);
	}

	/// <summary>
	/// Same layout as GenerateJWTSignature, but the claims name the service account as issuer,
	/// subject and email and set the app's own host as audience, so the result is used directly as
	/// the access token.
	/// </summary>
	string GenerateJWTSignatureSTS()
	{
		string jwtEncodedHeader = Utils.ToJson(new JWTHeader());
		string urlEncodedHeader = URLSafeBase64(Encoding.UTF8.GetBytes(jwtEncodedHeader));

		JWTClaimSTS payload = new JWTClaimSTS();
		payload.iss = _projectName + "@appspot.gserviceaccount.com";
		payload.sub = payload.iss;
		payload.email = payload.iss;
		payload.iat = (int)Utils.UnixTimeSeconds();
		payload.exp = payload.iat + 3600;
		payload.aud = "https://" + _projectName + ".appspot.com";

		string jwtEncodedPayload = Utils.ToJson(payload);
		string urlEncodedPayload = URLSafeBase64(Encoding.UTF8.GetBytes(jwtEncodedPayload));

		byte[] tosign = Encoding.UTF8.GetBytes(string.Format("{0}.{1}", urlEncodedHeader, urlEncodedPayload));
		string urlEncodedSignature;

		var rsaSigner = _certificate.PrivateKey as System.Security.Cryptography.RSACryptoServiceProvider;
		// Signing with rsa sha256
		byte[] sig = rsaSigner.SignData(tosign, "SHA256");
		urlEncodedSignature = URLSafeBase64(sig);

		return string.Format("{0}.{1}.{2}", urlEncodedHeader, urlEncodedPayload, urlEncodedSignature);
	}

	string URLSafeBase64(byte[] bytes)
	{
		// Base64url without padding: bytes FB FF encode to "+/8=", which becomes "-_8".
		return Convert.ToBase64String(bytes).TrimEnd(new char[] { '=' }).Replace('+', '-').Replace('/', '_');
	}

	/// <summary>
	/// The assertion is built in PrepareInBackground, not in the constructor, so its iat and exp
	/// are stamped when the client prepares the request.
	/// </summary>
	private class CredentialsRequest : RestClient.FormRequest
	{
		BackendCredentialProvider _provider;

		public CredentialsRequest(BackendCredentialProvider provider) : base(BackendCredentialProvider.ACCESS_TOKEN_URL, null)
		{
			_provider = provider;
		}

		public override void PrepareInBackground()
		{
			var assertion = _provider.GenerateJWTSignature();

			_formData = new Dictionary<string, string>() {
				{ "grant_type",  GRANT_TYPE },
				{ "assertion", assertion }
			};
		}

		public override bool IsAuthorized()
		{
			return true;
		}

        public override bool IncludeInPendingList()
        {
            return false;
        }
    }
}
