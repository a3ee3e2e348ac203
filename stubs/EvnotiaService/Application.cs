// Stands in for the Evnotia server object: the calls of IApplication and IApplicationVersion that
// JALLELIX.Evnotia.WinControls' Connection makes, over the members of the data file; the other
// calls are not served.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Runtime.Remoting.Messaging;
using ListColumn = JALLELIX.ListColumn;
using CriteriaCollection = JALLELIX.CriteriaCollection;
using JALLELIX.Evnotia;
using JALLELIX.Evnotia.Configuration;
using JALLELIX.Security.AccessControl;

namespace EvnotiaService
{
	public class Application : MarshalByRefObject, IApplication, IApplicationVersion
	{
		/// <summary>Wrong passwords in a row after which a member is locked.</summary>
		private const int MaxWrongPasswords = 5;

		/// <summary>A signature request not decided within this time ends in Error.</summary>
		private static readonly TimeSpan RequestTimeout = TimeSpan.FromMinutes(5);

		private class Request
		{
			public Guid ID = Guid.NewGuid();
			public Member Member;
			public string MobileNumber;
			public byte[] Hash;
			public DateTime At = DateTime.UtcNow;
			public SignatureStatus Status = SignatureStatus.Waiting;
			public byte[] Signature;
		}

		private readonly DataFile data;
		private readonly string downloadUrl;
		private readonly PriceSection prices;
		private readonly Signing signing = new Signing();
		private readonly List<Request> requests = new List<Request>();
		private readonly List<Log> logs = new List<Log>();

		public Application(DataFile data, string downloadUrl)
		{
			this.data = data;
			this.downloadUrl = downloadUrl;
			prices = (PriceSection)ConfigurationManager.GetSection("evnotia.prices");
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// The member whose e-mail and SHA1 password string the client put into the call context.
		/// </summary>
		private Member Caller()
		{
			string username = CallContext.LogicalGetData("evnotia.username") as string;
			string password = CallContext.LogicalGetData("evnotia.password") as string;
			lock (data)
			{
				Member member = data.Members.Find(m => string.Equals(m.Email, username, StringComparison.OrdinalIgnoreCase));
				if (member == null || member.Disabled || member.Deleted)
					throw new MemberNotFoundException("Unknown member: " + username);
				if (member.WrongPasswordCount >= MaxWrongPasswords)
					throw new MemberAcountLockedException("Member locked: " + username);
				if (member.Password != password)
				{
					member.WrongPasswordCount++;
					throw new MemberNotFoundException("Wrong password for " + username);
				}
				member.WrongPasswordCount = 0;
				return member;
			}
		}

		/// <summary>
		/// Checks that the member can pay the operation's price (PriceSection) and, when
		/// <paramref name="debit"/>, takes it from the credits.
		/// </summary>
		private void Charge(Member member, OperationType operation, bool debit)
		{
			int cost = prices.CalculateCredits(operation);
			lock (data)
			{
				if (member.CreditExpirationDate.HasValue && member.CreditExpirationDate.Value < DateTime.Now)
					throw new CreditsExpiredException("Credits expired on " + member.CreditExpirationDate.Value.ToShortDateString());
				if (member.Credits < cost)
					throw new InsufficientCreditException(member.Credits + " credits left, " + cost + " needed");
				if (debit)
					member.Credits -= cost;
			}
		}

		public byte[] Ratify(byte[] dataHash, string description)
		{
			Member member = Caller();
			Charge(member, OperationType.Timestamp, false);
			byte[] token = signing.Timestamp(dataHash);
			Charge(member, OperationType.Timestamp, true);
			Console.WriteLine("ratify: " + member.Email + " " + description + ", " + member.Credits + " credits left");
			return token;
		}

		public SignatureResponse RequestSign(string inputFile, string outputFile, byte[] dataHash, string mobileNumber, bool formAdvancedSignature)
		{
			Member member = Caller();
			if (mobileNumber == null || !data.Mobiles.ContainsKey(mobileNumber))
				throw new MobileNumberAccessDeniedException("No signer for " + mobileNumber);
			Signing.DigestOid(dataHash);
			Charge(member, OperationType.Signature, false);
			Request request = new Request();
			request.Member = member;
			request.MobileNumber = mobileNumber;
			request.Hash = dataHash;
			lock (requests)
				requests.Add(request);
			string thumbprint = BitConverter.ToString(dataHash, 0, 4).Replace("-", "");
			Console.WriteLine("request: " + mobileNumber + " " + inputFile + " -> " + outputFile + ", thumbprint " + thumbprint);
			return new SignatureResponse(SignatureStatus.Waiting, request.ID, thumbprint);
		}

		public SignatureResponse GetSignature(Guid transactionId)
		{
			Caller();
			Request request;
			lock (requests)
			{
				request = requests.Find(r => r.ID == transactionId);
				if (request == null)
					throw new RequestSignMessageNotFoundException("No request " + transactionId);
				if (request.Status == SignatureStatus.Waiting && DateTime.UtcNow - request.At > RequestTimeout)
					request.Status = SignatureStatus.Error;
			}
			if (request.Status == SignatureStatus.Ok)
				return new SignatureResponse(request.Status, request.ID, request.Signature);
			return new SignatureResponse(request.Status, request.ID);
		}

		/// <summary>
		/// The phone owner's answer to the oldest waiting request (of that number, when given):
		/// approval signs the hash and debits the credits, denial ends the request in Retry.
		/// </summary>
		public string Decide(string mobileNumber, bool approve)
		{
			Request request;
			lock (requests)
				request = requests.Find(r => r.Status == SignatureStatus.Waiting && (mobileNumber == null || r.MobileNumber == mobileNumber));
			if (request == null)
				return "no waiting request";
			if (approve)
			{
				string[] signer = data.Mobiles[request.MobileNumber];
				try
				{
					Charge(request.Member, OperationType.Signature, true);
					request.Signature = signing.Sign(request.MobileNumber, signer[0], signer[1], request.Hash);
					request.Status = SignatureStatus.Ok;
				}
				catch (Exception e)
				{
					request.Status = SignatureStatus.Error;
					return "error " + request.ID + ": " + e.Message;
				}
			}
			else
				request.Status = SignatureStatus.Retry;
			return (approve ? "approved " : "denied ") + request.ID;
		}

		public string DescribeCredits(string email)
		{
			lock (data)
			{
				Member member = data.Members.Find(m => string.Equals(m.Email, email, StringComparison.OrdinalIgnoreCase));
				return member == null ? "no member " + email : email + " " + member.Credits + " credits";
			}
		}

		public Member[] SearchMembers(string searchText)
		{
			Caller();
			lock (data)
				return data.Members.FindAll(m => !m.Deleted && (string.IsNullOrEmpty(searchText)
					|| (m.Email != null && m.Email.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
					|| (m.Name != null && m.Name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0))).ToArray();
		}

		public void ReportLog(Log log)
		{
			lock (logs)
				logs.Add(log);
			Console.WriteLine("log: " + log.Type + " " + log.ApplicationType + " " + log.Username + ": " + (log.Description ?? "").Replace(Environment.NewLine, " | "));
		}

		public bool CheckNewVersion(Version clientVersion, out string url)
		{
			url = null;
			if (data.LatestVersion == null || clientVersion >= data.LatestVersion)
				return false;
			url = downloadUrl + System.IO.Path.GetFileName(data.InstallerPath);
			return true;
		}

		// Not called by the desktop client.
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
