using System;
using System.Net.Sockets;
using Org.BouncyCastle.Asn1;

namespace JALLELIX.Security.Cryptography
{
    class TcpQuery
    {
        private string url;
        public string Url { get { return url; } set { url = value; } }

        /// <summary>
        /// Frames the request as a 4-byte big-endian length (of the flag byte and the request),
        /// then a zero byte (tsaMsg), then the DER request. A 300-byte request starts
        /// 00 00 01 2D 00. The response comes framed the same way.
        /// </summary>
        public Asn1Object PerformQuery(Asn1Encodable request)
        {
            // Prepare request data
            byte[] requestData = request.GetEncoded();
            byte[] query = new byte[requestData.Length + 5];
            int length = requestData.Length + 1;
            query[3] = (byte)(length & 0xFF);
            query[2] = (byte)((length & 0xFF00) >> 8);
            query[1] = (byte)((length & 0xFF0000) >> 16);
            query[0] = (byte)((length & 0xFF000000) >> 24);
            Buffer.BlockCopy(requestData, 0, query, 5, requestData.Length);

            // Establish connection

            // Server and port extraction
            string[] server_port = url.Split(':');
            string server = server_port[0];
            int port = int.Parse(server_port[1]);

            TcpClient TCPClient = new TcpClient(server, port);

            // Write query
            NetworkStream TCPStream = TCPClient.GetStream();
            TCPStream.Write(query, 0, query.Length);
            TCPStream.Flush();

            // Waits until the server has sent at least one byte or closed the connection (the
            // read below then fails), for 100 seconds at most, the HTTP query's default timeout.
            if (!TCPClient.Client.Poll(100 * 1000 * 1000, SelectMode.SelectRead))
            {
                TCPClient.Close();
                throw new TimeoutException();
            }

            // Open a stream for reading the response
            NetworkStream responseStream = TCPClient.GetStream();

            // The 5-byte header (length and flag) is skipped; the length tells how many bytes of
            // the response to read.
            byte[] header = ReadFully(responseStream, 5);
            byte[] resp = ReadFully(responseStream, ((header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]) - 1);

            responseStream.Close();
            TCPStream.Close();
            TCPClient.Close();

            return Asn1Object.FromByteArray(resp);
        }

        private static byte[] ReadFully(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new System.IO.EndOfStreamException();
                read += n;
            }
            return buffer;
        }
    }
}
