using System.Collections;
using System.Collections.Generic;
using System.Text;

public class URLBuilder
{
    private string _baseURL;

    public URLBuilder(string baseUrl)
    {
        _baseURL = baseUrl;
    }

    public string Build(string method, params object[] args)
    {
        return BuildRequestURL(_baseURL, method, args);
    }

    public string Build(string method, Dictionary<string, string> args)
    {
        return BuildRequestURL(_baseURL, method, args);
    }

    private string BuildRequestURL(string baseURL, string method, IEnumerable args)
    {
        var builder = new StringBuilder(baseURL).Append(method);

        if (args != null)
        {
            foreach (var arg in args)
            {
                builder.Append('/').Append(arg);
            }
        }

        return builder.ToString();
    }

    private string BuildRequestURL(string baseURL, string method, Dictionary<string, string> args)
    {
        StringBuilder builder = new StringBuilder(baseURL).Append(method);

        if (args != null)
        {
            builder.Append('?');
            foreach (var pair in args)
            {
                // Keys and values are URL-encoded, so values containing '&' or '=' stay intact.
                builder.Append(System.Uri.EscapeDataString(pair.Key)).Append('=')
                    .Append(System.Uri.EscapeDataString(pair.Value ?? string.Empty)).Append('&');
            }
            // Drops the trailing '&'; for an empty dictionary it drops the '?' instead, leaving
            // just base and method.
            builder.Remove(builder.Length - 1, 1);
        }

        return builder.ToString();
    }
}
