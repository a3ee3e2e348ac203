using System;

using Org.BouncyCastle.Asn1.Tsp;

namespace JALLELIX.Security.Cryptography.Tsp
{
	/// <summary>
	/// The TSTInfo of a timestamp token: when, and over which digest.
	/// </summary>
	public class TimeStampTokenInfo
	{
		private TstInfo tstInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="TimeStampTokenInfo"/> class.
		/// </summary>
		public TimeStampTokenInfo(TstInfo tstInfo)
		{
			if (tstInfo == null)
				throw new ArgumentNullException("tstInfo");

			this.tstInfo = tstInfo;
		}

		/// <summary>
		/// Gets the generation time (UTC).
		/// </summary>
		public DateTime GenTime
		{
			get { return tstInfo.GenTime.ToDateTime(); }
		}

		/// <summary>
		/// Gets the id of the digest algorithm of the message imprint.
		/// </summary>
		public string DigestAlgorithm
		{
			get { return tstInfo.MessageImprint.HashAlgorithm.Algorithm.Id; }
		}

		/// <summary>
		/// Gets the digest that was timestamped.
		/// </summary>
		public byte[] Digest
		{
			get { return tstInfo.MessageImprint.GetHashedMessage(); }
		}
	}
}
