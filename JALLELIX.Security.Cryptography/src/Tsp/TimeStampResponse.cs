using System;
using System.Text;

using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Asn1.Tsp;
using JALLELIX.Security.Cryptography.CMS;

namespace JALLELIX.Security.Cryptography.Tsp
{
	/// <summary>
	/// An RFC 3161 TimeStampResp: the status and, when granted, the token.
	/// </summary>
	public class TimeStampResponse
	{
		private TimeStampResp response;

		private TimeStampResponse(TimeStampResp response)
		{
			this.response = response;
		}

		/// <summary>
		/// Reads a response from its ASN.1 object.
		/// </summary>
		public static TimeStampResponse GetInstance(object obj)
		{
			return new TimeStampResponse(TimeStampResp.GetInstance(obj));
		}

		/// <summary>
		/// Gets the PKIStatus (0 granted, 1 granted with modifications, 2 rejection, 3 waiting,
		/// 4 revocation warning, 5 revocation notification).
		/// </summary>
		public int Status
		{
			get { return response.Status.Status.IntValue; }
		}

		/// <summary>
		/// Gets the token, or null when the response carries none.
		/// </summary>
		public TimeStampToken TimeStampToken
		{
			get
			{
				if (response.TimeStampToken == null)
					return null;

				CMSSignedData signedData = new CMSSignedData();
				signedData.Load(response.TimeStampToken);
				return new TimeStampToken(signedData);
			}
		}

		/// <summary>
		/// Returns the status text of the response, or null.
		/// </summary>
		public string GetStatusString()
		{
			PkiFreeText text = response.Status.StatusString;
			if (text == null)
				return null;

			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < text.Count; i++)
			{
				if (i > 0)
					builder.Append(' ');
				builder.Append(text[i].GetString());
			}
			return builder.ToString();
		}

		/// <summary>
		/// Returns the failure bits of the response (none set when it gives none).
		/// </summary>
		public PkiFailureInfo GetFailInfo()
		{
			if (response.Status.FailInfo == null)
				return new PkiFailureInfo(0);
			return new PkiFailureInfo(response.Status.FailInfo);
		}
	}
}
