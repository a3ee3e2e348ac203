/*
 * Drives the SignatureCreation control in a live form on the UI thread. The first test registers
 * the SoftHSM2 module in the shared Service's PKCS#11 library table, picks the token's
 * certificate, and walks the wizard through the PIN page to the finished page. It then re-parses
 * the resulting CMS from its encoding and verifies the parsed copy against the token certificate.
 * The second test checks that the countersign check box follows the type of the input file. Both
 * the library registration and the wizard's PKCS#11 store are undone in finally blocks, so later
 * SoftHSM2 tests can load the module again.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using JALLELIX.ESign.WinControls;
using JALLELIX.Security.Cryptography;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Security.Cryptography.X509.Store;
using JALLELIX.Tests.Pkcs11Tokens;
using JALLELIX.Tests.WinForms;
using JALLELIX.Windows.Forms.Wizard;
using Xunit;

namespace JALLELIX.Tests.ESignScreens
{
	/// <summary>
	/// Tests in the same xUnit collection never run in parallel, so no other SoftHSM2 test holds
	/// the module while this class uses it.
	/// </summary>
	[Collection("SoftHSM2")]
	public class SignatureCreationTests : IClassFixture<SoftHsmToken>
	{
		/// <summary>
		/// One token is shared by both tests; its Certificate is the one expected from the chooser
		/// and trusted at verification.
		/// </summary>
		readonly SoftHsmToken token;

		public SignatureCreationTests(SoftHsmToken token)
		{
			this.token = token;
		}

		/// <summary>
		/// Behind the licence check (FileViewer.SignFile hooks it; no Signing handler here): the
		/// certificate is chosen from the PKCS#11 store of the configured SoftHSM2 library, its
		/// PIN is asked on its page, and the token signs.
		/// </summary>
		[Fact]
		public void WizardWalksItsPagesAndCompleteFileSignatureWritesAValidCms()
		{
			byte[] content = Encoding.UTF8.GetBytes("ESignScreens content");
			string file = Path.Combine(Path.GetTempPath(), "esignscreens-sign.txt");
			// The fixed temp name is overwritten on every run.
			File.WriteAllBytes(file, content);
			Service service = ServiceContainer.Get<Service>();
			// The Service is process-wide, so this entry is what lets the certificate chooser see
			// the SoftHSM2 module; the outer finally removes it again whatever the outcome.
			service.ESignSection.PKCS11Libraries["SoftHSM2"] = SoftHsmToken.Module;
			// It is assigned inside the UI delegate and read after Ui.Run has returned.
			CMSSignedData signed = null;
			try
			{
				Ui.Run(() =>
				{
					using (Form form = new Form())
					{
						SignatureCreation creation = new SignatureCreation();
						creation.Dock = DockStyle.Fill;
						form.Controls.Add(creation);
						form.Show();
						// Pending messages are processed so the shown form and its controls exist
						// before the test drives them.
						Application.DoEvents();
						try
						{
							creation.InputFilename = file;
							// The handler is registered before the click because the chooser opens
							// as a dialog; accepting its default selection must yield the token's
							// certificate, as the next assertion checks.
							Ui.WhenShown(f => f.Text == "Select a certificate", f => f.DialogResult = DialogResult.OK);
							Ui.Find<Button>(creation, "btn_Choose").PerformClick();
							Assert.Equal(token.Certificate, creation.SigningCertificate);

							Wizard wizard = Ui.Find<Wizard>(creation, "signatureWizard");
							// The wizard's page order is track info, then PIN code, then finished;
							// each Next moves one page.
							wizard.NextButton.PerformClick();
							Assert.Equal("page_TrackInfo", wizard.Page.Name);
							wizard.NextButton.PerformClick();
							Assert.Equal("page_PinCode", wizard.Page.Name);
							// The PIN is typed before the Next that makes the token sign.
							Ui.Find<TextBox>(creation, "txt_PinCode").Text = SoftHsmToken.Pin;
							wizard.NextButton.PerformClick();
							Assert.Equal("page_Finished", wizard.Page.Name);
							Assert.True(wizard.FinishButton.Visible);
							// It is read while the control still exists, before the form is
							// disposed.
							signed = creation.SignedData;
						}
						finally
						{
							// The wizard's store keeps the library loaded; the other SoftHSM2 tests need it released.
							((Pkcs11Store)typeof(SignatureCreation).GetField("store", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(creation)).Clear();
						}
					}
				});
			}
			finally
			{
				service.ESignSection.PKCS11Libraries.Remove("SoftHSM2");
			}

			CMSSignedData loaded = new CMSSignedData();
			// The data is saved, encoded, and parsed back, so everything checked below comes from
			// the encoding and not from the in-memory object.
			loaded.Load(ContentInfo.GetInstance(Asn1Object.FromByteArray(signed.Save().GetEncoded())));
			using (Stream stream = loaded.Content.Source.CreateNewStream())
			using (MemoryStream copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				Assert.Equal(content, copy.ToArray());
			}
			VerificationOptions options = new VerificationOptions();
			// Only the token certificate is trusted, so Valid means the chain ends at it.
			options.Form = SignatureForm.AdvancedSignature;
			options.TrustedCertificates.AddRange(new[] { token.Certificate });
			Assert.Equal(SignatureValidity.Valid, loaded[0].Verify(options));
			// The track-info page leaves an unsigned attribute under TrackAttribute.OID on the
			// first signer.
			Assert.NotNull(loaded[0].UnsignedAttributes[JALLELIX.ESign.TrackAttribute.OID]);
		}

		/// <summary>
		/// A .cms input can be countersigned; browsing from it to a plain file turns
		/// countersigning off again.
		/// </summary>
		[Fact]
		public void BrowsingFromACmsToAPlainFileTurnsCountersigningOff()
		{
			string file = Path.Combine(Path.GetTempPath(), "esignscreens-browse.txt");
			File.WriteAllText(file, "ESignScreens content");
			CMSSignedData cms = new CMSSignedData();
			// A CMS with the file's bytes as content and no signer is enough for the control to
			// treat the .cms input as countersignable.
			cms.SetDataSource(new BufferSource(File.ReadAllBytes(file)));
			File.WriteAllBytes(file + ".cms", cms.Save().GetEncoded());
			Ui.Run(() =>
			{
				using (Form form = new Form())
				{
					SignatureCreation creation = new SignatureCreation();
					form.Controls.Add(creation);
					form.Show();
					Application.DoEvents();
					creation.InputFilename = file + ".cms";
					CheckBox counterSign = Ui.Find<CheckBox>(creation, "ckb_CounterSign");
					Assert.True(counterSign.Enabled);
					// The box is checked first, so the test can see it cleared as well as
					// disabled.
					counterSign.Checked = true;

					// As the control's browse button sets it.
					Ui.Find<SigningFileControl>(creation, "signingFileControl").Filename = file;
					// Setting the child control's Filename reaches the creation control's
					// InputFilename.
					Assert.Equal(file, creation.InputFilename);
					Assert.False(counterSign.Enabled);
					Assert.False(counterSign.Checked);
				}
			});
		}
	}
}
