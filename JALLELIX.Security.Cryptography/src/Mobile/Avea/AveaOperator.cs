using System;
using JALLELIX.Security.Cryptography.Mobile.Avea;
using JALLELIX.Security.Provider;

namespace JALLELIX.Security.Cryptography.Mobile.Avea
{
    using System.Diagnostics;
    using JALLELIX.Security.Cryptography.Asn1.Cms;
    using JALLELIX.Security.Cryptography.X509;

    /// <summary>
    /// Provides the facilities of Avea Corp. to create signatures.
    /// </summary>
    internal class AveaOperator : SignatureOperatorBase
    {
        private MSS_SignatureService signatureService;
        private MSS_QueryStatus queryStatusService;
        /// <summary>
        /// Initializes a new instance of the <see cref="AveaOperator"/> class.
        /// </summary>
        public AveaOperator()
            : base("Avea")
        {
            this.signatureService = new MSS_SignatureService();
            this.queryStatusService = new MSS_QueryStatus();
        }

        #region SignatureOperator members

        /// <summary>
        /// Called when the service location url has been loaded.
        /// </summary>
        protected override void OnMSSSignUrlChanged()
        {
            base.OnMSSSignUrlChanged();

            this.signatureService.Url = this.MSSSignUrl;
        }

        /// <summary>
        /// Called when the service location url has been loaded.
        /// </summary>
        protected override void OnMSSStatusUrlChanged()
        {
            base.OnMSSStatusUrlChanged();

            this.queryStatusService.Url = this.MSSStatusUrl;
        }

        /// <summary>
        /// Requests the certificate. This feature is not supported by Avea.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="mobileNumber">The mobile number.</param>
        /// <returns></returns>
        public override CertificateAttributes RequestCertificate(string user, string password, string mobileNumber)
        {
            throw new NotSupportedException("This feature is not supported by Avea");
        }

        /// <summary>
        /// Signs the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public override SignatureResponse Sign(SignatureRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            byte[] contentData = null;
            byte[] contentHash = null;

            if (string.IsNullOrEmpty(request.DataToSign))
            {
                request.DataToSign = request.TextToDisplay;
            }

            if (string.IsNullOrEmpty(request.TransactionId))
            {
                request.TransactionId = DateTime.Now.Ticks.ToString();
            }

            if (string.IsNullOrEmpty(request.Timeout))
            {
                request.Timeout = this.Timeout.ToString();
            }

            this.OperatorContext.General.TraceEvent(TraceEventType.Start, (int)LogEventId.SignStart, "Operator {0}, transaction id {1}",
                this.Name, request.TransactionId);

            try
            {
                DataType messageData = new DataType();
                messageData.Value = request.TextToDisplay;
                messageData.MimeType = "text/plain";
                messageData.Encoding = "UTF-8";

                DataType dataToSign = new DataType();
                dataToSign.MimeType = "application/octet-stream";
                dataToSign.Encoding = "base64";
                dataToSign.Value = Convert.ToBase64String(this.PrepareHashToSign(request, out contentData, out contentHash));

                AdditionalServiceType additionalService = new AdditionalServiceType();
                additionalService.Description = new mssURIType();
                additionalService.Description.mssURI = "http://uri.etsi.org/TS102204/v1.1.2#validate";

                MSS_SignatureReqType req = new MSS_SignatureReqType();
                req.AdditionalServices = new AdditionalServiceType[] { additionalService };
                req.DataToBeDisplayed = messageData;
                req.DataToBeSigned = dataToSign;
                req.MessagingMode = request.Async ? MessagingModeType.asynchClientServer : MessagingModeType.synch;
                req.MajorVersion = "1";
                req.MinorVersion = "1";
                req.TimeOut = request.Timeout;
                req.AP_Info = new MessageAbstractTypeAP_Info();
                req.AP_Info.AP_ID = request.User;
                req.AP_Info.AP_PWD = request.Password;
                req.AP_Info.Instant = DateTime.Now;
                req.AP_Info.AP_TransID = request.TransactionId;
                req.MSSP_Info = new MessageAbstractTypeMSSP_Info();
                req.MSSP_Info.MSSP_ID = new MeshMemberType();
                req.MSSP_Info.MSSP_ID.URI = "http://dianta.turktrust.com.tr";
                req.MSSP_Info.MSSP_ID.DNSName = "";
                req.MobileUser = new MobileUserType();
                req.MobileUser.MSISDN = request.MobileNumber.StartsWith("0") ? request.MobileNumber.Substring(1) : request.MobileNumber;
                req.MSS_Format = new mssURIType();
                req.MSS_Format.mssURI = "http://uri.etsi.org/TS102204/v1.1.2#CMS";

                MSS_SignatureRespType response = this.signatureService.MSS_SignatureWithHash(req);

                this.OperatorContext.General.TraceEvent(TraceEventType.Information, (int)LogEventId.Sign, "Service name 'MSS_SignatureWithHash', url {0}",
                    this.signatureService.Url);

                byte[] responseData = response.MSS_Signature != null ? ((byte[])response.MSS_Signature.Item) : null;
                SignatureResponse sigResponse = this.CreateResponse(request, contentData, contentHash, responseData,
                    response.MSSP_TransID, response.Status.StatusCode.Value);

                if (request.Async)
                {
                    if ((sigResponse.Status.Code == Provider.StatusCode.Request_Ok) ||
                        (sigResponse.Status.Code == Provider.StatusCode.Waiting))
                    {
                        MessageStore.Instance.Add(contentData, contentHash, request, sigResponse);
                    }
                }

                return sigResponse;
            }
            catch (Exception ex)
            {
                return CreateResponseForException(ex);
            }
            finally
            {
                this.OperatorContext.General.TraceEvent(TraceEventType.Stop, (int)LogEventId.SignStart);
            }
        }


        protected override string QueryStatus(StatusRequest request, out byte[] signatureData)
        {
            MSS_StatusReqType req = new MSS_StatusReqType();
            req.MajorVersion = "1";
            req.MinorVersion = "1";
            req.MSSP_TransID = request.ResponseId;
            req.AP_Info = new MessageAbstractTypeAP_Info();
            req.AP_Info.AP_ID = request.User;
            req.AP_Info.AP_PWD = request.Password;
            req.AP_Info.AP_TransID = request.TransactionId;
            req.AP_Info.Instant = DateTime.Now;
            req.MSSP_Info = new MessageAbstractTypeMSSP_Info();
            req.MSSP_Info.MSSP_ID = new MeshMemberType();
            req.MSSP_Info.MSSP_ID.URI = "http://dianta.turktrust.com.tr";
            req.MSSP_Info.MSSP_ID.DNSName ="";

            MSS_StatusRespType resp = this.queryStatusService.MSS_StatusQuery(req);
            this.OperatorContext.General.TraceEvent(TraceEventType.Information, (int)LogEventId.Sign, "Service name 'MSS_StatusQuery', url {0}",
                this.queryStatusService.Url);

            signatureData = resp.MSS_Signature != null ? ((byte[])resp.MSS_Signature.Item) : null;
            return resp.Status.StatusCode.Value;
        }

        /// <summary>
        /// Called by the Web Service site on a background thread when the signing process is completed.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// Callback function response object.
        /// </returns>
        public override object Callback(object parameter)
        {
            MSS_StatusRespType status = parameter as MSS_StatusRespType;

            if (status == null)
            {
                this.OperatorContext.General.TraceEvent(TraceEventType.Error, (int)LogEventId.Callback, "Operator {0}, 'request'is null", this.Name);
                throw new InvalidOperationException("Callback parameter type is invalid");
            }

            string transactionId = status.AP_Info.AP_TransID;
            Message message = MessageStore.Instance[transactionId];

            if (message == null)
            {
                this.OperatorContext.General.TraceEvent(TraceEventType.Error, (int)LogEventId.Callback,
                    "Operator {0}, transaction id {1}, 'message' not found in store", this.Name, transactionId);
                throw new Exception(string.Format("Unknown transaction id '{0}'", transactionId));
            }

            this.OperatorContext.General.TraceEvent(TraceEventType.Information, (int)LogEventId.Callback,
                "Operator {0}, transaction id {1}",
                this.Name, transactionId);

            message.Response.Signature = status.MSS_Signature != null ? status.MSS_Signature.Item as byte[] : null;
            message.Response.Status.Set(status.Status.StatusCode.Value);

            MSS_ReceiptReqType response = new MSS_ReceiptReqType();
            response.MSSP_TransID = message.Response.ResponseId;
            response.MobileUser = new MobileUserType();
            response.MobileUser.MSISDN = message.Request.MobileNumber.StartsWith("0") ? message.Request.MobileNumber.Substring(1) : message.Request.MobileNumber;
            response.AP_Info = status.AP_Info;
            response.MSSP_Info = status.MSSP_Info;
            response.MajorVersion = status.MajorVersion;
            response.MinorVersion = status.MinorVersion;
            response.Message = new DataType();
            response.Message.MimeType = "text/plain";
            response.Message.Encoding = "UTF-8";
            response.Message.Value = "";

            return response;
        }

        /// <summary>
        /// Calculates the thumbprint of the data to sign for the given request
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The calculated thumbprint</returns>
        public override string CalculateThumbprint(SignatureRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            this.OperatorContext.General.TraceEvent(TraceEventType.Start, (int)LogEventId.CalculateThumbprintStart, "Operator {0}, user {1}, transaction id {2}",
                this.Name, request.User, request.TransactionId);

            try
            {

                byte[] contentData;
                byte[] contentHash;
                this.PrepareHashToSign(request, out contentData, out contentHash);

                AttributeTable signedAttributes = this.processor.GenerateSignedAttributes((CertificateAttributes)null, contentHash);
                byte[] signedAttributeDerData = signedAttributes.ToAsn1Set().GetDerEncoded();
                
                IDigestAlgorithm digestAlgorithm = DigestFactory.CreateDigest("1.3.14.3.2.26");
                byte[] hashToSign = digestAlgorithm.ComputeDigest(signedAttributeDerData);

                return FormatThumbprint(hashToSign);
                
            }
            finally
            {
                this.OperatorContext.General.TraceEvent(TraceEventType.Stop, (int)LogEventId.CalculateThumbprintStart);
            }
        }
        #endregion
    }
    /// <summary>
    /// <para>This class was generated by the WSDL utility.   Avea Corp. web service was used
    /// in creation of the code.</para>
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MSS_SignatureBinding", Namespace="http://www.turktrust.com.tr/mssp")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MessageAbstractType))]
    public class MSS_QueryStatus : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public MSS_QueryStatus() {
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("uri", RequestNamespace="http://www.turktrust.com.tr/mssp", ResponseNamespace="http://www.turktrust.com.tr/mssp", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("MSS_StatusReq")]
        public MSS_StatusRespType MSS_StatusQuery(MSS_StatusReqType MSS_StatusReq) {
            object[] results = this.Invoke("MSS_StatusQuery", new object[] {
                        MSS_StatusReq});
            return ((MSS_StatusRespType)(results[0]));
        }

    }
    /// <summary>
    /// <para>This class was generated by the WSDL utility.   Avea Corp. web service was used
    /// in creation of the code.</para>
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MSS_SignatureBinding", Namespace="http://www.turktrust.com.tr/mssp")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MessageAbstractType))]
    public class MSS_SignatureService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public MSS_SignatureService() {
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("uri", RequestNamespace="http://www.turktrust.com.tr/mssp", ResponseNamespace="http://www.turktrust.com.tr/mssp", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("MSS_SignatureResp")]
        public MSS_SignatureRespType MSS_Signature(MSS_SignatureReqType MSS_SignatureReq) {
            object[] results = this.Invoke("MSS_Signature", new object[] {
                        MSS_SignatureReq});
            return ((MSS_SignatureRespType)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("uri", RequestNamespace="http://www.turktrust.com.tr/mssp", ResponseNamespace="http://www.turktrust.com.tr/mssp", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        [return: System.Xml.Serialization.XmlElementAttribute("MSS_SignatureResp")]
        public MSS_SignatureRespType MSS_SignatureWithHash(MSS_SignatureReqType MSS_SignatureReq) {
            object[] results = this.Invoke("MSS_SignatureWithHash", new object[] {
                        MSS_SignatureReq});
            return ((MSS_SignatureRespType)(results[0]));
        }
    }

    /// <summary>
    /// Signature request type
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://uri.etsi.org/TS102204/v1.1.2#")]
    public class MSS_SignatureReqType : MessageAbstractType {
        
        private MobileUserType mobileUserField;
        
        private DataType dataToBeSignedField;
        
        private DataType dataToBeDisplayedField;
        
        private mssURIType signatureProfileField;
        
        private AdditionalServiceType[] additionalServicesField;
        
        private mssURIType mSS_FormatField;
        
        private KeyReferenceType keyReferenceField;
        
        private SignatureProfileComparisonType signatureProfileComparisonField;
        
        private bool signatureProfileComparisonFieldSpecified;
        
        private System.DateTime validityDateField;
        
        private bool validityDateFieldSpecified;
        
        private string timeOutField;
        
        private MessagingModeType messagingModeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MobileUserType MobileUser {
            get {
                return this.mobileUserField;
            }
            set {
                this.mobileUserField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataType DataToBeSigned {
            get {
                return this.dataToBeSignedField;
            }
            set {
                this.dataToBeSignedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataType DataToBeDisplayed {
            get {
                return this.dataToBeDisplayedField;
            }
            set {
                this.dataToBeDisplayedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public mssURIType SignatureProfile {
            get {
                return this.signatureProfileField;
            }
            set {
                this.signatureProfileField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Service", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public AdditionalServiceType[] AdditionalServices {
            get {
                return this.additionalServicesField;
            }
            set {
                this.additionalServicesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public mssURIType MSS_Format {
            get {
                return this.mSS_FormatField;
            }
            set {
                this.mSS_FormatField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public KeyReferenceType KeyReference {
            get {
                return this.keyReferenceField;
            }
            set {
                this.keyReferenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SignatureProfileComparisonType SignatureProfileComparison {
            get {
                return this.signatureProfileComparisonField;
            }
            set {
                this.signatureProfileComparisonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SignatureProfileComparisonSpecified {
            get {
                return this.signatureProfileComparisonFieldSpecified;
            }
            set {
                this.signatureProfileComparisonFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime ValidityDate {
            get {
                return this.validityDateField;
            }
            set {
                this.validityDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidityDateSpecified {
            get {
                return this.validityDateFieldSpecified;
            }
            set {
                this.validityDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string TimeOut {
            get {
                return this.timeOutField;
            }
            set {
                this.timeOutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public MessagingModeType MessagingMode {
            get {
                return this.messagingModeField;
            }
            set {
                this.messagingModeField = value;
            }
        }
    }

    /// <summary>
    /// User indification information as requested in the signature request
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://uri.etsi.org/TS102204/v1.1.2#")]
    public class MobileUserType {
        
        private MeshMemberType identityIssuerField;
        
        private string userIdentifierField;
        
        private MeshMemberType homeMSSPField;
        
        private string mSISDNField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MeshMemberType IdentityIssuer {
            get {
                return this.identityIssuerField;
            }
            set {
                this.identityIssuerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UserIdentifier {
            get {
                return this.userIdentifierField;
            }
            set {
                this.userIdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MeshMemberType HomeMSSP {
            get {
                return this.homeMSSPField;
            }
            set {
                this.homeMSSPField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MSISDN {
            get {
                return this.mSISDNField;
            }
            set {
                this.mSISDNField = value;
            }
        }
    }

    /// <summary>
    /// Type for the service address, as given in MSS_Signature request
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://uri.etsi.org/TS102204/v1.1.2#")]
    public class MeshMemberType {
        
        private string dNSNameField;
        
        private string iPAddressField;
        
        private string uRIField;
        
        private string identifierStringField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DNSName {
            get {
                return this.dNSNameField;
            }
            set {
                this.dNSNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IPAddress {
            get {
                return this.iPAddressField;
            }
            set {
                this.iPAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="anyURI")]
        public string URI {
            get {
                return this.uRIField;
            }
            set {
                this.uRIField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IdentifierString {
            get {
                return this.identifierStringField;
            }
            set {
                this.identifierStringField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ReferenceType", Namespace="http://www.w3.org/2001/04/xmlenc#")]
    public class ReferenceType1 {
        
        private System.Xml.XmlElement[] anyField;
        
        private string uRIField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string URI {
            get {
                return this.uRIField;
            }
            set {
                this.uRIField = value;
            }
        }
    }
}
