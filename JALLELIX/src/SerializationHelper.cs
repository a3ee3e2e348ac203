using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace JALLELIX
{
	/// <summary>
	/// Provides helper methods to serialize objects.
	/// </summary>
	/// <remarks>Remember to set [Serializable] tag on the object that you want serialize.</remarks>
	public static class SerializationHelper
	{
		#region Serialize

		/// <summary>
		/// Serializes the specified object graph using the given stream. 
		/// </summary>
		/// <param name="stream">Steam to write the serialized object.</param>
		/// <param name="obj">Object graph to serialize.</param>
		public static void Serialize(Stream stream, object obj)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			// Every type in the graph must be marked [Serializable], or BinaryFormatter throws a
			// SerializationException.
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, obj);
		}

		/// <summary>
		/// Serializes the specified object graph as an array of bytes.
		/// </summary>
		/// <param name="obj">Object graph to serialize.</param>
		/// <returns>Array of bytes containing the serialized object graph.</returns>
		public static byte[] SerializeAsByteArray(object obj)
		{
			return SerializeAsByteArray(obj, false);
		}

		/// <summary>
		/// Serializes the specified object graph as an array of bytes.
		/// </summary>
		/// <param name="obj">Object graph to serialize.</param>
		/// <param name="compressed">Specifies whether serialized object graph should be compressed or not.</param>
		/// <returns>Array of bytes containing the serialized object graph.</returns>
		public static byte[] SerializeAsByteArray(object obj, bool compressed)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			using (MemoryStream stream = new MemoryStream())
			{
				if (compressed)
				{
					// The GZipStream must be disposed before ToArray so its final block and footer
					// reach the memory stream. Disposing it also closes the memory stream, but
					// ToArray still works on a closed MemoryStream.
					using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Compress))
					{
						Serialize(gzipStream, obj);
					}
				}
				else
				{
					Serialize(stream, obj);
				}

				// ToArray copies only the bytes written, not the whole internal buffer.
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Serializes the specified object graph as an encoded bitstream using base-64.
		/// </summary>
		/// <param name="obj">Object graph to serialize.</param>
		/// <returns>String containing the serialized object graph.</returns>
		public static string SerializeAsBase64String(object obj)
		{
			return SerializeAsBase64String(obj, false);
		}

		/// <summary>
		/// Serializes the specified object graph as an encoded bitstream using base-64.
		/// </summary>
		/// <param name="obj">Object graph to serialize.</param>
		/// <param name="compressed">Specifies whether serialized object graph should be compressed or not.</param>
		/// <returns>String containing the serialized object graph.</returns>
		public static string SerializeAsBase64String(object obj, bool compressed)
		{
			// Read this back with Deserialize(string, bool) using the same compressed flag.
			return Convert.ToBase64String(SerializeAsByteArray(obj, compressed));
		}

		#endregion

		#region Deserialize

		/// <summary>
		/// Reconstructs an object graph using the given stream.
		/// </summary>
		/// <param name="stream">Stream containing serialized object graph.</param>
		/// <returns>Deserialized object graph.</returns>
		public static object Deserialize(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			BinaryFormatter formatter = new BinaryFormatter();
			return formatter.Deserialize(stream);
		}

		/// <summary>
		/// Reconstructs an object graph using the given array of bytes.
		/// </summary>
		/// <param name="buffer">Containing serialized object graph.</param>
		/// <returns>Deserialized object graph.</returns>
		public static object Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, false);
		}

		/// <summary>
		/// Reconstructs an object graph using the given array of bytes.
		/// </summary>
		/// <param name="buffer">Containing serialized object graph.</param>
		/// <param name="compressed">Specifies whether serialized object graph should be decompressed or not.</param>
		/// <returns>Deserialized object graph.</returns>
		public static object Deserialize(byte[] buffer, bool compressed)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}

			using (MemoryStream stream = new MemoryStream(buffer))
			{
				// The flag must match how the bytes were written. Nothing here detects whether the
				// data is compressed.
				if (compressed)
				{
					using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Decompress))
					{
						// Returning inside the using blocks disposes both streams only after
						// deserialization has finished.
						return Deserialize(gzipStream);
					}
				}
				else
				{
					return Deserialize(stream);
				}
			}
		}

		/// <summary>
		/// Reconstructs an object graph using the given an encoded bitstream using base-64.
		/// </summary>
		/// <param name="base64Graph">String containing serialized object graph.</param>
		/// <returns>Deserialized object graph.</returns>
		public static object Deserialize(string base64Graph)
		{
			return Deserialize(base64Graph, false);
		}

		/// <summary>
		/// Reconstructs an object graph using the given an encoded bitstream using base-64.
		/// </summary>
		/// <param name="base64Graph">String containing serialized object graph.</param>
		/// <param name="compressed">Specifies whether serialized object graph should be decompressed or not.</param>
		/// <returns>Deserialized object graph.</returns>
		public static object Deserialize(string base64Graph, bool compressed)
		{
			// An empty string is rejected here too, with ArgumentNullException, before base-64
			// decoding.
			if (String.IsNullOrEmpty(base64Graph))
			{
				throw new ArgumentNullException("base64Graph");
			}
			// FromBase64String throws FormatException for text that is not valid base-64.
			return Deserialize(Convert.FromBase64String(base64Graph), compressed);
		}

		#endregion
	}
}
