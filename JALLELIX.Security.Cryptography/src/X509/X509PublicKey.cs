using System;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.Providers.Internal;

namespace JALLELIX.Security.Cryptography.X509
{
	/// <summary>
	/// The public key of a certificate.
	/// </summary>
	public class X509PublicKey
	{
		private SubjectPublicKeyInfo keyInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="X509PublicKey"/> class.
		/// </summary>
		public X509PublicKey(SubjectPublicKeyInfo keyInfo)
		{
			if (keyInfo == null)
				throw new ArgumentNullException("keyInfo");

			this.keyInfo = keyInfo;
		}

		/// <summary>
		/// Gets the algorithm of the key.
		/// </summary>
		public AlgorithmIdentifier AlgorithmID
		{
			get { return keyInfo.AlgorithmID; }
		}

		/// <summary>
		/// Gets the key bits.
		/// </summary>
		public DerBitString PublicKeyData
		{
			get { return keyInfo.PublicKeyData; }
		}

		/// <summary>
		/// Returns the DER encoded subject public key info.
		/// </summary>
		public byte[] GetEncoded()
		{
			return keyInfo.GetDerEncoded();
		}

		/// <summary>
		/// Returns an algorithm that encrypts and verifies with this key (RSA, DSA or EC).
		/// </summary>
		/// <exception cref="NotSupportedException">The key algorithm is not supported.</exception>
		public ICryptoAlgorithm GetAlgorithm()
		{
			switch (keyInfo.AlgorithmID.Algorithm.Id)
			{
				case "1.2.840.113549.1.1.1":
					return new RSAAlgorithmWrapper(GetEncoded());
				case "1.2.840.10040.4.1":
					return new DSAAlgorithmWrapper(GetEncoded());
				case "1.2.840.10045.2.1":
					return new ECDAlgorithmWrapper(GetEncoded());
				default:
					throw new NotSupportedException(keyInfo.AlgorithmID.Algorithm.Id);
			}
		}
	}
}
