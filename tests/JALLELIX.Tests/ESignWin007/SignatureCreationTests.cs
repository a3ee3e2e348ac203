using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using JALLELIX.ESign.WinControls;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Tests.Crypto006;
using JALLELIX.Tests.WinForms005;
using JALLELIX.Windows.Forms.Wizard;
using Xunit;

namespace JALLELIX.Tests.ESignWin007
{
	[Collection("WinForms")]
	public class SignatureCreationTests : IClassFixture<TestPki>
	{
		readonly TestPki pki;

		public SignatureCreationTests(TestPki pki)
		{
			this.pki = pki;
		}

		/// <summary>
		/// Behind the licence check: no Signing handler is hooked here, as FileViewer.SignFile
		/// hooks the check.
		/// </summary>
		[Fact]
		public void WizardWalksItsPagesAndCompleteFileSignatureWritesAValidCms()
		{
			byte[] content = Encoding.UTF8.GetBytes("ESignWin007 content");
			string file = Path.Combine(Path.GetTempPath(), "esignwin007-sign.txt");
			File.WriteAllBytes(file, content);
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					SignatureCreation creation = new SignatureCreation();
					creation.Dock = DockStyle.Fill;
					form.Controls.Add(creation);
					form.Show();
					Application.DoEvents();

					creation.InputFilename = file;
					// The certificate comes from a store, which gives its chain to the signature.
					X509CertificateCollectionStore store = new X509CertificateCollectionStore();
					store.Add(pki.Signer.Clone(store));
					store.Add(pki.Root);
					creation.SigningCertificate = store[0];
					Wizard wizard = Ui.Find<Wizard>(creation, "signatureWizard");
					Assert.Equal("page_Initialized", wizard.Page.Name);

					wizard.NextButton.PerformClick();
					Assert.Equal("page_TrackInfo", wizard.Page.Name);
					wizard.NextButton.PerformClick();
					Assert.Equal("page_Finished", wizard.Page.Name);
					Assert.True(wizard.FinishButton.Visible);

					CMSSignedData loaded = new CMSSignedData();
					loaded.Load(ContentInfo.GetInstance(Asn1Object.FromByteArray(creation.SignedData.Save().GetEncoded())));
					using (Stream stream = loaded.Content.Source.CreateNewStream())
					using (MemoryStream copy = new MemoryStream())
					{
						stream.CopyTo(copy);
						Assert.Equal(content, copy.ToArray());
					}
					VerificationOptions options = new VerificationOptions();
					options.Form = SignatureForm.AdvancedSignature;
					options.TrustedCertificates.AddRange(new[] { pki.Root });
					Assert.Equal(SignatureValidity.Valid, loaded[0].Verify(options));
					Assert.NotNull(loaded[0].UnsignedAttributes[JALLELIX.ESign.TrackAttribute.OID]);
				}
			});
		}
	}
}
