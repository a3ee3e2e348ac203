/*
 * Declares a key-based algorithm that can encrypt and decrypt bytes or streams and can sign or
 * verify either data or a precomputed hash, named by a hash algorithm. It also reports its OID,
 * whether it can sign and whether it is protected.
 */
using System;
using System.IO;

namespace JALLELIX.Security.Cryptography
{
	public interface ICryptoAlgorithm : IDisposable
	{
		byte[] Encrypt(byte[] data);
		Stream Encrypt(Stream data);

		byte[] Decrypt(byte[] data);
		Stream Decrypt(Stream data);

		bool VerifyData(Stream data, string hashAlgorithm, byte[] signature);
		bool VerifyData(byte[] data, string hashAlgorithm, byte[] signature);

		bool Verify(byte[] hash, string hashAlgorithm, byte[] signature);
		byte[] Sign(byte[] hash, string hashAlgorithm);
		byte[] SignData(Stream data, string hashAlgorithm);
		byte[] SignData(byte[] data, string hashAlgorithm);

		string Oid { get; }
		bool SupportsSign { get; }
		bool Protected { get; }
	}
}
