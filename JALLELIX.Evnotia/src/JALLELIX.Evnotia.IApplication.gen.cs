using System;
using System.Data;
using JALLELIX.Security.AccessControl;

namespace JALLELIX.Evnotia
{
	/// <summary>
	/// Permission checks come both from Can and from the inherited IAclProvider, and callers go
	/// through this contract for every paid operation.
	/// </summary>
	public interface IApplication : IAclProvider
	{
		/// <param name="cardInf">Kredi kartı bilgileri</param>
		/// <param name="invoiceInf">Fatura bilgileri</param>
		void BuyCreditsByCreditCard(CreditCard cardInf, Invoice invoiceInf);
		
		/// <param name="creditsOwnerId">Satın alan üyenin Id değeri</param>
		/// <param name="credits">Satın alınan kredi miktarı</param>
		/// <param name="description">Yapılan işlemle ilgili notlar</param>
		void BuyCreditsByMoneyOrder(Guid creditsOwnerId, int credits, string description);
		
		/// <param name="creditsOwnerId">Satın alan üyenin Id değeri</param>
		/// <param name="credits">Satın alınan kredi miktarı</param>
		/// <param name="mobileNumber">Mikrokredili ödeme yapılan mobil telefon numarası</param>
		/// <param name="IP">Ödeme yapan bilgisayarın IP adresi</param>
		string BeginBuyCreditsByMikroKredi(Guid creditsOwnerId, int credits, string mobileNumber, string IP);
		
		/// <param name="transactionId">BeginBuyCreditsByMikroKredi operasyonunda dönen işlem Id'si</param>
		Transaction EndBuyCreditsByMikroKredi(string transactionId);
		
		/// <param name="serialNumber">Kartın üzerinde yazılan seri numarası</param>
		void BuyCreditsByScratchCard(string serialNumber);
		
		/// <summary>
		///  Geçilen işlem Guid'si ile satın alma işlemini iptal eder, kredi miktarını ödeme yapan hesaptan çeker.
		/// </summary>
		/// <param name="transactionId">İşlem Guid'i</param>
		void CancelBuying(Guid transactionId);
		
		/// <summary>
		///  Gönderilen data bilgisinin hash 256 değerine sunucu tarafından eklenecek verileri ekler ve sertifikalanır
		/// </summary>
		/// <param name="dataHash">İmzalanacak dosyanın "hash 256" değeri</param>
		/// <param name="description">Dosya ile ilgili notlar</param>
		/// <returns>Sunucu tarafından gönderilen bilgi ile imzalanmış data 256 değerini hash değerini döndürür</returns>
		byte[] Ratify(byte[] dataHash, string description);
		
		/// <param name="onlyAttachments">True ise yalnızca ekle ilgili işlemleri, False ise paket sipariş.ilişkili bütün işlemleri</param>
		/// <param name="searchText">Aranan kelime. (Son kullanım tarihi, IP adresi, ek bilgiler)</param>
		DataTable GetTransactions(bool onlyAttachments, string searchText, DateTime? startDate, DateTime? endDate);
		
		/// <param name="attachmentId">Daha önce işlenmiş ekin Id değeri</param>
		byte[] DownloadAttachment(Guid attachmentId);
		
		/// <summary>
		/// Company names only; use FindCompany for the full record.
		/// </summary>
		string[] Companies { get; }
		
		/// <param name="id">Aranacak şirketin Id değeri</param>
		Company FindCompany(Guid id);
		
		/// <param name="name">Aranacak şirketin adı</param>
		Company FindCompany(string name);
		
		/// <param name="company">Kayıt edilecek şirketin bilgileri</param>
		void CreateCompany(Company company);
		
		/// <param name="company">Düzenlenen şirket bilgileri</param>
		void EditCompany(Company company);
		
		bool IsCompanyManager(Guid companyId);
		
		void DeleteCompany(Guid companyId);
		
		/// <summary>
		/// Column choice and filtering are passed through as ListColumn and CriteriaCollection; the
		/// List methods below follow the same pattern.
		/// </summary>
		DataTable ListCompanies(ListColumn[] columns, CriteriaCollection criteria);
		
		void SendActivationMail(string email);
		
		void SendPasswordMail(string email);
		
		Member[] GetCompanyMembers(Guid companyId, string emailFilter);
		
		Member[] SearchMembers(string searchText);
		
		/// <param name="id">Aranacak üyenin Id değeri</param>
		Member FindMember(Guid id);
		
		/// <param name="member">Kayıt edilecek üyenin bilgileri.</param>
		void CreateMember(Member member);
		
		/// <param name="activationCode">Aktivasyon kodu (Guid değeri)</param>
		void ActivateMember(Guid activationCode);
		
		/// <param name="member">Düzenlenmiş üyenin bilgileri.</param>
		void EditMember(Member member);
		
		void DeleteMember(Guid memberId);
		
		/// <summary>
		///  Evnotia API'si üzerinden bir log kaydı oluşturulmasını sağlar
		/// </summary>
		/// <param name="log">Kaydedilecek log bilgileri</param>
		void ReportLog(Log log);
		
		DataTable ListDiscounts(ListColumn[] columns, CriteriaCollection criteria);
		
		DataTable ListTransactions(ListColumn[] columns, CriteriaCollection criteria);
		
		DataTable ListMembers(ListColumn[] columns, CriteriaCollection criteria);
		
		DataTable ListLogs(ListColumn[] columns, CriteriaCollection criteria);
		
		void CreateDiscount(Discount discount);
		
		void EditDiscount(Discount discount);
		
		void DeleteDiscount(Guid discountId);
		
		Discount FindDiscount(Guid id);
		
		/// <param name="inputFile">İmzalanacak dosyanın adı</param>
		/// <param name="outputFile">İmzalanan dosyanın kaydedileceği isim</param>
		/// <param name="dataHash">SHA-256 değeri</param>
		/// <param name="mobileNumber">Mobil telefon numarası</param>
		SignatureResponse RequestSign(string inputFile, string outputFile, byte[] dataHash, string mobileNumber, bool formAdvancedSignature);
		
		/// <summary>
		/// Polls a request made by RequestSign, using the transaction id from its response.
		/// </summary>
		SignatureResponse GetSignature(Guid transactionId);
		
		/// <param name="serial">Otomatik seri üretmek için null geçilebilir.</param>
		string GenerateScratchCard(string serial, int credits, decimal cost, int usageTime, string description);
		
		bool Can(Permission permission);
		
		bool Can(Guid memberId, Permission permission);
		
		DataTable GetUserPasswordHistory(string identityKey);
		
		/// <summary>
		/// Records a password change so GetUserPasswordHistory can return it for the same identity
		/// key.
		/// </summary>
		void InsertUserPasswordHistory( UserPasswordHistory userPassHist );
	}
}
