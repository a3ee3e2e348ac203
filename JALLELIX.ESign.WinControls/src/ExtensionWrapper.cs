/*
 * Loads an optional signing extension whose type name comes from the service's configuration
 * section, and connects it to the service's commands, toolbar and signing checks. The constructor
 * creates the extension by reflection and records any failure in flags that Initialize later
 * reports to an owner window. If the extension provides command bindings, they are added to the
 * service, and a band item is built for each command the service's band items lack. OpenToSign and
 * CanSign pass their work to the extension and return false when none is loaded, leaving the
 * caller's canSign value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using MergeAction = JALLELIX.Windows.Forms.Commands.MergeAction;
using JALLELIX.Security.Cryptography.CMS;
using Org.BouncyCastle.Asn1.Cms;
using System.IO;
using JALLELIX.Security.Cryptography.X509;

namespace JALLELIX.ESign.WinControls
{
  internal class ExtensionWrapper
  {
    private Service              service;
    private ISignExtension       extension;
    private JALLELIX.List<CommandBarItem> bandItems = new JALLELIX.List<CommandBarItem>();
    /// <summary>
    /// Set when the type name cannot be resolved or the instance cannot be created; wrongTypeError
    /// instead marks a created object that does not implement ISignExtension.
    /// </summary>
    private Boolean              creatingError;
    private Boolean              wrongTypeError;
    private Boolean              hasOpenCommand;
    private Boolean              hasSettingsCommand;

    public ExtensionWrapper(Service service)
    {
      this.service = service;
      if (!String.IsNullOrEmpty(service.ESignSection.ExtensionType))
      {
        try
        {
          Type extensionType = Type.GetType(service.ESignSection.ExtensionType, true);
          this.extension = Activator.CreateInstance(extensionType) as ISignExtension;
          this.wrongTypeError = extension == null;
        }
        catch
        {
          creatingError = true;
        }
      }
      // When no extension was created, or it supplies no bindings, nothing is merged and BandItems
      // stays empty.
      ICommandBindingsProvider provider = this.extension as ICommandBindingsProvider;
      if (provider != null)
      {
        // New items get merge indexes starting at 3, and only the first item added begins a group,
        // e.g. three new commands get indexes 3, 4 and 5.
        Int32 mergeIndex = 3;
        List<CommandBarItem> list = new List<CommandBarItem>(service.BandItems);
        foreach (CommandBinding binding in provider.CommandBindings)
        {
          service.CommandBindings.Add(binding);
          if (binding.Command == CommandStore.Open.Name)
          {
            hasOpenCommand = true;
          }
          else if (binding.Command == Commands.Settings.Name)
          {
            hasSettingsCommand = true;
          }
          // A command already shown in the service's band items still gets its binding but no
          // second item.
          if (!list.Exists(delegate(CommandBarItem item) { return item.Command == binding.Command; }))
          {
            CommandBarItem item = new CommandBarItem(binding.Command);
            item.MergeAction = MergeAction.Insert;
            item.BeginGroup = mergeIndex == 3;
            item.MergeIndex = mergeIndex++;
            this.bandItems.Add(item);
          }
        }
      }
    }

    public IEnumerable<CommandBarItem> BandItems
    {
      get
      {
        return bandItems;
      }
    }

    public Boolean HasOpenCommand
    {
      get
      {
        return this.hasOpenCommand;
      }
    }

    public Boolean HasSettingsCommand
    {
      get
      {
        return this.hasSettingsCommand;
      }
    }

    /// <summary>
    /// Shows at most one message, with a creation failure taking precedence over a wrong type; the
    /// extension is initialized only when neither flag is set.
    /// </summary>
    public void Initialize(IWin32Window owner)
    {
      if (this.creatingError)
      {
        MessageWindow.ShowLocalized(owner, "Error_", "CreatingExtension", "CreatingExtension_Title", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      else if (this.wrongTypeError)
      {
        MessageWindow.ShowLocalized(owner, "Error_", "WrongExtensionType", "WrongExtensionType_Title", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      else if (this.extension != null)
      {
        this.extension.Initialize(owner);
      }
    }

    public void Dispose()
    {
      if (this.extension != null)
      {
        this.extension.Dispose();
      }
    }

    /// <summary>
    /// The return value tells whether an extension handled the request, and canSign is overwritten
    /// only in that case. A .cms file is unpacked so the extension receives the embedded content
    /// and the certificates carried in the CMS structure; any other file is passed whole with an
    /// empty chain.
    /// </summary>
    public Boolean OpenToSign(String fileName, ref Boolean canSign)
    {
      Boolean retVal = false;
      if (this.extension != null)
      {
        retVal = true;
        Byte[] content = null;
        Byte[] fileContent = File.ReadAllBytes(fileName);
        JALLELIX.List<X509Certificate2> chain = new JALLELIX.List<X509Certificate2>();
        if (Path.GetExtension(fileName).Equals(".cms", StringComparison.InvariantCultureIgnoreCase))
        {
          CMSSignedData csd = new CMSSignedData();
          csd.Load(new MemoryStream(fileContent));
          using (Stream contentStream = csd.Content.Source.CreateNewStream())
          {
            using (MemoryStream ms = new MemoryStream())
            {
              this.service.CopyStream(contentStream, ms);
              content = ms.ToArray();
            }
          }
          foreach (JALLELIX.Security.Cryptography.X509.X509Certificate certificate in csd.Certificates)
          {
            chain.Add(new X509Certificate2(certificate.GetEncoded()));
          }
        }
        else
        {
          content = fileContent;
        }
        canSign = this.extension.OpenToSign(fileName, content, chain.ToArray());
      }
      return retVal;
    }

    /// <summary>
    /// Follows the same pattern as OpenToSign; a null signer reaches the extension as a null
    /// certificate.
    /// </summary>
    public Boolean CanSign(JALLELIX.Security.Cryptography.X509.X509Certificate signer, ref Boolean canSign)
    {
      Boolean retVal = false;
      if (this.extension != null)
      {
        retVal = true;
        X509Certificate2 cert = null;
        if (signer != null)
        {
          cert = new X509Certificate2(signer.GetEncoded());
        }
        canSign = this.extension.CanSign(cert);
      }
      return retVal;
    }

    public void Close()
    {
      if (this.extension != null)
      {
        this.extension.Close();
      }
    }
  }
}
