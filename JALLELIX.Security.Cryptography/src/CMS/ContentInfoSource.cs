using System.IO;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;

namespace JALLELIX.Security.Cryptography.CMS
{
	/// <summary>
	/// A stream source over the content octets of an encapsulated content info.
	/// </summary>
	internal class ContentInfoSource : IStreamSource
	{
		private byte[] content;

		public ContentInfoSource(ContentInfo contentInfo)
		{
			content = Asn1OctetString.GetInstance(contentInfo.Content).GetOctets();
		}

		public Stream CreateNewStream()
		{
			return new MemoryStream(content, false);
		}

		public byte[] GetDigest(string digestOid)
		{
			return DigestFactory.CreateDigest(digestOid).ComputeDigest(content);
		}
	}
}
