/*
 * Plain data shapes: JWTHeader and the two claim classes are serialized to JSON for signing, and
 * TokenResponse holds a token either parsed from a reply or built locally.
 */
using System.Security.Cryptography.X509Certificates;

public class JWTClaim
{
	public string iss;
	public string scope;
	public long exp;
	public long iat;
	/// <summary>
	/// Defaults to the token endpoint, so GenerateJWTSignature never assigns it.
	/// </summary>
	public string aud = "https://www.googleapis.com/oauth2/v4/token";
}

public class JWTClaimSTS
{
	public int iat;
	public int exp;
	public string iss;
	public string sub;
	public string aud;
	public string email;
}

public class JWTHeader
{
	public string alg = "RS256";
	public string typ = "JWT";
}

public class SystemCredentials
{
	public string private_key_id;
	public string private_key;
	public string client_email;
}

public class TokenResponse
{
	public string access_token;
	public string token_type;
	public int expires_in;
}
