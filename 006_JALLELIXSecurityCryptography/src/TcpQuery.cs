using System;
using System.Net.Sockets;
using System.Threading;
using JALLELIX.Security.Cryptography.Asn1;

namespace JALLELIX.Security.Cryptography
{
    class TcpQuery
    {
        private string url;
        public string Url { get { return url; } set { url = value; } }

        /// <summary>
        /// Frames the request as a 4-byte big-endian length, then a zero byte, then the DER
        /// request. A 300-byte request starts 00 00 01 2C 00.
        /// </summary>
        public Asn1Object PerformQuery(Asn1Encodable request)
        {
            // Prepare request data
            byte[] requestData = request.GetEncoded();
            byte[] query = new byte[requestData.Length + 5];
            query[3] = (byte)(requestData.Length & 0xFF);
            query[2] = (byte)((requestData.Length & 0xFF00) >> 8);
            query[1] = (byte)((requestData.Length & 0xFF0000) >> 16);
            query[0] = (byte)((requestData.Length & 0xFF000000) >> 24);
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

            // Polls every 100 ms until the server has sent at least one byte.
            while (TCPClient.Available == 0)
            {
                Thread.Sleep(100);
            }

            // Open a stream for reading the response
            NetworkStream responseStream = TCPClient.GetStream();

            // The buffer is sized to the bytes already received, and only these are parsed.
            byte[] resp = new byte[TCPClient.Available];

            responseStream.Read(resp, 0, resp.Length);

            responseStream.Close();
            TCPStream.Close();
            TCPClient.Close();

            return Asn1Object.FromByteArray(resp);
        }
    }
}
