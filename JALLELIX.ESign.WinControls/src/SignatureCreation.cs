/*
 * Runs a wizard that signs one or more files as CMS signed data with a certificate picked from a
 * store, optionally adding a counter signature, tracking data, or long-term validation data with a
 * timestamp. The file and certificate are chosen on the first page. Validate_InitializedPage then
 * checks them, opens the private key to learn whether a PIN is needed, adds or removes the later
 * pages to match, and raises Signing so handlers can cancel. The PIN page reopens the key, and
 * Certificate_RequestPIN supplies the typed PIN. Showing the finish page calls
 * CompleteFileSignature for each file and stores the results in SignedData or SignedDataList.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using JALLELIX.Windows.Forms.Wizard;
using JALLELIX.ESign.License;
using JALLELIX.Security.Cryptography;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.ESign.WinControls.Configuration;
using System.Collections.Generic;
using JALLELIX.Security.Cryptography.X509;
using System.Net;
using JALLELIX.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace JALLELIX.ESign.WinControls
{
  /// <summary>
  /// CMS üzerinde imzalamayı sağlayan denetim.
  /// </summary>
  public class SignatureCreation : UserControlBase
  {
    #region Olaylar

    /// <summary>
    /// Giriş dosyası adı seçili hale getirildiğinde meydana gelir.
    /// Bunun anlamı giriş dosyasının imzalanmaya hazır olduğu anlamına gelir. 
    /// </summary>
    public event EventHandler InputFilenameBrowsed;
    /// <summary>
    /// İmzalamanın işlenmeye başlayacağı anda meydana gelir
    /// </summary>
    public event EventHandler<SigningEventArgs> Signing;

    #endregion




    #region Değişkenler

    /// <summary>
    /// Certificate store used for choosing the certificate and for PIN requests; it is created in
    /// OnLoad.
    /// </summary>
    private IX509CertificateStore store;
    private bool showOnlyHash;
    private string inputFilename;
    /// <summary>
    /// Files for a multi-file signing; when set, Page_ShowFromNext signs each entry into
    /// SignedDataList instead of producing a single SignedData.
    /// </summary>
    private string[] inputFilenames;
    /// <summary>
    /// Only passed on, as a copy, to signingFileControl.FilenameList; the signing steps never read
    /// it.
    /// </summary>
    private string[] inputFilenameList;
    private X509Certificate signingCertificate;
    private IList<X509Certificate> trustedCertificates;
    private TimestampElement timestamp;
    /// <summary>
    /// Result of a single-file signing; the multi-file path leaves it untouched.
    /// </summary>
    private CMSSignedData signedData;
    private CMSSignedData[] signedDataList;
    /// <summary>
    /// Defaults to true, so tracking data is added unless a host turns it off.
    /// </summary>
    private bool setTrackInfo = true;
    #endregion
    #region Ctor
    /// <summary>
    /// Örneği oluşturur.
    /// </summary>
    public SignatureCreation()
    {
      // Must run first, because the configuration checks below change controls that
      // InitializeComponent creates.
      InitializeComponent();
      
      if (Service.ESignSection.DefaultLongTermSignatureValue == true)
      {
        this.ckb_LongTermSignature.Checked = true;
      }
      if (Service.ESignSection.DisableLongTermSignature == true)
      {
        this.ckb_LongTermSignature.Enabled = false;
      }
      if (Service.ESignSection.DisableTimestampType == true)
      {
        pnl_TimestampType.Enabled = false;
      }
      // The timestamp type panel stays hidden whatever the configuration says, but the radio
      // buttons still receive their defaults on the next line, and CompleteFileSignature reads
      // rdb_TimestampType2 when it adds the timestamp.
      pnl_TimestampType.Visible = false;
      Service.ESignSection.SetDefaultTimestampTypeValue(rdb_TimestampType1,rdb_TimestampType2);
    }

    #endregion




    #region Özellikler

    /// <summary>
    /// Yardım sayfasının dosyasını verir
    /// </summary>
    public override string HelpPage
    {
      get
      {
        // The counter-signature page takes precedence; otherwise the long-term checkbox chooses
        // between the extended and the advanced help page.
        if (this.signatureWizard.Page == this.page_CounterSignatures)
          return "HowToMakeCounterSignature.html";
        if (this.ckb_LongTermSignature.Checked == true)
          return "HowToMakeExtendedSignature.html";
        return "HowToMakeAdvancedSignature.html";
      }
    }

    /// <summary>
    /// Sayfa ilk görüntülendiğinde işlem tipinin sadece hash imzalama olduğunu bildirir
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(false)]
    [Localizable(false)]
    [Browsable(false)]
    public bool ShowOnlyHash
    {
      get { return this.showOnlyHash; }
      set
      {
        // Acts only on a real change, so setting the same value does not rewrite the header texts.
        if (this.showOnlyHash != value)
        {
          this.showOnlyHash = value;
          this.OnShowOnlyHashChanged();
        }
      }
    }
    /// <summary>
    /// Özelliği tetikler: ShowOnlyHash
    /// </summary>
    protected virtual void OnShowOnlyHashChanged()
    {
      // The file control is updated even when no resources are loaded; only the localized header
      // texts depend on Resources.
      this.signingFileControl.ShowOnlyHash = this.showOnlyHash;

      if (UserControlBase.Resources != null)
      {
        if (this.showOnlyHash == true)
        {
          this.header_Initialized.Title = UserControlBase.Resources.GetString("Header_", "ShowOnlyHash_Initialized_Title");
          this.header_Initialized.Description = UserControlBase.Resources.GetString("Header_", "ShowOnlyHash_Initialized_Description");
        }
        else
        {
          this.header_Initialized.Title = UserControlBase.Resources.GetString("Header_", "Initialized_Title");
          this.header_Initialized.Description = UserControlBase.Resources.GetString("Header_", "Initialized_Description");
        }
      }
    }
    /// <summary>
    /// Completion sayfasını atlar.
    /// Bunun anlamı Finish'e basıldığı anda imza tamamlanmış olacaktır.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Localizable(false), DefaultValue(false), Browsable(false)]
    public bool SkipCompletionPage { get; set; }

    /// <summary>
    /// İmzalanacak dosyanın dosya veya URL adını verir yada set eder.
    /// </summary>
    [DefaultValue(null)]
    public string InputFilename
    {
      get { return this.inputFilename; }
      set
      {
        // Unlike SigningCertificate, this setter runs OnInputFilenameChanged even when the value
        // is unchanged, so a .cms file is reloaded each time it is assigned.
        this.inputFilename = value;
        this.OnInputFilenameChanged();
      }
    }
    /// <summary>
    /// İmzalanacak dosyaların dosya listesini verir yada set eder.
    /// </summary>
    [DefaultValue(null)]
    public string[] InputFilenames
    {
      get { return this.inputFilenames; }
      set
      {
        // The array is stored before InputFilename is set, so OnInputFilenameChanged passes this
        // new list to the file control rather than the previous one.
        this.inputFilenames = value;
        if (this.inputFilenames.Length > 0)
          this.InputFilename = this.inputFilenames[0];
      }
    } 
    /// <summary>
    /// İmzalanacak dosyaların dosya listesini verir yada set eder.
    /// </summary>
    [DefaultValue(null)]
    public string[] InputFilenameList
    {
      get { return this.inputFilenameList; }
      set { this.inputFilenameList = value; }
    }

    /// <summary>
    /// Özelliği tetikler: InputFilename
    /// </summary>
    protected virtual void OnInputFilenameChanged()
    {
      // The countersign option is cleared for every new input and is re-enabled below only when
      // the file loads as signed data.
      this.ckb_CounterSign.Enabled = false;
      this.ckb_CounterSign.Checked = false;

      // Only a .cms extension, compared without regard to case, is treated as existing signed
      // data. For example, "a.CMS" is loaded, while "a.pdf" is signed as plain content.
      if (!string.IsNullOrEmpty(this.inputFilename) && Path.GetExtension(this.inputFilename).Equals(".cms", StringComparison.InvariantCultureIgnoreCase))
      {
        // The loaded data also feeds the verification tree on the counter-signature page, where
        // the signature to counter-sign is picked.
        this.signatureVerification.SignedData = Service.LoadSignedData(this, this.inputFilename);

        if (this.signatureVerification.SignedData != null)
        {
          if (!Service.ESignSection.DisableCounterSignature)
            this.ckb_CounterSign.Enabled = true;
          if (Service.ESignSection.DefaultCounterSignatureValue == true)
            this.ckb_CounterSign.Checked = true;
        }
        else
          this.inputFilename = null;
      }

      // Copies are handed to the control, so changes it makes to its arrays do not reach the
      // arrays held here.
      if (this.InputFilenameList != null)
        this.signingFileControl.FilenameList = ((string[])this.InputFilenameList.Clone());

      if (this.InputFilenames != null)
        this.signingFileControl.Filenames = ((string[])this.InputFilenames.Clone());

      
      this.signingFileControl.Filename = this.inputFilename;
    }
    /// <summary>
    /// imzalama sertifikasını verir yada set eder.
    /// </summary>
    [Localizable(false), DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public X509Certificate SigningCertificate
    {
      get { 
        return this.signingCertificate; }
      set
      {
        if (this.signingCertificate != value)
        {
          this.signingCertificate = value;
          this.OnSigningCertificateChanged();
        }
      }
    }

    /// <summary>
    /// Özelliği tetikler: SigningCertificate
    /// </summary>
    protected virtual void OnSigningCertificateChanged()
    {
      // The text box is cleared first, so a null certificate leaves it empty;
      // Validate_InitializedPage treats an empty box as "no certificate chosen".
      this.txt_Certificate.Text = string.Empty;
      if (this.signingCertificate != null)
      {
        X509Name name = this.signingCertificate.SubjectDN;
        // Shows the first CN of the subject, followed by the first serial number if there is one.
        // For example, CN=Sample with SERIALNUMBER=123 gives "Sample - 123".
        System.Collections.IList al = name.GetValueList(X509Name.CN);
        if (al.Count > 0)
          this.txt_Certificate.Text = ((string)al[0]);
        al = name.GetValueList(X509Name.SerialNumber);
        if (al.Count > 0)
          this.txt_Certificate.Text += " - " + (string)al[0];
        // A certificate outside its validity period is only warned about; it stays selected and
        // its name stays displayed.
        if (!this.signingCertificate.IsValid(DateTime.UtcNow))
        {
          MessageWindow.ShowLocalized(
            this, "Warning_", "CertificateExpiredOrNotYetValid", "CertificateExpiredOrNotYetValid_Title", 
            MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }
      }
    }

    /// <summary>
    /// İmzaya izleme bilgisinin eklenip eklenmeyeceğini belirler.
    /// True ise izle bilgisi imzaya eklenir. False ise eklenmez
    /// </summary>
    [DefaultValue(true)]
    public bool SetTrackInfo
    {
      get { return this.setTrackInfo; }
      set { this.setTrackInfo = value; }
    }

    /// <summary>
    /// Zincir doğrulama için güvenli sertifikaları verir yada set eder.
    /// </summary>
    [Localizable(false), DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IList<X509Certificate> TrustedCertificates
    {
      get { return this.trustedCertificates; }
      set { this.trustedCertificates = value; }
    }

    /// <summary>
    /// Zaman damgası kullanılacaksa zaman damgası ayarlarını belirler. Eğer uzun vadeli imza aktifse kullanılır, değilse kullanılmaz.
    /// </summary>
    [Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null), Browsable(false)]
    public TimestampElement Timestamp
    {
      get { return this.timestamp; }
      set { this.timestamp = value; }
    }

    /// <summary>
    /// Oluşturulan imzalanmış veri mesajını verir
    /// </summary>
    [Localizable(false)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CMSSignedData SignedData
    {
      get { return this.signedData; }
    }

    /// <summary>
    /// Oluşturulan imzalanmış veri mesajlarının listesini verir
    /// </summary>
    [Localizable(false)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public CMSSignedData[] SignedDataList
    {
      get { return this.signedDataList; }
    }

    #endregion




    #region On... Metodları

    /// <summary>
    /// Olayı tetikler: InputFilenameBrowsed
    /// </summary>
    protected virtual void OnInputFilenameBrowsed(EventArgs args)
    {
      // The handler is read and checked for null before it is invoked, so raising the event with
      // no subscribers does nothing.
      if (this.InputFilenameBrowsed != null)
        this.InputFilenameBrowsed(this, args);
    }
    /// <summary>
    /// Olayı tetikler: Signing
    /// </summary>
    protected virtual void OnSigning(SigningEventArgs args)
    {
      if (this.Signing != null)
        this.Signing(this, args);
    }

    #endregion




    #region Yardımcı Metodlar

    /// <summary>
    /// <see cref="UserControlBase.OnLoad"/>
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (UserControlBase.Resources != null)
      {
        // One header image is shared by all the wizard headers set below.
        Image wizardHeader = UserControlBase.Resources.GetObject("wizardheader") as Image;

        if (this.showOnlyHash == true)
        {
          this.header_Initialized.Title = UserControlBase.Resources.GetString("Header_", "ShowOnlyHash_Initialized_Title");
          this.header_Initialized.Description = UserControlBase.Resources.GetString("Header_", "ShowOnlyHash_Initialized_Description");
        }
        else
        {
          this.header_Initialized.Title = UserControlBase.Resources.GetString("Header_", "Initialized_Title");
          this.header_Initialized.Description = UserControlBase.Resources.GetString("Header_", "Initialized_Description");
        }
        this.header_Initialized.Image = wizardHeader;

        this.header_TrackInfo.Title = UserControlBase.Resources.GetString("Header_", "TrackInfo_Title");
        this.header_TrackInfo.Description = UserControlBase.Resources.GetString("Header_", "TrackInfo_Description");
        this.header_TrackInfo.Image = wizardHeader;

        this.header_CounterSignatures.Title = UserControlBase.Resources.GetString("Header_", "CounterSignatures_Title");
        this.header_CounterSignatures.Description = UserControlBase.Resources.GetString("Header_", "CounterSignatures_Description");
        this.header_CounterSignatures.Image = wizardHeader;

        this.header_PinCode.Title = UserControlBase.Resources.GetString("Header_", "PinCode_Title");
        this.header_PinCode.Description = UserControlBase.Resources.GetString("Header_", "PinCode_Description");
        this.header_PinCode.Image = wizardHeader;

        this.info_Finished.Image = UserControlBase.Resources.GetObject("wizardfinish") as Image;

        // Each load gives the tracking data a fresh random number.
        this.trackInfo.Number = Guid.NewGuid();

        // Choose_Click and Validate_InitializedPage both use the store created here, so they
        // depend on OnLoad having run with Resources available.
        this.store = Service.CreateStore();
      }
    }

    /// <summary>
    /// Giriş sayfası doğrular
    /// </summary>
    private bool Validate_InitializedPage()
    {
      // Checks run in order: file chosen, file exists, certificate chosen, and, for signed input,
      // every existing signature valid. Each failure shows a message, focuses the relevant control
      // and keeps the wizard on this page.
      if (String.IsNullOrEmpty(this.signingFileControl.Filename))
      {
        MessageWindow.ShowLocalized(
          this, "Error_", "InputFileNotBrowsed", "InputFileNotBrowsed_Title",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.signingFileControl.Focus();
        return false;
      }
      if (!File.Exists(this.signingFileControl.Filename))
      {
        MessageWindow.ShowLocalized(
          this, "Error_", "InputFileNotFound", "InputFileNotFound_Title",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.signingFileControl.Focus();
        return false;
      }
      if (String.IsNullOrEmpty(this.txt_Certificate.Text))
      {
        MessageWindow.ShowLocalized(
          this, "Error_", "CertificateNotChoosen", "CertificateNotChoosen_Title",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.btn_Choose.Focus();
        return false;
      }
      // An enabled countersign box means the input is loaded signed data, which must verify fully
      // before another signature is added.
      if ((this.ckb_CounterSign.Enabled) && (!this.signatureVerification.AllSignaturesIsValid))
      {
        MessageWindow.ShowLocalized(
          this, "Error_", "FileHasInvalidSignature", "FileHasInvalidSignature_Title",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.signingFileControl.Focus();
        return false;
      }

      // Any earlier subscription is removed first, so repeated passes through this page never
      // attach the PIN handler twice.
      this.store.RequestPIN -= new RequestPINHandler(this.Certificate_RequestPIN);

      ICryptoAlgorithm key = null;

      try
      {
        // Opening the key here only tells whether it is PIN-protected. A CryptographicException is
        // written to the event log and leaves key null, which is reported as a missing private
        // key.
        key = this.signingCertificate.GetPrivateKey(Service.ESignSection.HashingAlgorithm);
      }
      catch (CryptographicException ce)
      {
        EventLog.WriteEntry("eSign", ce.ToString(), EventLogEntryType.Warning);
      }

      if (key == null)
      {
        MessageWindow.ShowLocalized(
          this, "Error_", "PrivateKeyNull", "PrivateKeyNull_Title",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.btn_Choose.Focus();
        return false;
      }

      bool isProtected = key.Protected;
      // Only protected keys get the PIN handler, which later feeds txt_PinCode to the store when
      // the key is opened again.
      if (isProtected)
        this.store.RequestPIN += new RequestPINHandler(this.Certificate_RequestPIN);
      // The key is released at once; CompleteFileSignature and the PIN page open it again when it
      // is needed.
      key.Dispose();

      // Pages are inserted from position 1, just after this first page, and each insert moves the
      // position on. For example, if both the tracking and PIN pages were missing, the tracking
      // page goes to 1 and the PIN page to 2.
      int index = 1;

      // Tracking data is only gathered for new signatures: signed input or SetTrackInfo false
      // removes the tracking page.
      if (this.ckb_CounterSign.Enabled || (this.setTrackInfo == false))
      {
        if (this.signatureWizard.Pages.Contains(this.page_TrackInfo))
          this.signatureWizard.Pages.Remove(this.page_TrackInfo);
      }
      else if ((this.setTrackInfo == true) && (this.signatureWizard.Pages.Contains(this.page_TrackInfo) == false))
        this.signatureWizard.Pages.Insert(index++, this.page_TrackInfo);


      if (isProtected)
      {
        if (!this.signatureWizard.Pages.Contains(this.page_PinCode))
          this.signatureWizard.Pages.Insert(index++, this.page_PinCode);
      }
      else if (this.signatureWizard.Pages.Contains(this.page_PinCode))
        this.signatureWizard.Pages.Remove(this.page_PinCode);

      if (this.ckb_CounterSign.Checked)
      {
        if (!this.signatureWizard.Pages.Contains(this.page_CounterSignatures))
          this.signatureWizard.Pages.Insert(index++, this.page_CounterSignatures);
      }
      else if (this.signatureWizard.Pages.Contains(this.page_CounterSignatures))
        this.signatureWizard.Pages.Remove(this.page_CounterSignatures);

      // The flags tell Signing handlers what this signing will use: long-term signing,
      // counter-signing, or a certificate that the Service check does not accept. A handler that
      // sets Cancel keeps the wizard on this page.
      LicenseFeatures features = LicenseFeatures.None;
      if (ckb_LongTermSignature.Checked)
      {
        features |= LicenseFeatures.ExtendedSignature;
      }
      if (ckb_CounterSign.Checked)
      {
        features |= LicenseFeatures.CounterSignature;
      }
      if (!Service.IsEGüvenCertificate(signingCertificate))
      {
        features |= LicenseFeatures.OtherAuthorityCertificate;
      }
      SigningEventArgs onSigning = new SigningEventArgs(features);
      this.OnSigning(onSigning);

      return (!onSigning.Cancel);
    }
    /// <summary>
    /// Pin Code sayfasını doğrular
    /// </summary>
    private bool Validate_PinCodePage()
    {
      bool asOKresult = true;
      // An empty PIN is rejected without touching the key.
      if (String.IsNullOrEmpty(this.txt_PinCode.Text))
      {
        MessageWindow.ShowLocalized(
          this, "Error_", "PinCodeNotSpecified", "PinCodeNotSpecified_Title",
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        this.txt_PinCode.Focus();
        asOKresult = false;
      }
      else
      {
        ICryptoAlgorithm key = null;
        try
        {
          // Opening the key again makes the store request the PIN through Certificate_RequestPIN.
          // WrongPINException keeps the wizard on this page, while any other exception passes to
          // the caller.
          key = this.signingCertificate.GetPrivateKey(Service.ESignSection.HashingAlgorithm);
        }
        catch (WrongPINException)
        {
          MessageWindow.ShowLocalized(
            this, "Error_", "WrongPinCode", "WrongPinCode_Title",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          this.txt_PinCode.Focus();
          asOKresult = false;
        }
        finally
        {
          // The key is only a check of the PIN; it is released whether or not opening it
          // succeeded.
          if (key != null)
            key.Dispose();
        }
      }
      return asOKresult;
    }

    /// <summary>
    /// İmzayı tamamlar.
    /// </summary>
    private void CompleteFileSignature(out CMSSignature signature,int fileIndex)
    {
      signature = null;
      // Falls back to inputFilename when InputFilenames is null or empty, or when fileIndex is
      // beyond its end. For example, with two files and index 2, inputFilename is signed.
      string fileName = inputFilename;
      if (InputFilenames != null && InputFilenames.Length > 0 && InputFilenames.Length>fileIndex)
      {
        fileName = InputFilenames[fileIndex];
      }

      // An enabled countersign box means the input was loaded as existing signed data. When the
      // box is checked, the new signature is added under the signature picked in the verification
      // tree, which shows the signatures of inputFilename alone. Otherwise, and for the other
      // files of a list, a parallel signature is added to the loaded CMS. A plain file gets a new
      // CMS whose content is the raw file bytes.
      if (ckb_CounterSign.Enabled)
      {
        if (ckb_CounterSign.Checked && fileName == inputFilename)
        {
          signature = this.signatureVerification.SelectedSignature.CryptoObject as CMSSignature;
          signature = signature.AddSignature();
        }
        else
        {
          CMSSignedData sd = new CMSSignedData();
          sd.Load(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(fileName)));
          signature = sd.AddSignature();
        }
      }
      else
      {
        CMSSignedData sd = new CMSSignedData();
        sd.SetDataSource(new BufferSource(System.IO.File.ReadAllBytes(fileName)));
        signature = sd.AddSignature();
      }
      
      SigningOptions signingOptions = new SigningOptions();
      // Every signature made here is signed with the advanced-signature option and the current UTC
      // time.
      signingOptions.AdvancedSignature = true;

      signature.SigningTime = DateTime.UtcNow;
      // The digest algorithm comes from the configured hashing algorithm, the same one used when
      // opening the private key.
      signature.DigestAlgorithm = new AlgorithmIdentifier(Service.ESignSection.HashingAlgorithm);
      signature.Sign(this.signingCertificate, signingOptions);

      // Timestamp must be set before a long-term signing, because its fields are read here and its
      // policy OID is used again in AddTimestamp.
      if (this.ckb_LongTermSignature.Checked)
      {
        CompleteVerificationOptions validationOptions = new CompleteVerificationOptions();
        validationOptions.ReferencesOnly = false;
        validationOptions.TimestampServerUrl = this.timestamp.ServerUrl;
        validationOptions.TsaPolicyOid = this.timestamp.PolicyOid == null ? null : this.timestamp.PolicyOid.Id;
        validationOptions.TimestampUsername = this.timestamp.Username;
        validationOptions.TimestampPassword = this.timestamp.Password;
        validationOptions.UseOCSP = true; 

        // The server and credentials taken from Timestamp are replaced in every branch below:
        // fixed values when opened from a moniker, configured values when UseTimeStampAuth is on,
        // and a fixed server with empty credentials otherwise.
        if (Service.OpenedFromMoniker)
        {
          validationOptions.TimestampServerUrl = "http://ts.e-guven.com";
          validationOptions.TimestampUsername = "<timestamp-username>";
          validationOptions.TimestampPassword = "<timestamp-password>";
        }
        else
        {
          if (Service.ESignSection.UseTimeStampAuth)
          {
            TimeStampSettings ts = new TimeStampSettings();
            validationOptions.TimestampServerUrl = Service.ESignSection.Timestamp.ServerUrl;
            validationOptions.TimestampUsername = Service.ESignSection.Timestamp.Username;
            // The configured password is stored as Base64 text; it is decoded, decrypted by
            // TimeStampSettings and read as UTF-8.
            validationOptions.TimestampPassword = System.Text.Encoding.UTF8.GetString(ts.DecryptAES128(System.Convert.FromBase64String(Service.ESignSection.Timestamp.Password)));
          }
          else
          {
            validationOptions.TimestampServerUrl = "http://ts.e-guven.com";
            validationOptions.TimestampUsername = "";
            validationOptions.TimestampPassword = "";
          }
        }

        // The trust store holds the given trusted certificates plus the signing certificate
        // itself, so the signer's own certificate can be found when validation data is added.
        X509CertificateCollectionStore trustedCerts = new X509CertificateCollectionStore(this.trustedCertificates);
        trustedCerts.Add(this.signingCertificate);
        
        // Full validation values are embedded rather than references only (ReferencesOnly is
        // false), with OCSP enabled.
        signature.AddCompleteVerificationReferences(trustedCerts, validationOptions);

        // The type-2 radio button chooses the flag passed to AddTimestamp even while the panel is
        // hidden.
        bool isType2 = rdb_TimestampType2.Checked;
        
        signature.AddTimestamp(trustedCerts, validationOptions.TimestampServerUrl, TimestampType.TstInfo, 
        this.timestamp.PolicyOid, true, isType2, validationOptions.TimestampUsername, validationOptions.TimestampPassword);
      }

      // Tracking data goes only into new signatures, as an unsigned attribute under
      // TrackAttribute.OID, so it is not covered by the signature value.
      if (this.ckb_CounterSign.Enabled == false && this.setTrackInfo == true)
        signature.UnsignedAttributes[TrackAttribute.OID] = this.trackInfo.GetTrackData();
    }
    /// <summary>
    /// Single-file wrapper: index 0 signs InputFilenames[0] when that list is set, and
    /// inputFilename otherwise.
    /// </summary>
    private void CompleteSignature(out CMSSignature signature)
    {
      CompleteFileSignature(out signature, 0);
    }

    /// <summary>
    /// Page.CloseFromNext çalıştığında oluşan olay işleyicisi
    /// </summary>
    private void Page_CloseFromNext(object sender, PageEventArgs e)
    {
      // Setting e.Page to the current page keeps the wizard on it when validation fails. The
      // counter-signature page is also wired here, but it matches neither branch and always moves
      // on.
      if (this.signatureWizard.Page == this.page_Initialized)
      {
        if (!this.Validate_InitializedPage())
          e.Page = this.page_Initialized;
      }
      else if (this.signatureWizard.Page == this.page_PinCode)
      {
        if (!this.Validate_PinCodePage())
          e.Page = this.page_PinCode;
      }
    }
    /// <summary>
    /// Page.ShowFromNext çalıştığında oluşan olay işleyicisi
    /// </summary>
    private void Page_ShowFromNext(object sender, EventArgs e)
    {
      if (this.signatureWizard.Page == this.page_CounterSignatures)
      {
        // Next is enabled only if every existing signature verifies, so no counter signature is
        // added to invalid data.
        this.signatureWizard.NextButton.Enabled = this.signatureVerification.AllSignaturesIsValid;
      }
      else if (this.signatureWizard.Page == this.page_PinCode)
      {
        this.txt_PinCode.Focus();
      }
      else if (this.signatureWizard.Page == this.page_Finished)
      {
        // The "completing" texts are shown first, and the success texts replace them after
        // signing.
        this.info_Finished.PageTitle = UserControlBase.Resources.GetString("Message_", "SignatureCompleting_Title");
        this.lbl_FinishResult.Text = UserControlBase.Resources.GetString("Message_", "SignatureCompleting");
        try
        {
          if (this.inputFilenames != null && this.inputFilenames.Length>0)
          {
            // The results array is sized to the input list. If a file fails partway, earlier
            // entries are kept and the rest stay null.
            signedDataList = new CMSSignedData[this.inputFilenames.Length];
            for (int index = 0; index < this.InputFilenames.Length; index++)
            {
              CMSSignature signature = null;
              CompleteFileSignature(out signature, index);
              info_Finished.PageTitle = UserControlBase.Resources.GetString("Message_", "SignatureCompleted_Title");
              lbl_FinishResult.Text = UserControlBase.Resources.GetString("Message_", "SignatureCompleted");
              this.signatureWizard.BackButton.Enabled = false;
              this.signatureWizard.CancelButton.Visible = false;
              this.signatureWizard.FinishButton.Visible = true;
              signedDataList[index] = signature.GetSignedData();
            }
          }
          else
          {
            CMSSignature signature = null;
            CompleteSignature(out signature);
            info_Finished.PageTitle = UserControlBase.Resources.GetString("Message_", "SignatureCompleted_Title");
            lbl_FinishResult.Text = UserControlBase.Resources.GetString("Message_", "SignatureCompleted");
            this.signatureWizard.BackButton.Enabled = false;
            this.signatureWizard.CancelButton.Visible = false;
            this.signatureWizard.FinishButton.Visible = true;
            signedData = signature.GetSignedData();
          }

          // Clicking Finish, which returns DialogResult OK, closes the wizard without showing the
          // result page.
          if (SkipCompletionPage)
            this.signatureWizard.FinishButton.PerformClick();
        }
        catch (WebException ex)
        {
          // Network failures, for example an unreachable timestamp or OCSP server, get a
          // connection message; Finish stays hidden, so no result is accepted.
          EventLog.WriteEntry("eSign", ex.Message, EventLogEntryType.Error);
          info_Finished.PageTitle = UserControlBase.Resources.GetString("Message_", "SignatureNotCompleted_Title");
          lbl_FinishResult.Text = UserControlBase.Resources.GetString("VerificationMessage_", "ConnectionFailed");
          this.signatureWizard.FinishButton.Visible = false;
        }
        catch (Exception ex)
        {
          // Writing to the event log can throw SecurityException when the process lacks the rights
          // for the event source; that is ignored so the failure text is still shown.
          try
          {
            EventLog.WriteEntry("eSign", ex.Message, EventLogEntryType.Error);
          }
          catch (System.Security.SecurityException)
          {
          }
          info_Finished.PageTitle = UserControlBase.Resources.GetString("Message_", "SignatureNotCompleted_Title");
          lbl_FinishResult.Text = UserControlBase.Resources.GetString("VerificationMessage_", "Unknown");
          this.signatureWizard.FinishButton.Visible = false;
        }
      }
    }

    private void Certificate_RequestPIN(RequestPINEventArgs args)
    {
      // With an empty PIN box nothing is set on args, so the store gets no PIN from this handler.
      if (!String.IsNullOrEmpty(this.txt_PinCode.Text))
      {
        // to SecureString
        SecureString securedPin = new SecureString();
        // The PIN is copied character by character, because SecureString is built up with
        // AppendChar.
        foreach (var c in this.txt_PinCode.Text)
        {
          securedPin.AppendChar(c);
        }
        
        args.Set(securedPin);
      }
    }

    /// <summary>
    /// Only a real change of file name updates the field and raises InputFilenameBrowsed. The
    /// counter-sign checks in OnInputFilenameChanged are run for the newly browsed file.
    /// </summary>
    private void SigningFileControl_FilenameChanged(object sender, EventArgs e)
    {
      if (this.inputFilename != this.signingFileControl.Filename)
      {
        this.inputFilename = this.signingFileControl.Filename;
        this.OnInputFilenameChanged();
        this.OnInputFilenameBrowsed(EventArgs.Empty);
      }
    }
    private void Choose_Click(object sender, EventArgs e)
    {
      // The window handle parents the store's selection dialog. Null means nothing was chosen, and
      // the earlier certificate stays.
      X509Certificate certificate = this.store.SelectCertificate(this.Handle);
      if (certificate != null)
        this.SigningCertificate = certificate;
    }
    private void Wizard_HelpPageRequested(object sender, EventArgs e)
    {
      // Copies the page-dependent help file name into the wizard each time help is asked for.
      this.signatureWizard.HelpPage = this.HelpPage;
    }

    #endregion

    private void ckb_LongTermSignature_CheckedChanged(object sender, EventArgs e)
    {
      // Toggling the long-term checkbox hides the timestamp type panel and its label again, so
      // they stay hidden.
      this.pnl_TimestampType.Visible=false;
      this.lbl_TimestampType.Visible = false;
    }

    #region Component Designer generated code

    private System.ComponentModel.IContainer components = null;
    private JALLELIX.Windows.Forms.Wizard.Wizard signatureWizard;
    private JALLELIX.Windows.Forms.Wizard.WizardPage page_Initialized;
    private JALLELIX.Windows.Forms.Wizard.WizardPage page_Finished;
    private JALLELIX.Windows.Forms.Wizard.WizardPage page_PinCode;
    private JALLELIX.Windows.Forms.Wizard.WizardPage page_CounterSignatures;
    private JALLELIX.Windows.Forms.Wizard.Header header_Initialized;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button btn_Choose;
    private System.Windows.Forms.TextBox txt_Certificate;
    private JALLELIX.Windows.Forms.Wizard.Header header_PinCode;
    private SignatureVerification signatureVerification;
    private JALLELIX.Windows.Forms.Wizard.Header header_CounterSignatures;
    private System.Windows.Forms.TextBox txt_PinCode;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.CheckBox ckb_CounterSign;
    private System.Windows.Forms.CheckBox ckb_LongTermSignature;
    private System.Windows.Forms.Label lbl_FinishResult;
    private JALLELIX.Windows.Forms.Wizard.InfoContainer info_Finished;
    private JALLELIX.Windows.Forms.Wizard.WizardPage page_TrackInfo;
    private JALLELIX.Windows.Forms.Wizard.Header header_TrackInfo;
    private TrackInformation trackInfo;
    private SigningFileControl signingFileControl;
    private System.Windows.Forms.Label lbl_TimestampType;
    private System.Windows.Forms.RadioButton rdb_TimestampType1;
    private System.Windows.Forms.FlowLayoutPanel pnl_TimestampType;
    private System.Windows.Forms.RadioButton rdb_TimestampType2;

    /// <summary>
    /// Kullanılan kaynakları temizler.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Components held in the container are disposed only on an explicit dispose, not during
      // finalization.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the wizard with its pages in the order Initialized, TrackInfo, CounterSignatures,
    /// PinCode, Finished, which Validate_InitializedPage later trims or refills. It also wires the
    /// page and control events used above and binds control texts to resource keys.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignatureCreation));
      this.signatureWizard = new JALLELIX.Windows.Forms.Wizard.Wizard();
      this.page_Initialized = new JALLELIX.Windows.Forms.Wizard.WizardPage();
      this.pnl_TimestampType = new System.Windows.Forms.FlowLayoutPanel();
      this.rdb_TimestampType1 = new System.Windows.Forms.RadioButton();
      this.rdb_TimestampType2 = new System.Windows.Forms.RadioButton();
      this.lbl_TimestampType = new System.Windows.Forms.Label();
      this.signingFileControl = new SigningFileControl();
      this.ckb_LongTermSignature = new System.Windows.Forms.CheckBox();
      this.ckb_CounterSign = new System.Windows.Forms.CheckBox();
      this.btn_Choose = new System.Windows.Forms.Button();
      this.txt_Certificate = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.header_Initialized = new JALLELIX.Windows.Forms.Wizard.Header();
      this.page_TrackInfo = new JALLELIX.Windows.Forms.Wizard.WizardPage();
      this.trackInfo = new TrackInformation();
      this.header_TrackInfo = new JALLELIX.Windows.Forms.Wizard.Header();
      this.page_CounterSignatures = new JALLELIX.Windows.Forms.Wizard.WizardPage();
      this.signatureVerification = new SignatureVerification();
      this.header_CounterSignatures = new JALLELIX.Windows.Forms.Wizard.Header();
      this.page_PinCode = new JALLELIX.Windows.Forms.Wizard.WizardPage();
      this.txt_PinCode = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.header_PinCode = new JALLELIX.Windows.Forms.Wizard.Header();
      this.page_Finished = new JALLELIX.Windows.Forms.Wizard.WizardPage();
      this.info_Finished = new JALLELIX.Windows.Forms.Wizard.InfoContainer();
      this.lbl_FinishResult = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
      this.signatureWizard.SuspendLayout();
      this.page_Initialized.SuspendLayout();
      this.pnl_TimestampType.SuspendLayout();
      this.page_TrackInfo.SuspendLayout();
      this.page_CounterSignatures.SuspendLayout();
      this.page_PinCode.SuspendLayout();
      this.page_Finished.SuspendLayout();
      this.info_Finished.SuspendLayout();
      this.SuspendLayout();
      // 
      // signatureWizard
      // 
      this.signatureWizard.BackButton.Enabled = false;
      this.signatureWizard.BackButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.signatureWizard.BackButton.Location = new System.Drawing.Point(246, 13);
      this.signatureWizard.BackButton.Name = "btnBack";
      this.signatureWizard.BackButton.TabIndex = 3;
      this.signatureWizard.BackButton.Text = "&Back";
      this.signatureWizard.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.signatureWizard.CancelButton.Location = new System.Drawing.Point(408, 13);
      this.signatureWizard.CancelButton.Name = "btnCancel";
      this.signatureWizard.CancelButton.TabIndex = 5;
      this.signatureWizard.CancelButton.Text = "Cancel";
      this.signatureWizard.Controls.Add(this.page_Initialized);
      this.signatureWizard.Controls.Add(this.page_TrackInfo);
      this.signatureWizard.Controls.Add(this.page_CounterSignatures);
      this.signatureWizard.Controls.Add(this.page_PinCode);
      this.signatureWizard.Controls.Add(this.page_Finished);
      this.signatureWizard.Dock = System.Windows.Forms.DockStyle.Fill;
      this.signatureWizard.FinishButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.signatureWizard.FinishButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.signatureWizard.FinishButton.Location = new System.Drawing.Point(247, 13);
      this.signatureWizard.FinishButton.Name = "btnFinish";
      this.signatureWizard.FinishButton.TabIndex = 6;
      this.signatureWizard.FinishButton.Text = "Fi&nish";
      this.signatureWizard.FinishButton.Visible = false;
      this.signatureWizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.signatureWizard.HelpPage = null;
      this.signatureWizard.Location = new System.Drawing.Point(0, 0);
      this.signatureWizard.Name = "signatureWizard";
      this.signatureWizard.NextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.signatureWizard.NextButton.Location = new System.Drawing.Point(327, 13);
      this.signatureWizard.NextButton.Name = "btnNext";
      this.signatureWizard.NextButton.TabIndex = 4;
      this.signatureWizard.NextButton.Text = "&Next";
      this.signatureWizard.Pages.AddRange(new JALLELIX.Windows.Forms.Wizard.WizardPage[] {
            this.page_Initialized,
            this.page_TrackInfo,
            this.page_CounterSignatures,
            this.page_PinCode,
            this.page_Finished});
      this.signatureWizard.Size = new System.Drawing.Size(491, 333);
      this.signatureWizard.TabIndex = 0;
      this.signatureWizard.UseCacheForBack = true;
      this.signatureWizard.HelpPageRequested += new System.EventHandler(this.Wizard_HelpPageRequested);
      // 
      // page_Initialized
      // 
      this.page_Initialized.Controls.Add(this.pnl_TimestampType);
      this.page_Initialized.Controls.Add(this.lbl_TimestampType);
      this.page_Initialized.Controls.Add(this.signingFileControl);
      this.page_Initialized.Controls.Add(this.ckb_LongTermSignature);
      this.page_Initialized.Controls.Add(this.ckb_CounterSign);
      this.page_Initialized.Controls.Add(this.btn_Choose);
      this.page_Initialized.Controls.Add(this.txt_Certificate);
      this.page_Initialized.Controls.Add(this.label2);
      this.page_Initialized.Controls.Add(this.header_Initialized);
      this.page_Initialized.Dock = System.Windows.Forms.DockStyle.Fill;
      this.page_Initialized.IsFinishPage = false;
      this.page_Initialized.Location = new System.Drawing.Point(0, 0);
      this.page_Initialized.Name = "page_Initialized";
      this.page_Initialized.Size = new System.Drawing.Size(491, 285);
      this.page_Initialized.TabIndex = 1;
      this.page_Initialized.CloseFromNext += new JALLELIX.Windows.Forms.Wizard.PageEventHandler(this.Page_CloseFromNext);
      // 
      // pnl_TimestampType
      // 
      this.pnl_TimestampType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnl_TimestampType.Controls.Add(this.rdb_TimestampType1);
      this.pnl_TimestampType.Controls.Add(this.rdb_TimestampType2);
      this.pnl_TimestampType.Location = new System.Drawing.Point(137, 196);
      this.pnl_TimestampType.Name = "pnl_TimestampType";
      this.pnl_TimestampType.Size = new System.Drawing.Size(341, 51);
      this.pnl_TimestampType.TabIndex = 15;
      this.pnl_TimestampType.Visible = false;
      // 
      // rdb_TimestampType1
      // 
      this.rdb_TimestampType1.AutoSize = true;
      this.rdb_TimestampType1.Checked = true;
      this.commands.SetCommand(this.rdb_TimestampType1, null);
      this.rdb_TimestampType1.Location = new System.Drawing.Point(3, 3);
      this.rdb_TimestampType1.Name = "rdb_TimestampType1";
      this.localization.SetResourceKey(this.rdb_TimestampType1, "Label_TimestampType1");
      this.rdb_TimestampType1.Size = new System.Drawing.Size(55, 17);
      this.rdb_TimestampType1.TabIndex = 13;
      this.rdb_TimestampType1.TabStop = true;
      this.rdb_TimestampType1.Text = "Type1";
      this.rdb_TimestampType1.UseVisualStyleBackColor = true;
      // 
      // rdb_TimestampType2
      // 
      this.rdb_TimestampType2.AutoSize = true;
      this.commands.SetCommand(this.rdb_TimestampType2, null);
      this.rdb_TimestampType2.Location = new System.Drawing.Point(64, 3);
      this.rdb_TimestampType2.Name = "rdb_TimestampType2";
      this.localization.SetResourceKey(this.rdb_TimestampType2, "Label_TimestampType2");
      this.rdb_TimestampType2.Size = new System.Drawing.Size(55, 17);
      this.rdb_TimestampType2.TabIndex = 14;
      this.rdb_TimestampType2.TabStop = true;
      this.rdb_TimestampType2.Text = "Type2";
      this.rdb_TimestampType2.UseVisualStyleBackColor = true;
      // 
      // lbl_TimestampType
      // 
      this.lbl_TimestampType.Location = new System.Drawing.Point(34, 201);
      this.lbl_TimestampType.Name = "lbl_TimestampType";
      this.localization.SetResourceKey(this.lbl_TimestampType, "Label_Timestamp");
      this.lbl_TimestampType.Size = new System.Drawing.Size(100, 18);
      this.lbl_TimestampType.TabIndex = 12;
      this.lbl_TimestampType.Text = "Timestamp";
      this.lbl_TimestampType.Visible = false;
      // 
      // signingFileControl
      // 
      this.signingFileControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.signingFileControl.HelpPage = null;
      this.signingFileControl.Location = new System.Drawing.Point(32, 82);
      this.signingFileControl.Name = "signingFileControl";
      this.signingFileControl.Size = new System.Drawing.Size(416, 26);
      this.signingFileControl.TabIndex = 11;
      this.signingFileControl.FilenameChanged += new System.EventHandler(this.SigningFileControl_FilenameChanged);
      // 
      // ckb_LongTermSignature
      // 
      this.ckb_LongTermSignature.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.commands.SetCommand(this.ckb_LongTermSignature, null);
      this.ckb_LongTermSignature.Location = new System.Drawing.Point(140, 150);
      this.ckb_LongTermSignature.Name = "ckb_LongTermSignature";
      this.localization.SetResourceKey(this.ckb_LongTermSignature, "Label_LongTermSignature");
      this.ckb_LongTermSignature.Size = new System.Drawing.Size(225, 17);
      this.ckb_LongTermSignature.TabIndex = 10;
      this.ckb_LongTermSignature.Text = "long term signature";
      this.ckb_LongTermSignature.UseVisualStyleBackColor = true;
      this.ckb_LongTermSignature.CheckedChanged += new System.EventHandler(this.ckb_LongTermSignature_CheckedChanged);
      // 
      // ckb_CounterSign
      // 
      this.ckb_CounterSign.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.commands.SetCommand(this.ckb_CounterSign, null);
      this.ckb_CounterSign.Enabled = false;
      this.ckb_CounterSign.Location = new System.Drawing.Point(140, 173);
      this.ckb_CounterSign.Name = "ckb_CounterSign";
      this.localization.SetResourceKey(this.ckb_CounterSign, "Label_CounterSign");
      this.ckb_CounterSign.Size = new System.Drawing.Size(225, 17);
      this.ckb_CounterSign.TabIndex = 9;
      this.ckb_CounterSign.Tag = "";
      this.ckb_CounterSign.Text = "countersign";
      this.ckb_CounterSign.UseVisualStyleBackColor = true;
      // 
      // btn_Choose
      // 
      this.btn_Choose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.commands.SetCommand(this.btn_Choose, null);
      this.btn_Choose.Location = new System.Drawing.Point(371, 112);
      this.btn_Choose.Name = "btn_Choose";
      this.localization.SetResourceKey(this.btn_Choose, "Button_Choose");
      this.btn_Choose.Size = new System.Drawing.Size(75, 23);
      this.btn_Choose.TabIndex = 6;
      this.btn_Choose.Text = "Choose";
      this.btn_Choose.UseVisualStyleBackColor = true;
      this.btn_Choose.Click += new System.EventHandler(this.Choose_Click);
      // 
      // txt_Certificate
      // 
      this.txt_Certificate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txt_Certificate.Location = new System.Drawing.Point(140, 112);
      this.txt_Certificate.Name = "txt_Certificate";
      this.txt_Certificate.ReadOnly = true;
      this.txt_Certificate.Size = new System.Drawing.Size(225, 21);
      this.txt_Certificate.TabIndex = 5;
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(34, 112);
      this.label2.Name = "label2";
      this.localization.SetResourceKey(this.label2, "Label_Certificate");
      this.label2.Size = new System.Drawing.Size(100, 23);
      this.label2.TabIndex = 4;
      this.label2.Text = "Certificate";
      // 
      // header_Initialized
      // 
      this.header_Initialized.BackColor = System.Drawing.SystemColors.Control;
      this.header_Initialized.CausesValidation = false;
      this.header_Initialized.Description = "Description";
      this.header_Initialized.Dock = System.Windows.Forms.DockStyle.Top;
      this.header_Initialized.Image = ((System.Drawing.Image)(resources.GetObject("header_Initialized.Image")));
      this.header_Initialized.Location = new System.Drawing.Point(0, 0);
      this.header_Initialized.Name = "header_Initialized";
      this.header_Initialized.Size = new System.Drawing.Size(491, 64);
      this.header_Initialized.TabIndex = 0;
      this.header_Initialized.Title = "Title";
      // 
      // page_TrackInfo
      // 
      this.page_TrackInfo.Controls.Add(this.trackInfo);
      this.page_TrackInfo.Controls.Add(this.header_TrackInfo);
      this.page_TrackInfo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.page_TrackInfo.IsFinishPage = false;
      this.page_TrackInfo.Location = new System.Drawing.Point(0, 0);
      this.page_TrackInfo.Name = "page_TrackInfo";
      this.page_TrackInfo.Size = new System.Drawing.Size(491, 333);
      this.page_TrackInfo.TabIndex = 5;
      // 
      // trackInfo
      // 
      this.trackInfo.HelpPage = "AboutTrackNumber.html";
      this.trackInfo.Location = new System.Drawing.Point(27, 80);
      this.trackInfo.Name = "trackInfo";
      this.trackInfo.Size = new System.Drawing.Size(451, 189);
      this.trackInfo.TabIndex = 1;
      // 
      // header_TrackInfo
      // 
      this.header_TrackInfo.BackColor = System.Drawing.SystemColors.Control;
      this.header_TrackInfo.CausesValidation = false;
      this.header_TrackInfo.Description = "Description";
      this.header_TrackInfo.Dock = System.Windows.Forms.DockStyle.Top;
      this.header_TrackInfo.Image = ((System.Drawing.Image)(resources.GetObject("header_TrackInfo.Image")));
      this.header_TrackInfo.Location = new System.Drawing.Point(0, 0);
      this.header_TrackInfo.Name = "header_TrackInfo";
      this.header_TrackInfo.Size = new System.Drawing.Size(491, 64);
      this.header_TrackInfo.TabIndex = 0;
      this.header_TrackInfo.Title = "Title";
      // 
      // page_CounterSignatures
      // 
      this.page_CounterSignatures.Controls.Add(this.signatureVerification);
      this.page_CounterSignatures.Controls.Add(this.header_CounterSignatures);
      this.page_CounterSignatures.Dock = System.Windows.Forms.DockStyle.Fill;
      this.page_CounterSignatures.IsFinishPage = false;
      this.page_CounterSignatures.Location = new System.Drawing.Point(0, 0);
      this.page_CounterSignatures.Name = "page_CounterSignatures";
      this.page_CounterSignatures.Size = new System.Drawing.Size(491, 333);
      this.page_CounterSignatures.TabIndex = 2;
      this.page_CounterSignatures.CloseFromNext += new JALLELIX.Windows.Forms.Wizard.PageEventHandler(this.Page_CloseFromNext);
      this.page_CounterSignatures.ShowFromNext += new System.EventHandler(this.Page_ShowFromNext);
      // 
      // signatureVerification
      // 
      this.signatureVerification.AlwaysShowTree = true;
      this.signatureVerification.Dock = System.Windows.Forms.DockStyle.Fill;
      this.signatureVerification.HelpPage = null;
      this.signatureVerification.Location = new System.Drawing.Point(0, 64);
      this.signatureVerification.Name = "signatureVerification";
      this.signatureVerification.Padding = new System.Windows.Forms.Padding(24, 0, 0, 0);
      this.signatureVerification.Size = new System.Drawing.Size(491, 269);
      this.signatureVerification.TabIndex = 1;
      // 
      // header_CounterSignatures
      // 
      this.header_CounterSignatures.BackColor = System.Drawing.SystemColors.Control;
      this.header_CounterSignatures.CausesValidation = false;
      this.header_CounterSignatures.Description = "Description";
      this.header_CounterSignatures.Dock = System.Windows.Forms.DockStyle.Top;
      this.header_CounterSignatures.Image = ((System.Drawing.Image)(resources.GetObject("header_CounterSignatures.Image")));
      this.header_CounterSignatures.Location = new System.Drawing.Point(0, 0);
      this.header_CounterSignatures.Name = "header_CounterSignatures";
      this.header_CounterSignatures.Size = new System.Drawing.Size(491, 64);
      this.header_CounterSignatures.TabIndex = 0;
      this.header_CounterSignatures.Title = "Title";
      // 
      // page_PinCode
      // 
      this.page_PinCode.Controls.Add(this.txt_PinCode);
      this.page_PinCode.Controls.Add(this.label3);
      this.page_PinCode.Controls.Add(this.header_PinCode);
      this.page_PinCode.Dock = System.Windows.Forms.DockStyle.Fill;
      this.page_PinCode.IsFinishPage = false;
      this.page_PinCode.Location = new System.Drawing.Point(0, 0);
      this.page_PinCode.Name = "page_PinCode";
      this.page_PinCode.Size = new System.Drawing.Size(491, 333);
      this.page_PinCode.TabIndex = 3;
      this.page_PinCode.CloseFromNext += new JALLELIX.Windows.Forms.Wizard.PageEventHandler(this.Page_CloseFromNext);
      // 
      // txt_PinCode
      // 
      this.txt_PinCode.Location = new System.Drawing.Point(140, 85);
      this.txt_PinCode.MaxLength = 8;
      this.txt_PinCode.Name = "txt_PinCode";
      this.txt_PinCode.Size = new System.Drawing.Size(100, 21);
      this.txt_PinCode.TabIndex = 2;
      this.txt_PinCode.UseSystemPasswordChar = true;
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(34, 85);
      this.label3.Name = "label3";
      this.localization.SetResourceKey(this.label3, "Label_PinCode");
      this.label3.Size = new System.Drawing.Size(100, 23);
      this.label3.TabIndex = 1;
      this.label3.Text = "Pin Code";
      // 
      // header_PinCode
      // 
      this.header_PinCode.BackColor = System.Drawing.SystemColors.Control;
      this.header_PinCode.CausesValidation = false;
      this.header_PinCode.Description = "Description";
      this.header_PinCode.Dock = System.Windows.Forms.DockStyle.Top;
      this.header_PinCode.Image = ((System.Drawing.Image)(resources.GetObject("header_PinCode.Image")));
      this.header_PinCode.Location = new System.Drawing.Point(0, 0);
      this.header_PinCode.Name = "header_PinCode";
      this.header_PinCode.Size = new System.Drawing.Size(491, 64);
      this.header_PinCode.TabIndex = 0;
      this.header_PinCode.Title = "Title";
      // 
      // page_Finished
      // 
      this.page_Finished.Controls.Add(this.info_Finished);
      this.page_Finished.Dock = System.Windows.Forms.DockStyle.Fill;
      this.page_Finished.IsFinishPage = true;
      this.page_Finished.Location = new System.Drawing.Point(0, 0);
      this.page_Finished.Name = "page_Finished";
      this.page_Finished.Size = new System.Drawing.Size(491, 333);
      this.page_Finished.TabIndex = 4;
      this.page_Finished.ShowFromNext += new System.EventHandler(this.Page_ShowFromNext);
      // 
      // info_Finished
      // 
      this.info_Finished.BackColor = System.Drawing.Color.White;
      this.info_Finished.Controls.Add(this.lbl_FinishResult);
      this.info_Finished.Dock = System.Windows.Forms.DockStyle.Fill;
      this.info_Finished.Image = ((System.Drawing.Image)(resources.GetObject("info_Finished.Image")));
      this.info_Finished.Location = new System.Drawing.Point(0, 0);
      this.info_Finished.Name = "info_Finished";
      this.info_Finished.PageTitle = "[Title]";
      this.info_Finished.Size = new System.Drawing.Size(491, 333);
      this.info_Finished.TabIndex = 9;
      // 
      // lbl_FinishResult
      // 
      this.lbl_FinishResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbl_FinishResult.Location = new System.Drawing.Point(179, 73);
      this.lbl_FinishResult.Name = "lbl_FinishResult";
      this.localization.SetResourceKey(this.lbl_FinishResult, null);
      this.lbl_FinishResult.Size = new System.Drawing.Size(298, 95);
      this.lbl_FinishResult.TabIndex = 8;
      this.lbl_FinishResult.Text = "[Result]";
      // 
      // SignatureCreation
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.signatureWizard);
      this.Name = "SignatureCreation";
      this.Size = new System.Drawing.Size(491, 333);
      ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
      this.signatureWizard.ResumeLayout(false);
      this.page_Initialized.ResumeLayout(false);
      this.page_Initialized.PerformLayout();
      this.pnl_TimestampType.ResumeLayout(false);
      this.pnl_TimestampType.PerformLayout();
      this.page_TrackInfo.ResumeLayout(false);
      this.page_CounterSignatures.ResumeLayout(false);
      this.page_PinCode.ResumeLayout(false);
      this.page_PinCode.PerformLayout();
      this.page_Finished.ResumeLayout(false);
      this.info_Finished.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
