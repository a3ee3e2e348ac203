/*
 * Shared base for mobile signature operators. Subclasses supply certificate lookup, signing and
 * callback handling, while the base prepares the bytes to sign, finishes returned CMS signatures
 * and builds responses. PrepareHashToSign turns a request's data into content data, a content hash
 * and the value actually signed, and CalculateThumbprint formats that value as hex. CreateResponse
 * runs UpdateSignature to attach content and verify, then fills in the signer's details from the
 * certificate. QueryStatus looks up a stored Message by transaction id, checks credentials,
 * response id and age, and asks the subclass for a signature only when none is stored yet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;

using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.Asn1;
using JALLELIX.Security.Cryptography.Asn1.Cms;
using JALLELIX.Security.Cryptography.Asn1.PKCS;
using JALLELIX.Security.Cryptography.Asn1.TimeStamp;
using JALLELIX.Security.Cryptography.Asn1.X509;
using JALLELIX.Security.Cryptography.CertificateRevocationList;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.Encodings;
using JALLELIX.Security.Cryptography.Operator;
using System.Net;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

namespace JALLELIX.Security.Cryptography.Mobile
{
    /// <summary>
    /// Event data holding the operator name and request; as a CancelEventArgs it lets a handler set
    /// Cancel.
    /// </summary>
    public class SignExecutingEventArgs : CancelEventArgs
    {
        string operatorName;
        SignatureRequest request;

        public SignExecutingEventArgs(string operatorName, SignatureRequest request)
        {
            this.operatorName = operatorName;
            this.request = request;
        }

        public string OperatorName
        {
            get { return operatorName; }
        }

        public SignatureRequest Request
        {
            get { return request; }
        }
    }

    /// <summary>
    /// Event data holding the operator name and the Status of a signing that failed.
    /// </summary>
    public class SignFailedEventArgs : EventArgs
    {
        string operatorName;
        Status status;

        public SignFailedEventArgs(string operatorName, Status status)
        {
            this.operatorName = operatorName;
            this.status = status;
        }

        public string OperatorName
        {
            get { return operatorName; }
        }

        public Status Status
        {
            get { return status; }
        }
    }

    /// <summary>
    /// Signature format URIs kept as string constants.
    /// </summary>
    class SignatureFormats
    {
        public const string ValimoXmlSig = "http://uri.valimo.com/TS102204/v1.1.2#Simple-XML-Signature-valimo";
        public const string Pkcs7 = "http://uri.etsi.org/TS102204/v1.1.2#PKCS7";
        public const string XmlDSig = "http://uri.valimo.com/TS102204/v1.1.2#XML-Signature";
        public const string Cms = "http://uri.etsi.org/TS102204/v1.1.2#CMS";
    }

    public abstract class SignatureOperatorBase : ISignatureOperator
    {
        private string name;
        private string mSSSignUrl;
        private string mSSStatusUrl;
        private string mSSQueryUrl;

        public abstract CertificateAttributes RequestCertificate(string user, string password, string mobileNumber);
        public abstract SignatureResponse Sign(SignatureRequest request);
        public abstract object Callback(object parameter);

        /// <summary>
        /// Subject fields read from the signer certificate. CreateResponse maps result indexes 0 to
        /// 3 onto CommonName, SerialNumber, Email and PlaceOfBirth, so this order must match.
        /// </summary>
        private DerObjectIdentifier[] subjectOids = new DerObjectIdentifier[] {    X509Name.CN, X509Name.SerialNumber, X509Name.EmailAddress, X509Name.PlaceOfBirth    };
        /// <summary>
        /// One processor instance, shared by every call on this operator, for loading CMS data,
        /// generating signed attributes and verifying.
        /// </summary>
        internal readonly SignatureProcessor processor = new SignatureProcessor();
        /// <summary>
        /// These initial values must stay equal to the DefaultValue attributes on the matching
        /// properties.
        /// </summary>
        private int timeout = 200;
        private string timestampUrl = "http://zd.e-guven.com/TSS/HttpTspServer";
        private bool verifySignature = true;
        private X509CertificateCollectionStore trustedCertificates = new X509CertificateCollectionStore();

        public SignatureOperatorBase(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Maps an exception to a failed response. SOAP faults are matched by text in their full
        /// string form: a suspended client gives UnknownClient, and an unconfigured client or a bad
        /// password gives UnauthorizedAccess. Every other case, including other SOAP faults, keeps
        /// the exception text as the status detail with a VAL, NET or GEN prefix.
        /// </summary>
        internal static SignatureResponse CreateResponseForException(Exception ex)
        {
            string detail = null;
            if (ex is SoapException)
            {
                detail = String.Format("VAL = {0}", ex);
                if (detail.IndexOf("is suspended, access denied") >= 0)
                    return CreateResponseForStatus(StatusCode.UnknownClient);
                if (detail.IndexOf("is not configured to MSSP, denying access") >= 0 ||
                    detail.IndexOf("gave a bad password, denying access") >= 0)
                    return CreateResponseForStatus(StatusCode.UnauthorizedAccess);
            }
            else if (ex is WebException)
                detail = String.Format("NET = {0}", ex);
            else
                detail = String.Format("GEN = {0}", ex);
            return CreateResponseForStatus(detail);
        }

        internal static SignatureResponse CreateResponseForStatus(StatusCode code)
        {
            SignatureResponse result = new SignatureResponse();
            result.Status.Set(code);
            return result;
        }

        internal static SignatureResponse CreateResponseForStatus(string detail)
        {
            SignatureResponse result = new SignatureResponse();
            result.Status.Set(detail);
            return result;
        }

        /// <summary>
        /// Copies the stream into a byte array in 8000-byte chunks; the loop ends as soon as a read
        /// returns fewer than 8000 bytes, and the stream is disposed afterwards.
        /// </summary>
        protected byte[] FromStreamSource(IStreamSource source)
        {
            byte[] result = null;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (Stream inputStream = source.CreateNewStream())
                {
                    int bufferSize = 8000, readed = bufferSize;
                    byte[] buffer = new byte[bufferSize];
                    while (readed == bufferSize)
                    {
                        readed = inputStream.Read(buffer, 0, bufferSize);
                        memoryStream.Write(buffer, 0, readed);
                    }
                }
                result = memoryStream.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Works out the value that will actually be signed, and returns the content and its hash
        /// as out values for building the response later.
        /// </summary>
        protected virtual byte[] PrepareHashToSign(SignatureRequest request, out byte[] contentData, out byte[] contentHash)
        {
            // Binary data arrives as Base64; text data is signed as its UTF-8 bytes.
            byte[] buffer = request.DataIsBinary ?
                Convert.FromBase64String(request.DataToSign) : Encoding.UTF8.GetBytes(request.DataToSign);
            IDigestAlgorithm digest = DigestFactory.CreateDigest("1.3.14.3.2.26");
            // Hash input is taken as a hash that is already computed, so no content is kept. Data
            // is hashed here. Cms pulls the encapsulated content out of the given signed data and
            // hashes that.
            if (request.ContentType == ContentType.Hash)
            {
                contentData = null;
                contentHash = buffer;
            }
            else if (request.ContentType == ContentType.Data)
            {
                contentData = buffer;
                contentHash = digest.ComputeDigest(buffer);
            }
            else if (request.ContentType == ContentType.Cms)
            {
                CMSSignedData signedData = processor.LoadSignedData(buffer);
                contentData = FromStreamSource(signedData.Content.Source);
                contentHash = digest.ComputeDigest(contentData);
            }
            else
            {
                // Any other content type is rejected before a certificate is requested.
                throw new NotSupportedException(request.ContentType.ToString());
            }

            byte[] dataToSign = null;
            // With a signature form, the signed value is the digest of the DER-encoded signed
            // attribute set, which needs the signer's certificate first. Without a form, the
            // content hash is signed directly.
            if (request.Form != SignatureForms.None)
            {
                CertificateAttributes certificate = this.RequestCertificate(request.User, request.Password, request.MobileNumber);
                if (certificate == null)
                {
                    // A missing certificate stops preparation with a general exception.
                    throw new Exception(String.Format("Certificate of '{0}' number not found", request.MobileNumber));
                }

                AttributeTable signedAttributes = processor.GenerateSignedAttributes(certificate, contentHash);
                dataToSign = digest.ComputeDigest(signedAttributes.ToAsn1Set().GetDerEncoded());
            }
            else
            {
                dataToSign = contentHash;
            }
            return dataToSign;
        }

        /// <summary>
        /// Finishes a returned CMS signature and reports whether it verifies. signatureData is
        /// replaced when content gets attached, so callers must use the updated value.
        /// </summary>
        protected virtual bool UpdateSignature(byte[] contentData, byte[] contentHash,
            SignatureForms signatureForm, ContentType contentType, ref byte[] signatureData, out X509Certificate signerCertificate)
        {
            CMSSignedData signedData = new CMSSignedData();
            signedData.Load(ContentInfo.GetInstance(signatureData));

            // If the signature came back detached and the content is known, the content is
            // embedded and the DER encoding is rebuilt. For ContentType.Hash, contentData is null,
            // so the signature stays detached.
            if (!signedData.Content.HasData && contentData != null)
            {
                signedData.SetDataSource(new BufferSource(contentData));
                signedData.Content.Detached = false;
                signatureData = signedData.Save().GetDerEncoded();
            }

            // The first certificate in the CMS is taken as the signer's certificate.
            signerCertificate = signedData.Certificates[0];

            // Verification is skipped and success is reported when VerifySignature is off or no
            // content is embedded; signatures made over a form are verified as External.
            bool verifyResult = true;
            if (VerifySignature && signedData.Content.HasData)
            {
                SignatureForm form = signatureForm != SignatureForms.None ? SignatureForm.External : SignatureForm.None;
                verifyResult = processor.VerifyCms(signedData, form, TrustedCertificates);
            }
            return verifyResult;
        }

        /// <summary>
        /// Builds the client response from a stored or new signature. Without signature data the
        /// response carries only the ids and the given status; with it, the status becomes
        /// Signature_Ok or InvalidSignature.
        /// </summary>
        protected SignatureResponse CreateResponse(SignatureRequest request, byte[] contentData, byte[] contentHash, byte[] signatureData,
            string responseId, string responseStatus)
        {
            // Start and Stop trace events with id 100005 bracket the work; the finally block logs
            // Stop even when an exception is thrown.
            OperatorContext.General.TraceEvent(TraceEventType.Start, 100005);
            try
            {
                SignatureResponse result = new SignatureResponse();
                result.TransactionId = request.TransactionId;
                result.ResponseId = responseId;
                result.Status.Set(responseStatus);
                if (signatureData != null)
                {
                    X509Certificate signerCertificate = null;
                    if (UpdateSignature(contentData, contentHash, request.Form, request.ContentType, ref signatureData, out signerCertificate))
                    {
                        result.Status.Set(StatusCode.Signature_Ok);
                    }
                    else
                    {
                        result.Status.Set(StatusCode.InvalidSignature);
                    }

                    // For a Cms request, the returned signer info and its certificates are added
                    // to the request's own signed data, so the response holds the request's signed
                    // data with the new signature added.
                    if (request.ContentType == ContentType.Cms)
                    {
                        //Shell the whole Cms, with certs and so on.
                        CMSSignedData responseSignData = processor.LoadSignedData(signatureData);

                        CMSSignedData requestSignData = processor.LoadSignedData(request.DataToSign);
                        requestSignData.Certificates.AddRange(responseSignData.Certificates);
                        requestSignData.AddSignature().Load(responseSignData[0].Save());
                        signatureData = requestSignData.Save().GetDerEncoded();
                    }

                    string[] info = processor.ExtractCertificateFieldsFromCms(signerCertificate, subjectOids);
                    result.CommonName = info[0];
                    result.SerialNumber = info[1];
                    result.Email = info[2];
                    result.PlaceOfBirth = info[3];
                    // The signature handed back is the finished form, with content attached or
                    // merged as above.
                    result.Signature = signatureData;
                }
                return result;
            }
            finally
            {
                OperatorContext.General.TraceEvent(TraceEventType.Stop, 100005, "Response status {0}", responseStatus);
            }
        }

        /// <summary>
        /// Turns a hash into display hex, reading ThumbprintFormat as "padding;offset;length".
        /// Padding is the number of bytes before each space; offset and length cut the hex string.
        /// A part that does not parse becomes 0, because TryParse sets its output to 0 on failure.
        /// </summary>
        virtual protected string FormatThumbprint(byte[] hash)
        {
            int padding = 2, offset = 0, length = -1;
            if (!string.IsNullOrEmpty(ThumbprintFormat))
            {
                string[] format = ThumbprintFormat.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                int.TryParse(format[0], out padding);
                if (format.Length > 1)
                {
                    int.TryParse(format[1], out offset);
                    if (format.Length > 2)
                        int.TryParse(format[2], out length);
                }
            }

            // Example: bytes AB CD EF with padding 2 give "abcd ef"; the format "2;1;4" then
            // yields "bcd ".
            string thumbprintHex = CalculateHexadecimal(hash, padding);
            if (length != -1)
                return thumbprintHex.Substring(offset, length);
            else
                return thumbprintHex.Substring(offset);
        }

        /// <summary>
        /// Writes lower-case hex for each byte, with a space after every padding-th byte; a padding
        /// of 0 or less gives no spaces. A trailing space appears when the byte count is a multiple
        /// of padding.
        /// </summary>
        private string CalculateHexadecimal(byte[] data, int padding)
        {
            string result = "";
            for (int i = 0; i < data.Length; i++)
            {
                result += String.Format("{0:x2}", data[i]);
                if (padding > 0 && (i + 1) % padding == 0)
                    result += " ";
            }
            return result;
        }


        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Each URL setter calls a virtual hook that does nothing here; subclasses may override it
        /// to react to the new value.
        /// </summary>
        public string MSSSignUrl
        {
            get { return mSSSignUrl; }
            set
            {
                mSSSignUrl = value;
                OnMSSSignUrlChanged();
            }
        }

        protected virtual void OnMSSSignUrlChanged()
        {
        }

        public string MSSStatusUrl
        {
            get { return mSSStatusUrl; }
            set
            {
                mSSStatusUrl = value;
                OnMSSStatusUrlChanged();
            }
        }
        protected virtual void OnMSSStatusUrlChanged()
        {
        }

        public string MSSQueryUrl
        {
            get { return mSSQueryUrl; }
            set
            {
                mSSQueryUrl = value;
                OnMSSQueryUrlChanged();
            }
        }
        protected virtual void OnMSSQueryUrlChanged()
        {
        }

        public string CallbackUrl { get; set; }

        [DefaultValue(200)]
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        [DefaultValue("http://zd.e-guven.com/TSS/HttpTspServer")]
        public string TimestampUrl
        {
            get { return timestampUrl; }
            set { timestampUrl = value; }
        }

        public string ThumbprintFormat { get; set; }

        [DefaultValue(true)]
        public bool VerifySignature
        {
            get { return verifySignature; }
            set { verifySignature = value; }
        }

        /// <summary>
        /// Read-only reference: callers add trusted certificates to this one store, and
        /// UpdateSignature passes it to verification.
        /// </summary>
        public X509CertificateCollectionStore TrustedCertificates
        {
            get { return trustedCertificates; }
        }

        /// <summary>
        /// Checks run in a fixed order: unknown transaction, mismatched user or password,
        /// mismatched response id, then expiry. Each check returns its own status before any
        /// signature work is done.
        /// </summary>
        public SignatureResponse QueryStatus(StatusRequest request)
        {
            if (request == null)
                throw new ArgumentNullException("request");
            OperatorContext.General.TraceEvent(TraceEventType.Start, 100002, "Operator {0}, user {1}, transaction id {2}", Name, request.User, request.TransactionId);
            try
            {
                // A null entry from the store is treated as an unknown transaction.
                Message message = MessageStore.Instance[request.TransactionId];
                if (message == null)
                    return CreateResponseForStatus(StatusCode.UnknownTransaction);

                if (request.User != message.Request.User || request.Password != message.Request.Password)
                    return CreateResponseForStatus(StatusCode.UnauthorizedAccess);

                if (request.ResponseId != message.Response.ResponseId)
                    return CreateResponseForStatus(StatusCode.UnknownResponse);

                // The stored request timeout is read as seconds. For example, "120" on a message
                // created at 10:00:00 gives Timeout after 10:02:00. A parse failure here is
                // outside the inner catch and reaches the caller.
                TimeSpan requestTimeout = TimeSpan.FromSeconds(double.Parse(message.Request.Timeout));
                if (message.CreateDate.Add(requestTimeout) < DateTime.Now)
                    return CreateResponseForStatus(StatusCode.Timeout);

                byte[] sig = message.Response.Signature;
                string status = message.Response.Status.Detail;
                try
                {
                    // Only an unsigned message asks the subclass for a status and signature; a
                    // stored signature is reused together with its stored status detail.
                    if (sig == null)
                        status = this.QueryStatus(request, out sig);

                    return CreateResponse(message.Request, message.ContentData, message.ContentHash, sig, request.ResponseId, status);
                }
                catch (Exception ex)
                {
                    // Failures while querying or finishing the signature become a status response
                    // instead of an exception.
                    return SignatureOperatorBase.CreateResponseForException(ex);
                }
            }
            finally
            {
                OperatorContext.General.TraceEvent(TraceEventType.Stop, 100002);
            }
        }

        /// <summary>
        /// Default for operators that do not poll: it reports Waiting with no signature, so
        /// CreateResponse returns only ids and status.
        /// </summary>
        protected virtual string QueryStatus(StatusRequest request, out byte[] signatureData)
        {
            signatureData = null;
            return StatusCode.Waiting.ToString();
        }

        /// <summary>
        /// Produces the same bytes that signing would use, formatted by FormatThumbprint. With a
        /// signature form this requests the certificate, so it carries the same cost and failures
        /// as preparing a signature.
        /// </summary>
        public virtual string CalculateThumbprint(SignatureRequest request)
        {
            if (request == null)
                throw new ArgumentNullException("request");
            OperatorContext.General.TraceEvent(TraceEventType.Start, 100008, "Operator {0}, user {1}, transaction id {2}", Name, request.User, request.TransactionId);
            try
            {
                byte[] contentHash = null, contentData = null;
                byte[] dataToSign = PrepareHashToSign(request, out contentData, out contentHash);
                return FormatThumbprint(dataToSign);
            }
            finally
            {
                OperatorContext.General.TraceEvent(TraceEventType.Stop, 100008);
            }
        }

    }

}
