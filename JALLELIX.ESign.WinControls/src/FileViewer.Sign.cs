using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using JALLELIX.Security.Cryptography.CMS;
using JALLELIX.Windows.Forms;

namespace JALLELIX.ESign.WinControls
{
  public partial class FileViewer
  {
    /// <summary>
    /// Runs the signing wizard on the opened file(s) and writes each signature beside its file as
    /// &lt;file&gt;.cms (a .cms input is signed again in place).
    /// </summary>
    /// <param name="ignoreLicense">Asked for by the caller; the licence check stays in force
    /// whatever it says.</param>
    /// <param name="skipCompletionPage">Closes the wizard as soon as the signature is made.</param>
    /// <param name="showOnlyHash">The wizard tells that only the hash of the file is signed.</param>
    internal void SignFile(bool ignoreLicense, bool skipCompletionPage, bool showOnlyHash)
    {
      using (SignatureCreationDialog dialog = new SignatureCreationDialog())
      {
        SignatureCreation creation = dialog.Control;

        if (fileNameList != null)
          creation.InputFilenameList = fileNameList;
        if (fileNames != null && fileNames.Length > 1)
          creation.InputFilenames = fileNames;
        else
          creation.InputFilename = fileName;

        creation.TrustedCertificates = new JALLELIX.List<JALLELIX.Security.Cryptography.X509.X509Certificate>(Service.TrustedCertificates);
        creation.Timestamp = Service.ESignSection.Timestamp;
        creation.SetTrackInfo = Service.ESignSection.TrackInformation;
        creation.SkipCompletionPage = skipCompletionPage;
        creation.ShowOnlyHash = showOnlyHash;

        // The licence of the signing certificate is checked for the features of this run before
        // the wizard leaves its first page; a refused licence keeps it there. Then the extension
        // may refuse the signer.
        creation.Signing += delegate(object sender, SigningEventArgs args)
        {
          LicensableObject licensable = new LicensableObject(creation.SigningCertificate, args.Features, Service.ESignSection.LicenseServiceUrl);
          if (!licensable.CheckLicense(dialog))
          {
            args.Cancel = true;
            return;
          }

          bool canSign = true;
          Service.Extension.CanSign(creation.SigningCertificate, ref canSign);
          if (!canSign)
            args.Cancel = true;
        };

        if (dialog.ShowDialog(this) != DialogResult.OK)
          return;

        List<string> inputs = new List<string>();
        List<CMSSignedData> results = new List<CMSSignedData>();
        if (creation.SignedDataList != null)
        {
          inputs.AddRange(creation.InputFilenames);
          results.AddRange(creation.SignedDataList);
        }
        else if (creation.SignedData != null)
        {
          inputs.Add(creation.InputFilename);
          results.Add(creation.SignedData);
        }

        string firstOutput = null;
        try
        {
          for (int i = 0; i < inputs.Count; i++)
          {
            if (results[i] == null)
              continue;

            string input = inputs[i];
            string output = Path.GetExtension(input).Equals(".cms", StringComparison.InvariantCultureIgnoreCase) ? input : input + ".cms";
            using (FileStream stream = new FileStream(output, FileMode.Create, FileAccess.Write))
            {
              results[i].Save(stream);
            }

            if (Service.ESignSection.Base64Output)
              SaveAsBase64(output);

            if (Service.ESignSection.DeleteOriginalAfterSign && output != input)
              File.Delete(input);

            if (firstOutput == null)
              firstOutput = output;
          }
        }
        catch (IOException)
        {
          MessageWindow.ShowLocalized(this,
            "Error_",
            "FileInUse",
            "IOException_Title",
            MessageBoxButtons.OK,
            MessageBoxIcon.Error);
          return;
        }

        if (firstOutput != null)
        {
          // Show the signed file with its signatures.
          Filename = firstOutput;
          OnSignCompleted();
        }
      }
    }
  }
}
