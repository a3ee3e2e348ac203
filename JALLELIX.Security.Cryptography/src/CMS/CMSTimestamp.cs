using System;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using JALLELIX.Security.Cryptography.Tsp;

namespace JALLELIX.Security.Cryptography.CMS
{
	/// <summary>
	/// Specifies a time stamp token recently issued by the recipient of a digital signature.
	/// </summary>
	public class CMSTimestamp : TimeStampToken
	{
		#region Members

		/// <summary>
		/// Stays fixed after construction; CMSTimestampList filters by it.
		/// </summary>
		private TimestampType type;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CMSTimestamp"/> class.
		/// </summary>
		/// <param name="signedData">The signed data.</param>
		/// <param name="type">The type.</param>
		public CMSTimestamp(CMSSignedData signedData, TimestampType type) : base(signedData)
		{
			this.type = type;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the type of this timestamp.
		/// </summary>
		/// <value>The type of this timestamp.</value>
		public TimestampType Type
		{
			get
			{
				return type;
			}
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads the specified signed data object.
		/// </summary>
		/// <param name="signedData">The signed data object. This can be any object that implement <see cref="ContentInfo"/> interface.</param>
		/// <param name="type">The type.</param>
		public static CMSTimestamp Load(Asn1Object signedData, TimestampType type)
		{
			// The object must decode as a ContentInfo that wraps signed data, since it is loaded
			// through CMSSignedData.
			if (signedData == null)
				throw new ArgumentNullException("signedData");

			CMSSignedData cmsSigned = new CMSSignedData();
			cmsSigned.Load(ContentInfo.GetInstance(signedData));

			return new CMSTimestamp(cmsSigned, type);
		}

		#endregion
    }
}
