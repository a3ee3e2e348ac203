using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters;
using JALLELIX.Evnotia;
using JALLELIX.Security.AccessControl;
using Org.BouncyCastle.Tsp;

namespace JALLELIX.Tests.EvnotiaWin004
{
	/// <summary>
	/// The least of the Evnotia server that Connection calls, on a remoting HTTP channel on
	/// 127.0.0.1: two members (one locked) checked from the call context, Ratify through the LocalServices test
	/// TSA, a signature request that waits one poll, the version query. Other members are not
	/// served.
	/// </summary>
	public class TestServer : MarshalByRefObject, IApplication, IApplicationVersion
	{
		static readonly object gate = new object();
		static TestServer instance;

		public readonly LocalServices.Services Local;
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "evnotiawin004-" + Guid.NewGuid().ToString("N"));
		public readonly string Url;
		readonly Dictionary<string, Member> Members = new Dictionary<string, Member>(StringComparer.OrdinalIgnoreCase);
		readonly HashSet<string> Locked = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public readonly Version Latest = new Version(99, 0);
		readonly LocalServices.TimestampAuthority tsa;
		readonly Dictionary<Guid, int> polls = new Dictionary<Guid, int>();

		/// <summary>One server for the test run, with the LocalServices stand-in behind it.</summary>
		public static TestServer Instance
		{
			get
			{
				lock (gate)
				{
					if (instance == null)
						instance = new TestServer();
					return instance;
				}
			}
		}

		TestServer()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Local = new LocalServices.Services(port, 0, Folder);
			Local.Start();
			tsa = new LocalServices.TimestampAuthority(Local.Pki, 0);

			BinaryServerFormatterSinkProvider formatter = new BinaryServerFormatterSinkProvider();
			formatter.TypeFilterLevel = TypeFilterLevel.Full;
			IDictionary properties = new Hashtable();
			properties["name"] = "evnotiawin004";
			properties["port"] = 0;
			properties["bindTo"] = "127.0.0.1";
			HttpServerChannel channel = new HttpServerChannel(properties, formatter);
			ChannelServices.RegisterChannel(channel, false);
			RemotingServices.Marshal(this, "EvnotiaWin004.rem");
			Url = channel.GetUrlsForUri("EvnotiaWin004.rem")[0];

			Add("ayse@example.org", "secret1", 7);
			Add("locked@example.org", "secret2", 1);
			Locked.Add("locked@example.org");
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		Member Add(string email, string password, int credits)
		{
			Member member = new Member();
			member.Email = email;
			member.Password = HashingHelper.SHA1AsString(password);
			member.Credits = credits;
			member.CreditExpirationDate = new DateTime(2030, 1, 31);
			Members[email] = member;
			return member;
		}

		Member Check()
		{
			string username = (string)CallContext.LogicalGetData("evnotia.username");
			string password = (string)CallContext.LogicalGetData("evnotia.password");
			Member member;
			if (username == null || !Members.TryGetValue(username, out member) || member.Password != password)
				throw new MemberNotFoundException(username);
			if (Locked.Contains(username))
				throw new MemberAcountLockedException(username);
			return member;
		}

		public Member[] SearchMembers(string searchText)
		{
			Check();
			List<Member> found = new List<Member>();
			foreach (Member member in Members.Values)
				if (member.Email.Contains(searchText))
					found.Add(member);
			return found.ToArray();
		}

		public byte[] Ratify(byte[] dataHash, string description)
		{
			Check();
			return Token(dataHash);
		}

		/// <summary>An RFC 3161 token for a SHA-256 hash from the test TSA, with its certificate.</summary>
		public byte[] Token(byte[] sha256)
		{
			TimeStampRequestGenerator generator = new TimeStampRequestGenerator();
			generator.SetCertReq(true);
			TimeStampRequest request = generator.Generate(TspAlgorithms.Sha256, sha256);
			return new TimeStampResponse(tsa.Respond(request.GetEncoded())).TimeStampToken.GetEncoded();
		}

		public SignatureResponse RequestSign(string inputFile, string outputFile, byte[] dataHash, string mobileNumber, bool formAdvancedSignature)
		{
			Check();
			Guid id = Guid.NewGuid();
			polls[id] = 0;
			return new SignatureResponse(SignatureStatus.Waiting, id, BitConverter.ToString(dataHash, 0, 2));
		}

		/// <summary>Waiting on the first poll, then signed (the bytes stand for the CMS).</summary>
		public SignatureResponse GetSignature(Guid transactionId)
		{
			Check();
			if (polls[transactionId]++ == 0)
				return new SignatureResponse(SignatureStatus.Waiting, transactionId);
			return new SignatureResponse(SignatureStatus.Ok, transactionId, transactionId.ToByteArray());
		}

		public bool CheckNewVersion(Version clientVersion, out string url)
		{
			url = clientVersion < Latest ? Local.BaseUrl + "setup.exe" : null;
			return url != null;
		}

		public void BuyCreditsByCreditCard(CreditCard cardInf, Invoice invoiceInf) { throw new NotSupportedException(); }
		public void BuyCreditsByMoneyOrder(Guid creditsOwnerId, int credits, string description) { throw new NotSupportedException(); }
		public string BeginBuyCreditsByMikroKredi(Guid creditsOwnerId, int credits, string mobileNumber, string IP) { throw new NotSupportedException(); }
		public Transaction EndBuyCreditsByMikroKredi(string transactionId) { throw new NotSupportedException(); }
		public void BuyCreditsByScratchCard(string serialNumber) { throw new NotSupportedException(); }
		public void CancelBuying(Guid transactionId) { throw new NotSupportedException(); }
		public DataTable GetTransactions(bool onlyAttachments, string searchText, DateTime? startDate, DateTime? endDate) { throw new NotSupportedException(); }
		public byte[] DownloadAttachment(Guid attachmentId) { throw new NotSupportedException(); }
		public string[] Companies { get { throw new NotSupportedException(); } }
		public Company FindCompany(Guid id) { throw new NotSupportedException(); }
		public Company FindCompany(string name) { throw new NotSupportedException(); }
		public void CreateCompany(Company company) { throw new NotSupportedException(); }
		public void EditCompany(Company company) { throw new NotSupportedException(); }
		public bool IsCompanyManager(Guid companyId) { throw new NotSupportedException(); }
		public void DeleteCompany(Guid companyId) { throw new NotSupportedException(); }
		public DataTable ListCompanies(ListColumn[] columns, CriteriaCollection criteria) { throw new NotSupportedException(); }
		public void SendActivationMail(string email) { throw new NotSupportedException(); }
		public void SendPasswordMail(string email) { throw new NotSupportedException(); }
		public Member[] GetCompanyMembers(Guid companyId, string emailFilter) { throw new NotSupportedException(); }
		public Member FindMember(Guid id) { throw new NotSupportedException(); }
		public void CreateMember(Member member) { throw new NotSupportedException(); }
		public void ActivateMember(Guid activationCode) { throw new NotSupportedException(); }
		public void EditMember(Member member) { throw new NotSupportedException(); }
		public void DeleteMember(Guid memberId) { throw new NotSupportedException(); }
		public void ReportLog(Log log) { throw new NotSupportedException(); }
		public DataTable ListDiscounts(ListColumn[] columns, CriteriaCollection criteria) { throw new NotSupportedException(); }
		public DataTable ListTransactions(ListColumn[] columns, CriteriaCollection criteria) { throw new NotSupportedException(); }
		public DataTable ListMembers(ListColumn[] columns, CriteriaCollection criteria) { throw new NotSupportedException(); }
		public DataTable ListLogs(ListColumn[] columns, CriteriaCollection criteria) { throw new NotSupportedException(); }
		public void CreateDiscount(Discount discount) { throw new NotSupportedException(); }
		public void EditDiscount(Discount discount) { throw new NotSupportedException(); }
		public void DeleteDiscount(Guid discountId) { throw new NotSupportedException(); }
		public Discount FindDiscount(Guid id) { throw new NotSupportedException(); }
		public string GenerateScratchCard(string serial, int credits, decimal cost, int usageTime, string description) { throw new NotSupportedException(); }
		public bool Can(Permission permission) { throw new NotSupportedException(); }
		public bool Can(Guid memberId, Permission permission) { throw new NotSupportedException(); }
		public DataTable GetUserPasswordHistory(string identityKey) { throw new NotSupportedException(); }
		public void InsertUserPasswordHistory(UserPasswordHistory userPassHist) { throw new NotSupportedException(); }
	}
}
