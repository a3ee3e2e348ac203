/*
 * Shows a chosen file's properties and content and, for .cms files, signature verification and
 * tracking details. It also binds Open, Sign, Extract, Send, Settings and Contents commands whose
 * availability follows the loaded file. Setting Filename first closes any file the extension holds
 * open for signing, then reloads through LoadFile once the handle exists. LoadFile resets and
 * recomputes the isFileValidTo flags that the command QueryState handlers read at query time. On
 * load, settings style the panels, the commands are registered, and then command-line switches are
 * handled on a pool thread that marshals back to the UI thread. Dispose saves the splitter
 * position to the configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.ESign.WinControls
{
  /// <summary>
  /// Display the content of the file and instructions how to ope/sign/extract/send
  /// the file.
  /// </summary>
  /// <remarks>
  /// This control can be customized by using these it's properties: <see cref="JALLELIX.ESign.WinControls.FileViewer.Filename"/>,
  /// <see cref="JALLELIX.ESign.WinControls.FileViewer.Filenames"/> and <see cref="JALLELIX.ESign.WinControls.FileViewer.Filenamelist"/>.
  /// </remarks>
  public partial class FileViewer : UserControlBase, ICommandBindingsProvider
  {
    /// <summary>
    /// Every LoadFile call clears and recomputes these three flags, and the Sign, Extract and Send
    /// QueryState handlers read them; isFileValidToSign also tells OnFilenameChanging whether the
    /// extension has a file to close.
    /// </summary>
    private bool isFileValidToSign;
    private bool isFileValidToExtract;
    private bool isFileValidToSend;
    /// <summary>
    /// Both stay false until InitializeControls reads the EnableFileContentViewer and
    /// EnableFileContentForSigning settings during OnLoad; isEnabledForSignature is additionally
    /// ANDed with isEnabled.
    /// </summary>
    private bool isEnabled;
    private bool isEnabledForSignature;
    /// <summary>
    /// Set only when a -moniker switch is processed, which keeps the opened Moniker referenced by
    /// the control.
    /// </summary>
    private Moniker moniker;
    private string fileName;
    private string[] fileNames;
    private string[] fileNameList;

    public FileViewer()
      : base()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Returns the signing help page whenever a file name is set, even if that file failed to load,
    /// and the opening help page otherwise.
    /// </summary>
    public override string HelpPage
    {
      get
      {
        if (!string.IsNullOrEmpty(fileName)) return "HowToMakeAdvancedSignature.html";
        return "HowToOpenFile.html";
      }
    }

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    /// <value>The name of the file.</value>
    [Browsable(false)]
    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Localizable(false)]
    public string Filename
    {
      get { return fileName; }
      // Closing runs before the new name is stored, so the extension releases the previous file;
      // assigning the same name again still closes and reloads it.
      set
      {
        OnFilenameChanging();
        fileName = value;
        OnFilenameChanged();
      }
    }

    /// <summary>
    /// Gets or sets the filenames.
    /// </summary>
    /// <value>The filenames.</value>
    [Browsable(false)]
    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Localizable(false)]
    public string[] Filenames
    {
      get { return fileNames; }
      set
      {
        // Only the first entry becomes Filename. A null or empty array is stored but leaves
        // Filename and the display unchanged.
        fileNames = value;
        if ((fileNames != null) && (Filenames.Length > 0))
          Filename = Filenames[0];
      }
    }

    /// <summary>
    /// Gets or sets the filenamelist.
    /// In the current release, this property does not have any uses.
    /// </summary>
    /// <value>The filenamelist.</value>
    [Browsable(false)]
    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Localizable(false)]
    public string[] Filenamelist
    {
      get { return fileNameList; }
      set { fileNameList = value; }
    }

    /// <summary>
    /// Closes only when the previous load left the file signable, which is the case in which
    /// LoadFile called OpenToSign.
    /// </summary>
    protected virtual void OnFilenameChanging()
    {
      // close the file if it is already opened.
      if (isFileValidToSign) Service.Extension.Close();
    }

    public event EventHandler FilenameChanged;
    /// <summary>
    /// Before the window handle exists the name is only stored, not displayed; FilenameChanged is
    /// raised in both cases.
    /// </summary>
    protected virtual void OnFilenameChanged()
    {
      // check whether the handle has been created.
      if (this.IsHandleCreated)
        LoadFile(fileName);
      // fire the event handler
      if (FilenameChanged != null)
        FilenameChanged(this, EventArgs.Empty);
    }

    public event EventHandler SignCompleted;
    protected virtual void OnSignCompleted()
    {
      if (SignCompleted != null)
        SignCompleted(this, EventArgs.Empty);
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.UserControl.Load"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      // InitializeControls runs before InitializeCommands, so isEnabled and isEnabledForSignature
      // are set before any file is loaded through the bindings or the command line.
      base.OnLoad(e);
      // Register commands.
      InitializeControls();
      InitializeCommands();
      // Queued last so that switches are handled after OnLoad returns, when the bindings exist;
      // ExecuteCommandArguments then re-enters on the UI thread through Invoke.
      ThreadPool.QueueUserWorkItem(ExecuteCommandArguments, null);
    }

    /// <summary>
    /// Called from Dispose. The empty catch lets disposal continue when saving the configuration
    /// fails.
    /// </summary>
    protected virtual void OnUnload()
    {
      // Dispose any controls that must be closed immediately
      // after we are done (disclaimer dialog forms)
      Service.Extension.Dispose();

      try
      {
        // Stores the value that InitializeControls parses back on the next start.
        Service.ESignSection.Settings["pnl_Main.SplitterDistance"] = pnl_Main.SplitterDistance.ToString();
        Service.Configuration.Save();
      }
      catch
      {
      }
    }

    protected virtual void InitializeCommands()
    {
      // A new collection is built on each call, so CommandBindings is null until OnLoad has run.
      commandBindings = new CommandBindingCollection();

      // Open command, only add if extension does not have one.
      if (!Service.Extension.HasOpenCommand)
      {
        CommandBinding openFile = new CommandBinding(CommandStore.Open);
        openFile.Execute += delegate(ExecuteEventArgs args)
        {
          OpenFile(); args.Handled = true;
        };
        commandBindings.Add(openFile);
      }

      // Support Sign command.
      CommandBinding support = new CommandBinding(Commands.Sign);
      // The handler reads the flag each time state is queried, so enabling follows the latest
      // LoadFile without the bindings being rebuilt.
      support.QueryState += delegate(QueryStateEventArgs args)
      {
        args.CanExecute = isFileValidToSign;
      };
      support.Execute += delegate(ExecuteEventArgs args)
      {
        SignFile(); args.Handled = true;
      };
      commandBindings.Add(support);

      // Support Extract command.
      CommandBinding extract = new CommandBinding(Commands.Extract);
      extract.QueryState += delegate(QueryStateEventArgs args)
      {
        args.CanExecute = isFileValidToExtract;
      };
      extract.Execute += delegate(ExecuteEventArgs args)
      {
        ExtractFile(); args.Handled = true;
      };
      commandBindings.Add(extract);

      // Support Send command.
      CommandBinding send = new CommandBinding(Commands.Send);
      send.QueryState += delegate(QueryStateEventArgs args)
      {
        args.CanExecute = isFileValidToSend;
      };
      send.Execute += delegate(ExecuteEventArgs args)
      {
        SendFile(); args.Handled = true;
      };
      commandBindings.Add(send);

      // Settings command do not need this, if extension has Settings command.
      if (!Service.Extension.HasSettingsCommand)
      {
        CommandBinding settings = new CommandBinding(Commands.Settings);
        settings.Execute += delegate(ExecuteEventArgs args)
        {
          using (SettingsDialog dialog = new SettingsDialog())
          {
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
              if (dialog.NeedsRestart)
              {
                // A restart is offered only when the dialog closed with OK and reports that one is
                // needed; answering No keeps the new settings without restarting.
                if (MessageWindow.ShowLocalized(this,
                  "Confirm_",
                  "RetartApplication",
                  "RetartApplication_Title",
                  MessageBoxButtons.YesNo,
                  MessageBoxIcon.Question) == DialogResult.Yes)
                {
                  // need to ensure so we shut down this app.
                  if (!string.IsNullOrEmpty(fileName))
                    Service.ESignSection.Settings["file"] = fileName;
                  // The saved "file" key lets ExecuteCommandArguments reopen the current file on
                  // the next start when no file switch is given.
                  Application.Restart();
                }
              }
            }
          }
          args.Handled = true;
        };
        commandBindings.Add(settings);
      }

      CommandBinding help = new CommandBinding(Commands.Contents);
      help.Execute += delegate(ExecuteEventArgs args)
      {
        Help.ShowHelp(this, HelpFile, HelpNavigator.TableOfContents);
        args.Handled = true;
      };
      commandBindings.Add(help);

      // The extension is initialized after the built-in bindings are in the collection and can see
      // which commands the control supplies.
      Service.Extension.Initialize(this);
    }

    protected virtual void InitializeControls()
    {
      // A missing or non-numeric value leaves the designer distance of 531 in place; a stored
      // "300" sets the splitter to 300.
      string sValue = Service.ESignSection.Settings["pnl_Main.SplitterDistance"];
      if (!string.IsNullOrEmpty(sValue))
      {
        int height = 0;
        if (int.TryParse(sValue, out height))
          pnl_Main.SplitterDistance = height;
      }

      // get header color and background image.
      sValue = Service.ESignSection.Settings["pnl_Header.BackgroundImage"];
      if (!string.IsNullOrEmpty(sValue))
      {
        // The key names a resource object. If it is not an Image, nothing changes; otherwise each
        // header loses its border and takes the image's height.
        Image background = Resources.GetObject(sValue) as Image;
        if (background != null)
        {
          foreach (Panel panel in new Panel[] {
            pnl_FileHeader,
            pnl_TrackHeader,
            pnl_SignHeader,
            pnl_ContentHeader})
          {
            panel.BorderStyle = BorderStyle.None;
            panel.Height = background.Height;
            panel.BackgroundImage = background;
          }
        }
      }

      // get border color and header border.
      sValue = Service.ESignSection.Settings["pnl_Header.BorderColor"];
      if (!string.IsNullOrEmpty(sValue))
      {
        // The setting uses HTML colour syntax, so a value such as "#336699" gives the same colour
        // to all four header borders.
        Color color = ColorTranslator.FromHtml(sValue);
        foreach (BorderPanel panel in new BorderPanel[] {
          pnl_FileHeader,
          pnl_TrackHeader,
          pnl_SignHeader,
          pnl_ContentHeader})
        {
          panel.BorderColor = color;
        }
      }

      // border border color.
      sValue = Service.ESignSection.Settings["pnl_Detail.BorderColor"];
      if (!string.IsNullOrEmpty(sValue))
      {
        Color color = ColorTranslator.FromHtml(sValue);
        foreach (BorderPanel panel in new BorderPanel[] {
          pnl_FileDetail,
          pnl_TrackDetail,
          pnl_SignDetail,
          pnl_ContentDetail})
        {
          panel.BorderColor = color;
        }
      }

      // header text color.
      sValue = Service.ESignSection.Settings["lbl_Header.Color"];
      if (!string.IsNullOrEmpty(sValue))
      {
        Color color = ColorTranslator.FromHtml(sValue);
        foreach (Label label in new Label[] {
          lbl_FileHeader,
          lbl_TrackHeader,
          lbl_SignHeader,
          lbl_ContentHeader})
        {
          label.ForeColor = color;
        }
      }

      // check whether we can display file content.
      sValue = Service.ESignSection.Settings["EnableFileContentViewer"];
      // Only the literal "false", in any casing, disables the viewer. A missing, empty or other
      // value such as "no" leaves it enabled.
      if (!string.IsNullOrEmpty(sValue)
        && sValue.Equals("false", StringComparison.OrdinalIgnoreCase))
      {
        isEnabled = false;
      }
      else
      {
        isEnabled = true;
      }

      // check whether it can display file content for sign file.
      sValue = Service.ESignSection.Settings["EnableFileContentForSigning"];
      if (!string.IsNullOrEmpty(sValue)
          && sValue.Equals("false", StringComparison.OrdinalIgnoreCase))
      {
        isEnabledForSignature = false;
      }
      else
      {
        isEnabledForSignature = true;
      }
      // as a matter of security, we also need to check this along.
      isEnabledForSignature &= this.isEnabled;

      // get logo for top-right corner of the application.
      Image logo = Service.ESignSection.GetLogo();
      // The logo panel is shown, sized to the logo's height, only when a logo is configured.
      if (logo != null)
      {
        pcb_Logo.Image = logo;
        pnl_Logo.Height = logo.Height;
        pnl_Logo.Visible = true;
      }

      // set information iconner.
      if (Resources != null)
      {
        pct_FileIcon.Image = Resources.GetObject("info") as Image;
      }

      // check whether we need to check update.
      if (Service.ESignSection.AutoCheckUpdates)
      {
        Service.CheckVersion(true);
      }
    }

    /// <summary>
    /// Runs first on a pool thread, where InvokeRequired is true. It re-calls itself synchronously
    /// on the UI thread with the same state and returns, so the body always touches controls from
    /// the UI thread.
    /// </summary>
    private void ExecuteCommandArguments(object state)
    {
      // we should force the thread to run in the UI thread.
      if (InvokeRequired)
      {
        Invoke(new WaitCallback(ExecuteCommandArguments), new object[] { state });
        return;
      }

      string[] availableArgs = new string[]
      {
        "-open",
        "-sign",
        "-moniker"
      };
      // Index 0 of the command-line array is the program path. Switches match exactly and
      // case-sensitively, and the value is the next element. For "app.exe -sign doc.pdf", "-sign"
      // is at index 1 and the value is "doc.pdf".
      List<string> args = new List<string>(Environment.GetCommandLineArgs());
      // renember to ignore the first argument, the command itself;
      foreach (string availableArg in availableArgs)
      {
        // IndexOf finds only the first occurrence of each switch. Switches are processed in the
        // order -open, -sign, -moniker whatever their order on the command line, so a later switch
        // can replace the file an earlier one set. A switch given as the last argument has no
        // value and is skipped.
        int index = args.IndexOf(availableArg);
        if (index > -1)
        {
          int parameterIndex = index + 1;
          if (args.Count > parameterIndex)
          {
            string parameter = args[parameterIndex];

            // The moniker value is passed on without the file-existence check that the other two
            // switches get.
            if (availableArg == "-moniker")
            {
              Service.OpenedFromMoniker = true;
              moniker = new Moniker(this);
              moniker.Open(parameter);
            }
            else if (File.Exists(parameter))
            {
              // GetFullPath turns a relative argument into an absolute one, and setting Filename
              // runs LoadFile, which sets isFileValidToSign before the -sign test.
              this.Filename = Path.GetFullPath(parameter);
              if (availableArg == "-sign" && isFileValidToSign)
                SignFile();
            }
          }
        }
      }

      // cek whether we need to recover the state of the application.
      if (string.IsNullOrEmpty(fileName))
      {
        string file = Service.ESignSection.Settings["file"];
        if (!string.IsNullOrEmpty(file))
        {
          // The key is removed before loading, so the saved file is reopened only once.
          Service.ESignSection.Settings.Remove("file");
          Filename = file;
        }
      }
    }

    /// <summary>
    /// Open a file for the command Open of the command toolbar.
    /// </summary>
    private void OpenFile()
    {
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
        dialog.Multiselect = false;
        dialog.Filter = Resources.GetString("OpenFileDialog_Filter");
        // FilterIndex is 1-based, so this selects the fifth filter pair of the localized filter
        // string.
        dialog.FilterIndex = 5;
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
          Filename = dialog.FileName;
        }
      }
    }

    /// <summary>
    /// Load the file and display the content (if it can (at least a type of) sign file or display it's content).
    /// </summary>
    /// <param name="fileName">The name of the file to load.</param>
    private void LoadFile(string fileName)
    {
      // The flags are reset first, so a missing, empty or unparsable file leaves Sign, Extract and
      // Send disabled; the local isFileValid drives the default display at the end.
      bool isFileValid = false;
      isFileValidToSign = false;
      isFileValidToExtract = false;
      isFileValidToSend = false;
      // A null, empty or nonexistent name skips straight to the default display without a message,
      // while a zero-length file also shows an error.
      if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
      {
        FileInfo file = new FileInfo(fileName);

        if (file.Length > 0)
        {
          isFileValid = true;
          // Display file information.
          pct_FileIcon.Image = FileInformation.GetIcon(file.Extension, FileInformation.ImageSize.Large);
          lbl_Filename.Text = file.FullName;
          lbl_FileType.Text = FileInformation.GetFileType(fileName);
          lbl_Created.Text = file.CreationTime.ToString("F", Resources.CurrentCulture);
          lbl_Modified.Text = file.LastWriteTime.ToString("F", Resources.CurrentCulture);

          // check the file content.
          // if the file extension is cms then we need the suitable
          // control for it that could display the content of the
          // file.
          if (file.Extension.Equals(".cms", StringComparison.InvariantCultureIgnoreCase))
          {
            // A null result means the file could not be parsed; it is then treated as invalid and
            // the default display replaces the file details.
            verificationViewer.SignedData = Service.LoadSignedData(this, file.FullName);
            if (verificationViewer.SignedData != null)
            {
              // show the track number if necessary.
              if (Service.ESignSection.TrackInformation)
                trackInfo.LoadTrack(verificationViewer.SignedData);

              // allow the file to extract and send.
              isFileValidToExtract = verificationViewer.SignedData.Content != null;
              // Extraction needs only embedded content, but signing again and sending both require
              // every signature to be valid.
              isFileValidToSign = verificationViewer.AllSignaturesIsValid;
              isFileValidToSend = verificationViewer.AllSignaturesIsValid;
              pnl_TrackDetail.Visible = Service.ESignSection.TrackInformation;
              pnl_TrackHeader.Visible = Service.ESignSection.TrackInformation;
              pnl_SignDetail.Visible = true;

              // load content
              if (verificationViewer.SignedData.Content != null && isEnabledForSignature)
              {
                // The .cms suffix is dropped from the displayed name, so "report.pdf.cms" is shown
                // as "report.pdf".
                pnl_ContentDetail.Load(Path.GetFileNameWithoutExtension(file.Name), verificationViewer.SignedData.Content);
              }
              else
              {
                pnl_ContentDetail.Clear();
              }
            }
            else
            {
              // since it cannot parse the file, no continue then...
              isFileValid = false;
            }
          }
          else
          {
            // can be sign too.
            isFileValidToSign = true;

            pnl_TrackDetail.Visible = false;
            pnl_TrackHeader.Visible = false;
            pnl_SignDetail.Visible = false;
            // try to load file content.
            if (isEnabled)
            {
              try
              {
                // The whole file is read into memory. On IOException the "in use" message appears,
                // but the file stays valid and signable with its properties shown.
                pnl_ContentDetail.Load(file.Name, File.ReadAllBytes(file.FullName));
              }
              catch (IOException)
              {
                MessageWindow.ShowLocalized(this,
                  "Error_",
                  "FileInUse",
                  "IOException_Title",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error);
              }
            }
          }

          // Check whether the file could be sent.
          if (isFileValidToSend)
          {
            // With no default handler the flag stays as set; SendFile then reports the missing
            // handler when invoked.
            if (Service.DefaultTransferHandler != null)
            {
              // Check whether the file can be sent by the default transfer handler.
              isFileValidToSend = Service.DefaultTransferHandler.CanSend(fileName);
            }
          }

          // Open the file for signature.
          if (isFileValidToSign)
          {
            // Passed by reference so the extension can clear the flag and keep the Sign command
            // disabled.
            Service.Extension.OpenToSign(fileName, ref isFileValidToSign);
          }
        }
        else
        {
          // show "invalid file specified" message.
          MessageWindow.ShowLocalized(this,
            "Error_",
            "FileLengthZero",
            "FileLengthZero_Title",
            MessageBoxButtons.OK,
            MessageBoxIcon.Error);
        }
      }

      // if it cannot load the file as expected, show default information.
      if (!isFileValid)
      {
        // Restores the same placeholders the designer sets, so an earlier file's details do not
        // remain visible.
        pct_FileIcon.Image = Resources.GetObject("info") as Image;
        lbl_Filename.Text = Resources.GetString("Label_", "SelectFile");

        lbl_FileType.Text = "-";
        lbl_Created.Text = "-";
        lbl_Modified.Text = "-";

        pnl_TrackDetail.Visible = false;
        pnl_TrackHeader.Visible = false;
        pnl_SignDetail.Visible = false;
        pnl_ContentDetail.Clear();
      }
    }

    /// <summary>
    /// Bring the signing process to the user.
    /// </summary>
    internal void SignFile()
    {
      // Delegates to the overload with all three options false.
      SignFile(false, false, false);
    }

    /// <summary>
    /// Extracts the file of the signed file (P7M/CMS1)
    /// </summary>
    private void ExtractFile()
    {
      // Takes the extension that is left after the last one is removed. "report.pdf.cms" gives
      // ".pdf", and the filter is formatted with "pdf" and ".pdf"; "archive.cms" gives an empty
      // string and the all-files filter.
      string extension = Path.GetExtension(Path.GetFileNameWithoutExtension(fileName)).ToLowerInvariant();
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
        if (string.IsNullOrEmpty(extension))
          dialog.Filter = Resources.GetString("DialogFilter_AllFiles");
        else
          dialog.Filter = Resources.GetString("", "DialogFilter_CustomFilter", new object[] {
            extension.Substring(1), extension});

        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
          // Writes the embedded content bytes as they are, replacing any existing file at the
          // chosen path.
          File.WriteAllBytes(dialog.FileName, verificationViewer.SignedData.Content);
        }
      }
    }

    private void SendFile()
    {
      if (Service.DefaultTransferHandler == null)
      {
        MessageWindow.ShowLocalized(this,
          "Error_",
          "DefaultTransferNotSet",
          "DefaultTransferNotSet_Title",
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return;
      }

      // The track number is sent only when tracking is enabled and trackInfo has a number;
      // otherwise Guid.Empty is sent.
      Guid trackNumber = (Service.ESignSection.TrackInformation ? trackInfo.Number ?? Guid.Empty : Guid.Empty);
      Service.DefaultTransferHandler.Send(
        this, trackNumber, fileName);
    }

    /// <summary>
    /// Writes the file as Base64 text to the same path with ".base64" appended, so "a.pdf" becomes
    /// "a.pdf.base64". InsertLineBreaks wraps the text every 76 characters, and File.Create
    /// replaces an existing output file.
    /// </summary>
    private void SaveAsBase64(string filename)
    {
      // Saving-as base64.
      using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
      {
        // Read file data as binary array.
        byte[] data = new byte[fs.Length];
        fs.Read(data, 0, Convert.ToInt32(fs.Length));

        // Convert to Base64 string.
        string base64 = Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks);

        // Save Base64 string to file.
        using (FileStream overwriteStream = File.Create(filename + ".base64"))
        {
          // Base64 text is ASCII, so its UTF-8 bytes are one byte per character.
          byte[] utf8Chars = System.Text.Encoding.UTF8.GetBytes(base64);
          overwriteStream.Write(utf8Chars, 0, utf8Chars.Length);
        }
      }
    }

    #region ICommandBindingsProvider Members

    /// <summary>
    /// Stays null until InitializeCommands assigns it during OnLoad.
    /// </summary>
    private CommandBindingCollection commandBindings;
    /// <summary>
    /// Gets the command bindings.
    /// </summary>
    /// <value>The command bindings.</value>
    public CommandBindingCollection CommandBindings
    {
      get { return commandBindings; }
    }

    #endregion
    #region Dispose
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // OnUnload runs at the start of every Dispose call, before child components are disposed, so
      // pnl_Main's splitter distance can still be read.
      OnUnload();

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion
    #region InitializeComponent for FileViewer
    /// <summary>
    /// Builds the layout. The left panel keeps its width when the control is resized. Top-docked
    /// panels are added in reverse of their visual order because docking places the last-added
    /// control first; their Location values show the resulting stack from the file header down to
    /// the signature details. Track and signature panels start hidden until LoadFile shows them.
    /// </summary>
    private void InitializeComponent()
    {
      this.pnl_Main = new System.Windows.Forms.SplitContainer();
      this.pnl_SignDetail = new JALLELIX.ESign.WinControls.BorderPanel();
      this.verificationViewer = new JALLELIX.ESign.WinControls.SignatureVerification();
      this.pnl_SignHeader = new JALLELIX.ESign.WinControls.BorderPanel();
      this.lbl_SignHeader = new System.Windows.Forms.Label();
      this.pnl_TrackDetail = new JALLELIX.ESign.WinControls.BorderPanel();
      this.pnl_TrackHeader = new JALLELIX.ESign.WinControls.BorderPanel();
      this.lbl_TrackHeader = new System.Windows.Forms.Label();
      this.pnl_FileDetail = new JALLELIX.ESign.WinControls.BorderPanel();
      this.lbl_Modified = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.lbl_Created = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.lbl_FileType = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.lbl_Filename = new System.Windows.Forms.Label();
      this.pct_FileIcon = new System.Windows.Forms.PictureBox();
      this.pnl_FileHeader = new JALLELIX.ESign.WinControls.BorderPanel();
      this.lbl_FileHeader = new System.Windows.Forms.Label();
      this.pnl_ContentDetail = new JALLELIX.ESign.WinControls.ViewPanel();
      this.pnl_ContentHeader = new JALLELIX.ESign.WinControls.BorderPanel();
      this.lbl_ContentHeader = new System.Windows.Forms.Label();
      this.pnl_Logo = new System.Windows.Forms.Panel();
      this.pcb_Logo = new System.Windows.Forms.PictureBox();
      this.trackInfo = new JALLELIX.ESign.WinControls.TrackInformation();
      ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
      this.pnl_Main.Panel1.SuspendLayout();
      this.pnl_Main.Panel2.SuspendLayout();
      this.pnl_Main.SuspendLayout();
      this.pnl_SignDetail.SuspendLayout();
      this.pnl_SignHeader.SuspendLayout();
      this.pnl_TrackDetail.SuspendLayout();
      this.pnl_TrackHeader.SuspendLayout();
      this.pnl_FileDetail.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pct_FileIcon)).BeginInit();
      this.pnl_FileHeader.SuspendLayout();
      this.pnl_ContentHeader.SuspendLayout();
      this.pnl_Logo.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pcb_Logo)).BeginInit();
      this.SuspendLayout();
      // 
      // pnl_Main
      // 
      this.pnl_Main.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnl_Main.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.pnl_Main.ForeColor = System.Drawing.SystemColors.ControlText;
      this.pnl_Main.Location = new System.Drawing.Point(0, 0);
      this.pnl_Main.Name = "pnl_Main";
      // 
      // pnl_Main.Panel1
      // 
      this.pnl_Main.Panel1.Controls.Add(this.pnl_SignDetail);
      this.pnl_Main.Panel1.Controls.Add(this.pnl_SignHeader);
      this.pnl_Main.Panel1.Controls.Add(this.pnl_TrackDetail);
      this.pnl_Main.Panel1.Controls.Add(this.pnl_TrackHeader);
      this.pnl_Main.Panel1.Controls.Add(this.pnl_FileDetail);
      this.pnl_Main.Panel1.Controls.Add(this.pnl_FileHeader);
      this.pnl_Main.Panel1.Padding = new System.Windows.Forms.Padding(10);
      // 
      // pnl_Main.Panel2
      // 
      this.pnl_Main.Panel2.Controls.Add(this.pnl_ContentDetail);
      this.pnl_Main.Panel2.Controls.Add(this.pnl_ContentHeader);
      this.pnl_Main.Panel2.Controls.Add(this.pnl_Logo);
      this.pnl_Main.Panel2.Padding = new System.Windows.Forms.Padding(10);
      this.pnl_Main.Size = new System.Drawing.Size(1041, 600);
      this.pnl_Main.SplitterDistance = 531;
      this.pnl_Main.SplitterWidth = 1;
      this.pnl_Main.TabIndex = 0;
      // 
      // pnl_SignDetail
      // 
      this.pnl_SignDetail.BackColor = System.Drawing.Color.White;
      this.pnl_SignDetail.BorderColor = System.Drawing.Color.Black;
      this.pnl_SignDetail.BorderSite = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnl_SignDetail.Controls.Add(this.verificationViewer);
      this.pnl_SignDetail.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnl_SignDetail.Location = new System.Drawing.Point(10, 319);
      this.pnl_SignDetail.Name = "pnl_SignDetail";
      this.pnl_SignDetail.Padding = new System.Windows.Forms.Padding(1);
      this.pnl_SignDetail.Size = new System.Drawing.Size(511, 252);
      this.pnl_SignDetail.TabIndex = 17;
      this.pnl_SignDetail.Visible = false;
      // 
      // verificationViewer
      // 
      this.verificationViewer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.verificationViewer.Location = new System.Drawing.Point(1, 1);
      this.verificationViewer.Name = "verificationViewer";
      this.verificationViewer.Size = new System.Drawing.Size(509, 250);
      this.verificationViewer.TabIndex = 0;
      // 
      // pnl_SignHeader
      // 
      this.pnl_SignHeader.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.pnl_SignHeader.BorderColor = System.Drawing.Color.Black;
      this.pnl_SignHeader.BorderSite = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnl_SignHeader.Controls.Add(this.lbl_SignHeader);
      this.pnl_SignHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnl_SignHeader.Location = new System.Drawing.Point(10, 296);
      this.pnl_SignHeader.Name = "pnl_SignHeader";
      this.pnl_SignHeader.Padding = new System.Windows.Forms.Padding(1);
      this.pnl_SignHeader.Size = new System.Drawing.Size(511, 23);
      this.pnl_SignHeader.TabIndex = 18;
      // 
      // lbl_SignHeader
      // 
      this.lbl_SignHeader.BackColor = System.Drawing.Color.Transparent;
      this.lbl_SignHeader.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbl_SignHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
      this.lbl_SignHeader.ForeColor = System.Drawing.SystemColors.Window;
      this.lbl_SignHeader.Location = new System.Drawing.Point(1, 1);
      this.lbl_SignHeader.Name = "lbl_SignHeader";
      this.localization.SetResourceKey(this.lbl_SignHeader, "Caption_SignInformation");
      this.lbl_SignHeader.Size = new System.Drawing.Size(509, 21);
      this.lbl_SignHeader.TabIndex = 0;
      this.lbl_SignHeader.Text = "Sign Information";
      this.lbl_SignHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pnl_TrackDetail
      // 
      this.pnl_TrackDetail.BackColor = System.Drawing.SystemColors.Window;
      this.pnl_TrackDetail.BorderColor = System.Drawing.Color.Black;
      this.pnl_TrackDetail.BorderSite = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnl_TrackDetail.Controls.Add(this.trackInfo);
      this.pnl_TrackDetail.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnl_TrackDetail.Location = new System.Drawing.Point(10, 182);
      this.pnl_TrackDetail.Name = "pnl_TrackDetail";
      this.pnl_TrackDetail.Padding = new System.Windows.Forms.Padding(1, 8, 1, 1);
      this.pnl_TrackDetail.Size = new System.Drawing.Size(511, 114);
      this.pnl_TrackDetail.TabIndex = 15;
      this.pnl_TrackDetail.Visible = false;
      // 
      // pnl_TrackHeader
      // 
      this.pnl_TrackHeader.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.pnl_TrackHeader.BorderColor = System.Drawing.Color.Black;
      this.pnl_TrackHeader.BorderSite = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnl_TrackHeader.Controls.Add(this.lbl_TrackHeader);
      this.pnl_TrackHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnl_TrackHeader.Location = new System.Drawing.Point(10, 159);
      this.pnl_TrackHeader.Name = "pnl_TrackHeader";
      this.pnl_TrackHeader.Padding = new System.Windows.Forms.Padding(1);
      this.pnl_TrackHeader.Size = new System.Drawing.Size(511, 23);
      this.pnl_TrackHeader.TabIndex = 17;
      this.pnl_TrackHeader.Visible = false;
      // 
      // lbl_TrackHeader
      // 
      this.lbl_TrackHeader.BackColor = System.Drawing.Color.Transparent;
      this.lbl_TrackHeader.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbl_TrackHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
      this.lbl_TrackHeader.ForeColor = System.Drawing.SystemColors.Window;
      this.lbl_TrackHeader.Location = new System.Drawing.Point(1, 1);
      this.lbl_TrackHeader.Name = "lbl_TrackHeader";
      this.localization.SetResourceKey(this.lbl_TrackHeader, "Caption_TrackInformation");
      this.lbl_TrackHeader.Size = new System.Drawing.Size(509, 21);
      this.lbl_TrackHeader.TabIndex = 0;
      this.lbl_TrackHeader.Text = "Track Information";
      this.lbl_TrackHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pnl_FileDetail
      // 
      this.pnl_FileDetail.BackColor = System.Drawing.SystemColors.Window;
      this.pnl_FileDetail.BorderColor = System.Drawing.Color.Black;
      this.pnl_FileDetail.BorderSite = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnl_FileDetail.Controls.Add(this.lbl_Modified);
      this.pnl_FileDetail.Controls.Add(this.label6);
      this.pnl_FileDetail.Controls.Add(this.lbl_Created);
      this.pnl_FileDetail.Controls.Add(this.label3);
      this.pnl_FileDetail.Controls.Add(this.lbl_FileType);
      this.pnl_FileDetail.Controls.Add(this.label1);
      this.pnl_FileDetail.Controls.Add(this.lbl_Filename);
      this.pnl_FileDetail.Controls.Add(this.pct_FileIcon);
      this.pnl_FileDetail.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnl_FileDetail.Location = new System.Drawing.Point(10, 33);
      this.pnl_FileDetail.Name = "pnl_FileDetail";
      this.pnl_FileDetail.Size = new System.Drawing.Size(511, 126);
      this.pnl_FileDetail.TabIndex = 13;
      // 
      // lbl_Modified
      // 
      this.lbl_Modified.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbl_Modified.Location = new System.Drawing.Point(137, 95);
      this.lbl_Modified.Name = "lbl_Modified";
      this.localization.SetResourceKey(this.lbl_Modified, null);
      this.lbl_Modified.Size = new System.Drawing.Size(357, 23);
      this.lbl_Modified.TabIndex = 15;
      this.lbl_Modified.Text = "-";
      // 
      // label6
      // 
      this.label6.Location = new System.Drawing.Point(54, 95);
      this.label6.Name = "label6";
      this.localization.SetResourceKey(this.label6, "Label_Modified");
      this.label6.Size = new System.Drawing.Size(91, 23);
      this.label6.TabIndex = 14;
      this.label6.Text = "Modified :";
      // 
      // lbl_Created
      // 
      this.lbl_Created.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbl_Created.Location = new System.Drawing.Point(137, 72);
      this.lbl_Created.Name = "lbl_Created";
      this.localization.SetResourceKey(this.lbl_Created, null);
      this.lbl_Created.Size = new System.Drawing.Size(357, 23);
      this.lbl_Created.TabIndex = 13;
      this.lbl_Created.Text = "-";
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(54, 72);
      this.label3.Name = "label3";
      this.localization.SetResourceKey(this.label3, "Label_Created");
      this.label3.Size = new System.Drawing.Size(91, 23);
      this.label3.TabIndex = 12;
      this.label3.Text = "Created :";
      // 
      // lbl_FileType
      // 
      this.lbl_FileType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbl_FileType.Location = new System.Drawing.Point(137, 49);
      this.lbl_FileType.Name = "lbl_FileType";
      this.localization.SetResourceKey(this.lbl_FileType, null);
      this.lbl_FileType.Size = new System.Drawing.Size(357, 23);
      this.lbl_FileType.TabIndex = 11;
      this.lbl_FileType.Text = "-";
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(54, 49);
      this.label1.Name = "label1";
      this.localization.SetResourceKey(this.label1, "Label_FileType");
      this.label1.Size = new System.Drawing.Size(91, 23);
      this.label1.TabIndex = 10;
      this.label1.Text = "Type of file :";
      // 
      // lbl_Filename
      // 
      this.lbl_Filename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbl_Filename.AutoEllipsis = true;
      this.lbl_Filename.Location = new System.Drawing.Point(54, 17);
      this.lbl_Filename.Name = "lbl_Filename";
      this.localization.SetResourceKey(this.lbl_Filename, "Label_SelectFile");
      this.lbl_Filename.Size = new System.Drawing.Size(440, 23);
      this.lbl_Filename.TabIndex = 9;
      this.lbl_Filename.Text = "Select the file you want to sign by clicking \'Open\' button above.";
      // 
      // pct_FileIcon
      // 
      this.pct_FileIcon.Location = new System.Drawing.Point(10, 8);
      this.pct_FileIcon.Name = "pct_FileIcon";
      this.pct_FileIcon.Size = new System.Drawing.Size(32, 32);
      this.pct_FileIcon.TabIndex = 8;
      this.pct_FileIcon.TabStop = false;
      // 
      // pnl_FileHeader
      // 
      this.pnl_FileHeader.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.pnl_FileHeader.BorderColor = System.Drawing.Color.Black;
      this.pnl_FileHeader.Controls.Add(this.lbl_FileHeader);
      this.pnl_FileHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnl_FileHeader.Location = new System.Drawing.Point(10, 10);
      this.pnl_FileHeader.Name = "pnl_FileHeader";
      this.pnl_FileHeader.Padding = new System.Windows.Forms.Padding(1);
      this.pnl_FileHeader.Size = new System.Drawing.Size(511, 23);
      this.pnl_FileHeader.TabIndex = 16;
      // 
      // lbl_FileHeader
      // 
      this.lbl_FileHeader.BackColor = System.Drawing.Color.Transparent;
      this.lbl_FileHeader.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbl_FileHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
      this.lbl_FileHeader.ForeColor = System.Drawing.SystemColors.Window;
      this.lbl_FileHeader.Location = new System.Drawing.Point(1, 1);
      this.lbl_FileHeader.Name = "lbl_FileHeader";
      this.localization.SetResourceKey(this.lbl_FileHeader, "Caption_FileProperties");
      this.lbl_FileHeader.Size = new System.Drawing.Size(509, 21);
      this.lbl_FileHeader.TabIndex = 0;
      this.lbl_FileHeader.Text = "File Properties";
      this.lbl_FileHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pnl_ContentDetail
      // 
      this.pnl_ContentDetail.BackColor = System.Drawing.Color.White;
      this.pnl_ContentDetail.BorderColor = System.Drawing.Color.Black;
      this.pnl_ContentDetail.BorderSite = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnl_ContentDetail.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnl_ContentDetail.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
      this.pnl_ContentDetail.ForeColor = System.Drawing.SystemColors.ControlText;
      this.pnl_ContentDetail.Location = new System.Drawing.Point(10, 113);
      this.pnl_ContentDetail.Name = "pnl_ContentDetail";
      this.pnl_ContentDetail.Padding = new System.Windows.Forms.Padding(1);
      this.pnl_ContentDetail.Size = new System.Drawing.Size(489, 477);
      this.pnl_ContentDetail.TabIndex = 17;
      this.pnl_ContentDetail.TextColor = System.Drawing.Color.LightGray;
      // 
      // pnl_ContentHeader
      // 
      this.pnl_ContentHeader.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.pnl_ContentHeader.BorderColor = System.Drawing.Color.Black;
      this.pnl_ContentHeader.Controls.Add(this.lbl_ContentHeader);
      this.pnl_ContentHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnl_ContentHeader.Location = new System.Drawing.Point(10, 90);
      this.pnl_ContentHeader.Name = "pnl_ContentHeader";
      this.pnl_ContentHeader.Padding = new System.Windows.Forms.Padding(1);
      this.pnl_ContentHeader.Size = new System.Drawing.Size(489, 23);
      this.pnl_ContentHeader.TabIndex = 19;
      // 
      // lbl_ContentHeader
      // 
      this.lbl_ContentHeader.BackColor = System.Drawing.Color.Transparent;
      this.lbl_ContentHeader.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lbl_ContentHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
      this.lbl_ContentHeader.ForeColor = System.Drawing.SystemColors.Window;
      this.lbl_ContentHeader.Location = new System.Drawing.Point(1, 1);
      this.lbl_ContentHeader.Name = "lbl_ContentHeader";
      this.localization.SetResourceKey(this.lbl_ContentHeader, "Caption_DocumentContent");
      this.lbl_ContentHeader.Size = new System.Drawing.Size(487, 21);
      this.lbl_ContentHeader.TabIndex = 0;
      this.lbl_ContentHeader.Text = "Document Content";
      this.lbl_ContentHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // pnl_Logo
      // 
      this.pnl_Logo.BackColor = System.Drawing.SystemColors.Window;
      this.pnl_Logo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pnl_Logo.Controls.Add(this.pcb_Logo);
      this.pnl_Logo.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnl_Logo.Location = new System.Drawing.Point(10, 10);
      this.pnl_Logo.Name = "pnl_Logo";
      this.pnl_Logo.Size = new System.Drawing.Size(489, 80);
      this.pnl_Logo.TabIndex = 16;
      // 
      // pcb_Logo
      // 
      this.pcb_Logo.Dock = System.Windows.Forms.DockStyle.Right;
      this.pcb_Logo.Location = new System.Drawing.Point(297, 0);
      this.pcb_Logo.Name = "pcb_Logo";
      this.pcb_Logo.Size = new System.Drawing.Size(188, 76);
      this.pcb_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pcb_Logo.TabIndex = 0;
      this.pcb_Logo.TabStop = false;
      // 
      // trackInfo
      // 
      this.trackInfo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.trackInfo.Location = new System.Drawing.Point(1, 8);
      this.trackInfo.Name = "trackInfo";
      this.trackInfo.ReadOnly = true;
      this.trackInfo.Size = new System.Drawing.Size(509, 105);
      this.trackInfo.TabIndex = 0;
      // 
      // FileViewer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pnl_Main);
      this.ForeColor = System.Drawing.Color.LightGray;
      this.Name = "FileViewer";
      this.Size = new System.Drawing.Size(1041, 600);
      ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
      this.pnl_Main.Panel1.ResumeLayout(false);
      this.pnl_Main.Panel2.ResumeLayout(false);
      this.pnl_Main.ResumeLayout(false);
      this.pnl_SignDetail.ResumeLayout(false);
      this.pnl_SignHeader.ResumeLayout(false);
      this.pnl_TrackDetail.ResumeLayout(false);
      this.pnl_TrackHeader.ResumeLayout(false);
      this.pnl_FileDetail.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pct_FileIcon)).EndInit();
      this.pnl_FileHeader.ResumeLayout(false);
      this.pnl_ContentHeader.ResumeLayout(false);
      this.pnl_Logo.ResumeLayout(false);
      this.pnl_Logo.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pcb_Logo)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// InitializeControls restyles these panels and labels by setting, and LoadFile fills or resets
    /// the labels and panel visibility for each file.
    /// </summary>
    private System.Windows.Forms.SplitContainer pnl_Main;
    private JALLELIX.ESign.WinControls.BorderPanel pnl_SignDetail;
    private JALLELIX.ESign.WinControls.BorderPanel pnl_TrackDetail;
    private JALLELIX.ESign.WinControls.BorderPanel pnl_FileDetail;
    private System.Windows.Forms.Label lbl_Modified;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label lbl_Created;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label lbl_FileType;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label lbl_Filename;
    private System.Windows.Forms.PictureBox pct_FileIcon;
    private System.Windows.Forms.Panel pnl_Logo;
    private System.Windows.Forms.PictureBox pcb_Logo;
    private JALLELIX.ESign.WinControls.ViewPanel pnl_ContentDetail;
    private JALLELIX.ESign.WinControls.BorderPanel pnl_FileHeader;
    private System.Windows.Forms.Label lbl_FileHeader;
    private JALLELIX.ESign.WinControls.BorderPanel pnl_TrackHeader;
    private System.Windows.Forms.Label lbl_TrackHeader;
    private JALLELIX.ESign.WinControls.BorderPanel pnl_SignHeader;
    private System.Windows.Forms.Label lbl_SignHeader;
    private JALLELIX.ESign.WinControls.BorderPanel pnl_ContentHeader;
    private System.Windows.Forms.Label lbl_ContentHeader;
    /// <summary>
    /// LoadFile fills its SignedData, and ExtractFile later writes out that data's Content.
    /// </summary>
    private JALLELIX.ESign.WinControls.SignatureVerification verificationViewer;
    /// <summary>
    /// Read-only. LoadFile loads it from signed data when tracking is enabled, and SendFile reads
    /// its Number.
    /// </summary>
    private JALLELIX.ESign.WinControls.TrackInformation trackInfo;
  }
}
