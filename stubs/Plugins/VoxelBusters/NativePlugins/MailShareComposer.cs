// Stand-in of the VoxelBusters NativePlugins sharing: a mail composer with recipients, subject and attachments.
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	public class MailShareComposer : IShareView
	{
		public class Attachment
		{
			public byte[] Data;
			public string FileName;
			public string MimeType;
		}

		private readonly List<Attachment> _attachments = new List<Attachment>();

		public string Subject { get; set; }

		public string[] ToRecipients { get; set; }

		public IList<Attachment> Attachments {
			get { return _attachments.AsReadOnly(); }
		}

		public void AddAttachment(byte[] data, string fileName, string mimeType)
		{
			_attachments.Add(new Attachment { Data = data, FileName = fileName, MimeType = mimeType });
		}
	}
}
