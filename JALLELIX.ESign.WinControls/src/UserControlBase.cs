namespace JALLELIX.ESign.WinControls
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>Serves as the base implementation for a user control.</summary>
    public class UserControlBase : JALLELIX.Windows.Forms.UserControlBase
    {
        //Private Data Members
        private EventHandler helpPageRequested;
        private string helpPage;
        // Required designer variable.
        private IContainer components = null;
        private System.Windows.Forms.HelpProvider helpProvider;

        /// <summary>Initializes a new instance of the <see cref="UserControlBase"/> class.</summary>
        public UserControlBase() : base()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();
        }

        /// <summary>Raises the <see cref="UserControl.Load"/> event.</summary>
        /// <remarks>Subclasses must call this method to ensure that the load event is raised.</remarks>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Add a shortcut for displaying the help.
            if(Resources != null)
            {
                string HelpFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // If the language-specific file is not next to the executing assembly, show-help
                // stays off and OnHelpRequested leaves the provider untouched.
                if(File.Exists(Path.Combine(HelpFilePath, this.HelpFile)))
                {
                    helpProvider.HelpNamespace = this.HelpFile;
                    helpProvider.SetShowHelp(this, true);
                }
            }
        }

        /// <summary>Occurs when the user requests help to display help contents.</summary>
        /// <param name="hevent">A <see cref="HelpEventArgs"/> containing the event data.</param>
        /// <remarks>A help provider is used to handle the necessary work associated with this event. If the control does not identify
        /// a help topic it will open a help book without specifying a specific topic and allow the user to navigate manually.</remarks>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if(helpProvider.GetShowHelp(this))
            {
                // If one or more clients requested the help page use a custom page instead; otherwise use the standard help contents.
                if(helpPageRequested != null)
                {
                    // Handlers run before HelpPage is read, so they can set the topic for this
                    // request.
                    helpPageRequested(this, EventArgs.Empty);
                }

                // A null or empty page falls back to the table of contents rather than a blank
                // topic.
                if(!string.IsNullOrEmpty(this.HelpPage))
                {
                    helpProvider.SetHelpKeyword(this, this.HelpPage);
                    helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
                }
                else
                {
                    helpProvider.SetHelpNavigator(this, HelpNavigator.TableOfContents);
                }
            }

            // This comes after the provider is configured because the provider answers the
            // HelpRequested event raised here, using the keyword and navigator just set.
            base.OnHelpRequested(hevent);
        }

        /// <summary>Gets the name of the help file.</summary>
        /// <value>A <see cref="string"/> containing the name of the help file.</value>
        [Browsable(false)]
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string HelpFile
        {
            // In design mode this returns an empty string, so the designer never touches Service
            // or Resources. Otherwise a base name "ESign" under a German culture yields
            // "ESign.de.chm".
            get
            { return DesignMode ? string.Empty : Service.ESignSection.HelpFile + "." + Resources.CurrentCulture.TwoLetterISOLanguageName + ".chm"; }
        }

        /// <summary>Occurs when a help page is requested.</summary>
        public event EventHandler HelpPageRequested
        {
            add
            { helpPageRequested += value; }
            remove
            { helpPageRequested -= value; }
        }

        /// <summary>Gets or sets the help page to show when providing contextual help.</summary>
        /// <value>A <see cref="string"/> representing the help page.</value>
        public virtual string HelpPage
        {
            get
            { return this.helpPage; }
            set
            { this.helpPage = value; }
        }

        /// <summary>Gets the service provider.</summary>
        /// <value>A <see cref="Service"/> object.</value>
        protected static Service Service
        {
            // The service is looked up on every access rather than cached.
            get
            { return JALLELIX.ServiceContainer.Get<Service>(); }
        }
        
        /// <summary>Releases the unmanaged resources used by the instance and optionally releases the managed resources.</summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the explicit dispose path releases the designer components.
            if(disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            ((System.ComponentModel.ISupportInitialize)(this.commands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).BeginInit();
            this.SuspendLayout();
            // 
            // UserControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UserControlBase";
            ((System.ComponentModel.ISupportInitialize)(this.commands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localization)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
