/*
 * Adapts a mobile signature SOAP service to the SignatureOperatorBase contract. Sign fills in
 * request defaults, sends the hash from PrepareHashToSign through the signature client, and turns
 * the reply into a SignatureResponse with the base CreateResponse. Asynchronous requests that are
 * accepted or waiting are put in MessageStore, where Callback later finds them by transaction id,
 * fills in the signature and status, and builds a receipt request. UpdateSignature turns the
 * returned XML into either a CMS or an XML signature depending on content type, with optional
 * timestamping and verification. RequestCertificate reads the signer certificate's issuer, serial
 * and hash from the profile service; PrepareHashToSign calls it for advanced XML signatures.
 */
using System;
using System.Diagnostics;
using System.Text;

using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.Xml;
using JALLELIX.Security.Provider;

namespace JALLELIX.Security.Cryptography.Mobile.Turkcell
{
    /// <summary>
    /// Provides the facilities' of Turkcell to create and verify signatures on this way.
    /// </summary>
    /// <remarks>
    /// The signature is created by the Turkcell operator, using the smart card in the user's mobile phone.
    /// No certificate is required for signature creation. Only the mobile phone number of the signer is used
    /// to find out the private key related to that number to create a signature.
    /// </remarks>
    internal class TurkcellOperator: SignatureOperatorBase
    {
        /// <summary>
        /// SOAP client used by Sign; its Url is assigned only in OnMSSSignUrlChanged.
        /// </summary>
        private MSS_SignatureService signatureService;
        /// <summary>
        /// SOAP client used by RequestCertificate; its Url is assigned only in
        /// OnMSSQueryUrlChanged.
        /// </summary>
        private MSS_ProfileQueryService profileQueryService;
 
        /// <summary>
        /// Fixed identifier appended to the base64 content hash before digesting in
        /// PrepareHashToSign, so every check value depends on it.
        /// </summary>
        private readonly string XMLDATAOBJECTID = "EA34F2730CC6445f8C25684E4B2B8E52";

        /// <summary>
        /// Initializes a new instance of the <see cref="TurkcellOperator"/> class.
        /// </summary>
        public TurkcellOperator()
            :base("Turkcell")
        {
            signatureService = new MSS_SignatureService();
            profileQueryService = new MSS_ProfileQueryService();
        }

        /// <summary>
        /// Updates the signature on response.
        /// </summary>
        /// <param name="contentData">The content data.</param>
        /// <param name="contentHash">The content hash.</param>
        /// <param name="signatureForm">The signature form.</param>
        /// <param name="contentType">Type of the content.</param>
        /// <param name="signatureData">The signature data.</param>
        /// <param name="signerCertificate">The signer certificate.</param>
        /// <returns></returns>
        protected override bool UpdateSignature(byte[] contentData, byte[] contentHash, SignatureForms signatureForm, ContentType contentType, ref byte[] signatureData, out X509.X509Certificate signerCertificate)
        {
            // Any form above Default counts as advanced; this gates the timestamp and
            // verification-reference steps in both branches.
            bool updateAsAdvanced = (signatureForm > SignatureForms.Default);

            // Compressed, Pdf and Text content yield a CMS signature; Xml and any other value
            // yield an XML signature.
            switch (contentType)
            {
                
                case ContentType.Compressed:
                case ContentType.Pdf:
                case ContentType.Text:
                    {
                        // Generate CMS signature from XML response.
                        CMSSignedData signature = processor.ConvertValimoXmlToCms(signatureData, contentData, contentHash, 
                            updateAsAdvanced);

                        // The first certificate in the converted CMS is reported to the caller as
                        // the signer.
                        signerCertificate = signature.Certificates[0];

                        // Verification references and a timestamp are added only for advanced
                        // forms with a timestamp URL set; otherwise the CMS is saved as converted.
                        if (updateAsAdvanced && !string.IsNullOrEmpty(TimestampUrl))
                        {
                            // Add references to resolve later for the verification data.
                            processor.AddVerificationReferences(signature, TimestampUrl, TrustedCertificates);

                            // Request timestamp from the timestamp service for the CMS signature data.
                            processor.AddTimestamp(signature,
                                TimestampUrl,
                                TimestampType.ExtendedType1,
                                TrustedCertificates);
                        }

                        // Save the CMS signature.
                        signatureData = signature.Save().GetDerEncoded();

                        // Verification runs only when enabled and the CMS carries content;
                        // otherwise control falls through to return true.
                        if (VerifySignature && signature.Content.HasData)
                        {
                            // For example, any form above Default verifies as ExtendedType1, and
                            // Default verifies as Default.
                            SignatureForm sigForm = (signatureForm > SignatureForms.Default) ?
                              SignatureForm.ExtendedType1 : SignatureForm.Default;
                            // Only this path can return false, since the VerifyCms result becomes
                            // the method's result.
                            return processor.VerifyCms(signature, sigForm, TrustedCertificates);
                        }
                    }
                    break;
                case ContentType.Xml:
                default:
                    {
                        // Generate XML signature from XML response.
                        CMSSignedData cmsSignature = processor.ConvertValimoXmlToCms(signatureData, null, null, false);

                        // For Xml content, contentData is the UTF-8 document built by
                        // PrepareHashToSign and contentHash is its digest bytes; both go back to
                        // text to rebuild the signature.
                        string contentDataText = Encoding.UTF8.GetString(contentData);
                        string contentHashText = Convert.ToBase64String(contentHash);

                        // The signature value is the encrypted digest of the first signer info in
                        // the CMS, which was converted without content.
                        byte[] rsaSignature = cmsSignature[0].Save().EncryptedDigest.GetOctets();

                        // As in the CMS branch, the first certificate is taken as the signer.
                        signerCertificate = cmsSignature.Certificates[0];

                        // Rebuilds the XML signature from the document text, the hash text, the
                        // raw signature value and the certificate.
                        Signature xmlSignature = processor.LoadXmlSignature(contentDataText, contentHashText, updateAsAdvanced, rsaSignature, signerCertificate);

                        if (xmlSignature == null)
                        {
                            // A null result means the document text holds no signature to attach
                            // the value to.
                            throw new InvalidOperationException("Signature is not found in data xml.");
                        }

                        if (updateAsAdvanced && !string.IsNullOrEmpty(TimestampUrl))
                        {
                            // Add references to resolve later for the verification data.
                            processor.AddVerificationReferences(xmlSignature, TimestampUrl, TrustedCertificates);

                            // Request timestamp from the timestamp service for the XML signature data.
                            processor.AddTimestamp(xmlSignature,
                                TimestampUrl,
                                TimestampType.ExtendedType1,
                                TrustedCertificates);
                        }

                        // Save the XML signature.
                        System.Xml.XmlElement xmlElement = xmlSignature.GetXml();
                        // signatureData is replaced by only the signature element's XML, UTF-8
                        // encoded, not by the whole document.
                        signatureData = Encoding.UTF8.GetBytes(xmlElement.OuterXml);

                        if (VerifySignature)
                        {
                            // The result is not used, so this branch returns true unless the check
                            // throws.
                            xmlSignature.CheckSignature(false);
                        }
                    }
                    break;
            }

            // Reached by the XML branch and by the CMS branch when verification is skipped.
            return true;
        }

        /// <summary>
        /// Prepares the data to sign.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contentData">The content data.</param>
        /// <param name="contentHash">The content hash.</param>
        /// <returns></returns>
        protected override byte[] PrepareHashToSign(SignatureRequest request, out byte[] contentData, out byte[] contentHash)
        {
            // Only Xml content takes the custom path below; all other types use the base hashing.
            if (request.ContentType != ContentType.Xml)
            {
                return base.PrepareHashToSign(request, out contentData, out contentHash);
            }

            // When DataIsBinary, DataToSign holds base64 of UTF-8 text, which is decoded back to a
            // string.
            string contentDataText = request.DataIsBinary ? Encoding.UTF8.GetString(Convert.FromBase64String(request.DataToSign)) : request.DataToSign;

            // The OID names SHA-1, so each digest is 20 bytes and its base64 text is 28
            // characters.
            IDigestAlgorithm digestAlg = DigestFactory.CreateDigest("1.3.14.3.2.26");

            // Calculate content hash
            contentHash = digestAlg.ComputeDigest(Encoding.UTF8.GetBytes(request.TransactionId));
            // contentHash is the digest of the UTF-8 transaction id, not of the document; Sign
            // fills TransactionId before calling here, so it is never empty on that path.
            string contentHashBase64 = Convert.ToBase64String(contentHash);

            // Create xml signature with prepared signed info
            string contentHashCheck = Convert.ToBase64String(digestAlg.ComputeDigest(Encoding.UTF8.GetBytes(contentHashBase64 + XMLDATAOBJECTID)));

            // Optional: Get the certificate
            CertificateAttributes signingCert = null;

            // The options carry the advanced flag into both CreateXmlSignature and
            // PrepareSignedInfoHash, so the two stay consistent.
            SigningOptions options = new SigningOptions();
            options.AdvancedSignature = (request.Form > SignatureForms.Default);

            if (options.AdvancedSignature)
            {
                // A profile service call; it may return null, in which case the signature is built
                // without certificate data, as on the non-advanced path.
                signingCert = RequestCertificate(request.User, request.Password, request.MobileNumber);
            }

            // The check value is the base64 SHA-1 of the 28-character hash text followed by the
            // fixed identifier.
            Signature xmlSignature = processor.CreateXmlSignature(contentDataText, contentHashBase64, contentHashCheck, options, signingCert);
            // This SignedInfo hash is what Sign sends, base64-encoded, to be signed on the phone;
            // it is computed before the element is appended below.
            byte[] hashToSign = xmlSignature.PrepareSignedInfoHash(options);


            // The signature element is appended to its owner document's root, so the document text
            // below includes it.
            System.Xml.XmlElement xmlElement = xmlSignature.GetXml();
            System.Xml.XmlDocument ownerDocument = xmlSignature.OwnerDocument;

            // Notice: Hash of these data is signed. Calculate digest of the same data when verifying signature
            ownerDocument.DocumentElement.AppendChild(xmlElement);

            // contentData is the whole owner document, signature element included; UpdateSignature
            // later reads it back as contentDataText.
            contentData = Encoding.UTF8.GetBytes(ownerDocument.OuterXml);

            return hashToSign;
        }

        #region SignatureOperator members

        /// <summary>
        /// Called when the service location url has been loaded.
        /// </summary>
        protected override void OnMSSSignUrlChanged()
        {
            // The base handler runs first, then the current URL is copied onto the signature
            // client.
            base.OnMSSSignUrlChanged();

            signatureService.Url = MSSSignUrl;
        }

        /// <summary>
        /// Called when the service location url has been loaded.
        /// </summary>
        protected override void OnMSSQueryUrlChanged()
        {
            // The base handler runs first, then the current URL is copied onto the profile query
            // client.
            base.OnMSSQueryUrlChanged();

            profileQueryService.Url = MSSQueryUrl;
        }

        /// <summary>
        /// Requests the certificate.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="mobileNumber">The mobile number.</param>
        /// <returns></returns>
        public override CertificateAttributes RequestCertificate(string user, string password, string mobileNumber)
        {
            // Stays null when the profile response has no entries or no child elements.
            CertificateAttributes result = null;

            OperatorContext.General.TraceEvent(TraceEventType.Start, (int)LogEventId.RequestCertificateStart, "Operator {0}, user {1}, mobile {2}",
                Name, user, mobileNumber);

            try
            {
                MSS_ProfileReqType req = new MSS_ProfileReqType();
                req.MajorVersion = "1";
                req.MinorVersion = "1";
                req.AP_Info = new MessageAbstractTypeAP_Info();
                req.AP_Info.AP_ID = user;
                req.AP_Info.AP_PWD = password;
                req.AP_Info.Instant = DateTime.Now;
                // Each call gets its own transaction id from the current tick count.
                req.AP_Info.AP_TransID = DateTime.Now.Ticks.ToString();
                req.MSSP_Info = new MessageAbstractTypeMSSP_Info();
                req.MSSP_Info.MSSP_ID = new MeshMemberType();
                req.MSSP_Info.MSSP_ID.DNSName = "";
                req.MobileUser = new MobileUserType();
                // The number is sent unchanged; unlike AveaOperator, a leading zero is not
                // stripped.
                req.MobileUser.MSISDN = mobileNumber;

                // No catch here: service faults reach the caller, and the finally block only logs
                // the stop event.
                MSS_ProfileRespType resp = profileQueryService.MSS_ProfileQuery(req);

                OperatorContext.General.TraceEvent(TraceEventType.Information, (int)LogEventId.Sign, "Service name 'MSS_ProfileQuery', url {0}",
                    profileQueryService.Url);

                // Only the first profile entry is examined.
                if (resp.SignatureProfile != null && resp.SignatureProfile.Length != 0 && resp.SignatureProfile[0].Any != null)
                {
                    string issuer = null;
                    string issuerDer = null;
                    string serial = null;
                    string thumb = null;

                    // Names are matched case-insensitively, unknown elements are ignored, and a
                    // repeated name overwrites the earlier value.
                    foreach (System.Xml.XmlElement item in resp.SignatureProfile[0].Any)
                    {
                        if (item.LocalName.Equals("CertIssuerDN", StringComparison.InvariantCultureIgnoreCase))
                        {
                            issuer = item.InnerText;
                        }
                        else if (item.LocalName.Equals("certIssuerDN-DER", StringComparison.InvariantCultureIgnoreCase))
                        {
                            issuerDer = item.InnerText;
                        }
                        else if (item.LocalName.Equals("CertSerialNumber", StringComparison.InvariantCultureIgnoreCase))
                        {
                            serial = item.InnerText;
                        }
                        else if (item.LocalName.Equals("CertHash", StringComparison.InvariantCultureIgnoreCase))
                        {
                            thumb = item.InnerText;
                        }
                    }

                    // The DER issuer is preferred and base64-decoded; otherwise the text issuer is
                    // used, which is null if neither element was present.
                    if (!string.IsNullOrEmpty(issuerDer))
                    {
                        result = new CertificateAttributes(Convert.FromBase64String(issuerDer), serial, thumb);
                    }
                    else
                    {
                        result = new CertificateAttributes(issuer, serial, thumb);
                    }
                }
            }
            finally
            {
                OperatorContext.General.TraceEvent(TraceEventType.Stop, (int)LogEventId.RequestCertificateStart);
            }

            return result;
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

            // Missing defaults are written back into the caller's request object, so the caller
            // sees them after the call.
            if (string.IsNullOrEmpty(request.DataToSign))
            {
                request.DataToSign = request.TextToDisplay;
            }

            if (string.IsNullOrEmpty(request.TransactionId))
            {
                // This tick-based id is also sent as AP_TransID, and Callback uses it to find the
                // stored message.
                request.TransactionId = DateTime.Now.Ticks.ToString();
            }

            if (string.IsNullOrEmpty(request.Timeout))
            {
                // Falls back to the operator's configured timeout.
                request.Timeout = Timeout.ToString();
            }

            OperatorContext.General.TraceEvent(TraceEventType.Start, (int)LogEventId.SignStart, "Operator {0}, transaction id {1}",
                Name, request.TransactionId);

            try
            {
                DataType messageData = new DataType();
                messageData.Value = request.TextToDisplay;
                messageData.MimeType = "text/plain";
                messageData.Encoding = "UTF-8";

                DataType dataToSign = new DataType();
                dataToSign.MimeType = "application/octet-stream";
                dataToSign.Encoding = "Base64";
                // PrepareHashToSign also fills contentData and contentHash, which CreateResponse
                // and MessageStore use below.
                dataToSign.Value = Convert.ToBase64String(PrepareHashToSign(request, out contentData, out contentHash));

                MSS_SignatureReqType req = new MSS_SignatureReqType();
                req.SignatureProfile = new mssURIType();
                req.SignatureProfile.mssURI = "http://mss.valimo.com#PeakmTest";
                req.DataToBeDisplayed = messageData;
                req.DataToBeSigned = dataToSign;
                // Asynchronous requests use server-to-server mode and carry CallbackUrl as AP_URL;
                // synchronous ones send a null AP_URL.
                req.MessagingMode = request.Async ? MessagingModeType.asynchServerServer : MessagingModeType.synch;
                req.MajorVersion = "1";
                req.MinorVersion = "1";
                req.TimeOut = request.Timeout;
                req.AP_Info = new MessageAbstractTypeAP_Info();
                req.AP_Info.AP_ID = request.User;
                req.AP_Info.AP_PWD = request.Password;
                req.AP_Info.Instant = DateTime.Now;
                req.AP_Info.AP_TransID = request.TransactionId;
                req.AP_Info.AP_URL = request.Async ? CallbackUrl : null;
                req.MSSP_Info = new MessageAbstractTypeMSSP_Info();
                req.MSSP_Info.MSSP_ID = new MeshMemberType();
                req.MSSP_Info.MSSP_ID.DNSName = "";
                req.MobileUser = new MobileUserType();
                // The mobile number is sent as given, with no prefix handling.
                req.MobileUser.MSISDN = request.MobileNumber;
                req.MSS_Format = new mssURIType();
                // Requests an XML signature format, which UpdateSignature converts to CMS or XML
                // output.
                req.MSS_Format.mssURI = "http://uri.valimo.com/TS102204/v1.1.2#Simple-XML-Signature-valimo";

                // Uses the plain MSS_Signature operation, whereas AveaOperator calls
                // MSS_SignatureWithHash.
                MSS_SignatureRespType response = signatureService.MSS_Signature(req);

                OperatorContext.General.TraceEvent(TraceEventType.Information, (int)LogEventId.Sign, "Service name 'MSS_Signature', url {0}",
                    signatureService.Url);

                // A reply with no signature element, as with a pending asynchronous request, gives
                // null data.
                byte[] responseData = response.MSS_Signature != null ? ((byte[])response.MSS_Signature.Item) : null;
                SignatureResponse sigResponse = CreateResponse(request, contentData, contentHash, responseData,
                    response.MSSP_TransID, response.Status.StatusCode.Value);

                if (request.Async)
                {
                    // Only accepted or waiting asynchronous requests are stored, so a callback for
                    // any other request finds no message.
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
                // Any failure in the try block, including service faults, becomes an error
                // response; only the null-request check throws.
                return CreateResponseForException(ex);
            }
            finally
            {
                // Logs the stop event on every path, including failures.
                OperatorContext.General.TraceEvent(TraceEventType.Stop, (int)LogEventId.SignStart);
            }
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
            // The as-cast gives null for a wrong type as well as for null, and both are rejected
            // below.
            MSS_StatusRespType status = parameter as MSS_StatusRespType;

            if (status == null)
            {
                this.OperatorContext.General.TraceEvent(TraceEventType.Error, (int)LogEventId.Callback, "Operator {0}, 'request'is null", this.Name);
                throw new InvalidOperationException("Callback parameter type is invalid");
            }

            // The service echoes the AP_TransID that Sign sent, which is the key the message was
            // stored under.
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

            // Sets the signature and status on the stored message's response object; a missing or
            // non-byte signature gives null.
            message.Response.Signature = status.MSS_Signature != null ? status.MSS_Signature.Item as byte[] : null;
            message.Response.Status.Set(status.Status.StatusCode.Value);

            // The receipt reuses the callback's own AP_Info, MSSP_Info and version fields and
            // carries an empty text message; it is returned to the caller.
            MSS_ReceiptReqType response = new MSS_ReceiptReqType();
            response.MSSP_TransID = message.Response.ResponseId;
            response.MobileUser = new MobileUserType();
            // Uses the number from the original stored request, unchanged.
            response.MobileUser.MSISDN = message.Request.MobileNumber;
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
        #endregion
    }
}
