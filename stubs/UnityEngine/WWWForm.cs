// Stand-in of the Unity engine: WWWForm, form fields encoded as a web request's body (URL-encoded, or multipart once a file is added).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<string> _names = new List<string>();
		private readonly List<byte[]> _values = new List<byte[]>();
		private readonly List<string> _fileNames = new List<string>();
		private readonly List<string> _types = new List<string>();
		private readonly string _boundary;
		private bool _containsFiles;

		public WWWForm()
		{
			var random = new System.Random();
			const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			var boundary = new StringBuilder();
			for (int i = 0; i < 40; i++) boundary.Append(chars[random.Next(chars.Length)]);
			_boundary = boundary.ToString();
		}

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e)
		{
			_names.Add(fieldName);
			_fileNames.Add(null);
			_values.Add(e.GetBytes(value ?? string.Empty));
			_types.Add("text/plain; charset=\"" + e.WebName + "\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		/// <summary>Adds a file; the form is then sent as multipart/form-data.</summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			_containsFiles = true;
			_names.Add(fieldName);
			_fileNames.Add(fileName ?? fieldName + ".dat");
			_values.Add(contents ?? new byte[0]);
			_types.Add(mimeType ?? "application/octet-stream");
		}

		public Dictionary<string, string> headers {
			get {
				var result = new Dictionary<string, string>();
				result["Content-Type"] = _containsFiles
					? "multipart/form-data; boundary=\"" + _boundary + "\""
					: "application/x-www-form-urlencoded";
				return result;
			}
		}

		public byte[] data {
			get {
				var stream = new MemoryStream();
				if (_containsFiles) {
					WriteMultipart(stream);
				} else {
					for (int i = 0; i < _names.Count; i++) {
						if (i > 0) stream.WriteByte((byte)'&');
						Write(stream, WWW.EscapeURL(_names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(_values[i])));
					}
				}
				return stream.ToArray();
			}
		}

		private void WriteMultipart(Stream stream)
		{
			for (int i = 0; i < _names.Count; i++) {
				Write(stream, "--" + _boundary + "\r\n");
				Write(stream, "Content-Type: " + _types[i] + "\r\n");
				Write(stream, "Content-disposition: form-data; name=\"" + _names[i] + "\"");
				if (_fileNames[i] != null) {
					Write(stream, "; filename=\"" + _fileNames[i] + "\"");
				}
				Write(stream, "\r\n\r\n");
				stream.Write(_values[i], 0, _values[i].Length);
				Write(stream, "\r\n");
			}
			Write(stream, "--" + _boundary + "--\r\n");
		}

		private static void Write(Stream stream, string s)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
