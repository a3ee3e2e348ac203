// Stands in for an RFC 3161 timestamp authority: application/timestamp-query over HTTP POST and
// the RFC 3161 section 3.3 TCP form, each token made by BouncyCastle from the request.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509.Store;

namespace LocalServices
{
	public class TimestampAuthority
	{
		public const string PolicyOid = "1.2.3.4.1";

		private readonly TimeStampTokenGenerator tokenGenerator;
		private readonly TcpListener tcp;
		private long serial;

		public TimestampAuthority(TestPki pki, int tcpPort)
		{
			tokenGenerator = new TimeStampTokenGenerator(pki.TsaKey, pki.Tsa, TspAlgorithms.Sha256, PolicyOid);
			tokenGenerator.SetCertificates(X509StoreFactory.Create("Certificate/Collection",
				new X509CollectionStoreParameters(new ArrayList { pki.Tsa })));
			tcp = new TcpListener(IPAddress.Loopback, tcpPort);
		}

		public int TcpPort
		{
			get { return ((IPEndPoint)tcp.LocalEndpoint).Port; }
		}

		/// <summary>Answers a DER TimeStampReq with a DER TimeStampResp.</summary>
		public byte[] Respond(byte[] request)
		{
			TimeStampResponseGenerator generator = new TimeStampResponseGenerator(tokenGenerator, TspAlgorithms.Allowed);
			TimeStampRequest req;
			try
			{
				req = new TimeStampRequest(request);
			}
			catch (Exception e)
			{
				return generator.GenerateFailResponse(PkiStatus.Rejection, PkiFailureInfo.BadDataFormat, e.Message).GetEncoded();
			}
			lock (tokenGenerator)
				return generator.Generate(req, BigInteger.ValueOf(Interlocked.Increment(ref serial)), DateTime.UtcNow).GetEncoded();
		}

		public void Handle(HttpListenerContext context)
		{
			if (context.Request.HttpMethod != "POST")
			{
				context.Response.StatusCode = 405;
				return;
			}
			Services.Reply(context, "application/timestamp-reply", Respond(Services.ReadBody(context)));
		}

		public void StartTcp()
		{
			tcp.Start();
			Thread thread = new Thread(AcceptTcp);
			thread.IsBackground = true;
			thread.Start();
		}

		public void StopTcp()
		{
			tcp.Stop();
		}

		private void AcceptTcp()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = tcp.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate { ServeTcp(client); });
			}
		}

		/// <summary>
		/// Each message is a 4-byte big-endian length (of what follows), a flag byte and the DER
		/// body. A tsaMsg (flag 0) is answered with a finalMsgRep (flag 5); anything else with an
		/// errorMsgRep (flag 6) carrying a rejection.
		/// </summary>
		private void ServeTcp(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				stream.ReadTimeout = 10000;
				try
				{
					byte[] header = ReadFully(stream, 5);
					int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
					byte[] body = ReadFully(stream, length - 1);
					byte flag = 5;
					byte[] response;
					// Only a tsaMsg is answered here, with one reply per connection; every other
					// flag, including the polling messages of the RFC 3161 TCP form, gets an
					// errorMsgRep instead.
					if (header[4] == 0)
					{
						response = Respond(body);
					}
					else
					{
						flag = 6;
						response = new TimeStampResponseGenerator(tokenGenerator, TspAlgorithms.Allowed)
							.GenerateFailResponse(PkiStatus.Rejection, PkiFailureInfo.BadRequest, "not a tsaMsg").GetEncoded();
					}
					int n = response.Length + 1;
					byte[] reply = new byte[n + 4];
					reply[0] = (byte)(n >> 24);
					reply[1] = (byte)(n >> 16);
					reply[2] = (byte)(n >> 8);
					reply[3] = (byte)n;
					reply[4] = flag;
					Buffer.BlockCopy(response, 0, reply, 5, response.Length);
					stream.Write(reply, 0, reply.Length);
				}
				catch (IOException)
				{
				}
			}
		}

		private static byte[] ReadFully(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
					throw new IOException("connection closed");
				read += n;
			}
			return buffer;
		}
	}
}
