using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace JALLELIX.Evnotia.MobileSignature
{
	[Serializable]
	[GeneratedCode("System.Xml", "2.0.50727.3074")]
	[XmlType(Namespace = "http://tempuri.org/")]
	public enum ContentType
	{
		[XmlEnum("0")]
		Digest = 0,

		[XmlEnum("1")]
		Data = 1,

		[XmlEnum("2")]
		Cms = 2,
	}

	[Serializable]
	[GeneratedCode("System.Xml", "2.0.50727.3074")]
	[XmlType(Namespace = "http://tempuri.org/")]
	public enum SignatureForms
	{
		Basic = 0,

		Advanced = 1,
	}

	public enum StatusCode
	{
		[XmlEnum("0")]
		None = 0,

		[XmlEnum("100")]
		Request_Ok = 100,

		[XmlEnum("500")]
		Signature_Ok = 500,

		[XmlEnum("208")]
		Timeout = 208,

		[XmlEnum("104")]
		UnauthorizedAccess = 104,

		[XmlEnum("105")]
		UnknownClient = 105,

		[XmlEnum("904")]
		UnknownResponse = 904,

		[XmlEnum("903")]
		InvalidSignature = 903,

		[XmlEnum("901")]
		UnknownTransaction = 901,

		[XmlEnum("505")]
		Retry = 505,

		[XmlEnum("504")]
		Waiting = 504,

		[XmlEnum("65535")]
		NotKnown = 65535,
	}
}
