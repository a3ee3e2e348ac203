using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace JALLELIX.Evnotia.WinControls
{
	/// <summary>
	/// Sits between the client formatter and the HTTP transport and hands the formatter a copy of
	/// each reply after closing the reply stream. Mono's binary client formatter reads the reply
	/// but never closes it, so every call keeps its HTTP connection and the call after the
	/// connection limit waits for ever.
	/// </summary>
	internal class ResponseClosingSinkProvider : IClientChannelSinkProvider
	{
		private IClientChannelSinkProvider next;

		public IClientChannelSinkProvider Next
		{
			get { return this.next; }
			set { this.next = value; }
		}

		public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
		{
			return new Sink(this.next.CreateSink(channel, url, remoteChannelData));
		}

		private class Sink : BaseChannelSinkWithProperties, IClientChannelSink
		{
			private IClientChannelSink next;

			public Sink(IClientChannelSink next)
			{
				this.next = next;
			}

			public IClientChannelSink NextChannelSink
			{
				get { return this.next; }
			}

			public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
			{
				Stream stream;
				this.next.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out stream);

				MemoryStream copy = new MemoryStream();
				using (stream)
				{
					stream.CopyTo(copy);
				}
				copy.Position = 0;
				responseStream = copy;
			}

			public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
			{
				this.next.AsyncProcessRequest(sinkStack, msg, headers, stream);
			}

			public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
			{
				sinkStack.AsyncProcessResponse(headers, stream);
			}

			public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
			{
				return this.next.GetRequestStream(msg, headers);
			}
		}
	}
}
