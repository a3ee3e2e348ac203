/*
 * Defines the settings section of the configuration file: the constructor declares every attribute
 * and child element with its default, and typed properties read and write them through the base
 * indexer. A few members do more than pass values through: GetLogo and GetCertificatePath resolve
 * relative paths against the executing assembly's directory, HashingAlgorithm turns the names SHA1
 * and SHA256 into OID strings, and UsePKCS11 writes true into its own setting when that OID is the
 * SHA256 one. Settings and PKCS11Libraries return cached wrappers whose writes also reach the
 * underlying key/value collections, and SerializeSection always saves the whole section.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Collections.Specialized;
using System.Windows.Forms;
using JALLELIX;

namespace JALLELIX.ESign.WinControls.Configuration
{
	public class Section : ConfigurationSection
	{
		private ConfigurationProperty logo;
		private ConfigurationProperty certificatePath;
		private ConfigurationProperty bindItemTitle;
		private ConfigurationProperty trackInformation;
		private ConfigurationProperty deleteOriginalAfterSign;
		private ConfigurationProperty autoCheckUpdates;
		private ConfigurationProperty base64Output;
		private ConfigurationProperty licenseServiceUrl;
		private ConfigurationProperty helpFile;
		private ConfigurationProperty extensionType;
		private ConfigurationProperty timestamp;
		private ConfigurationProperty contentHandlers;
		private ConfigurationProperty transferHandlers;
		private ConfigurationProperty settings;
		private ConfigurationProperty usePkcs11;
		private ConfigurationProperty pkcs11Libraries;
		private ConfigurationProperty useTimeStampAuth;
		private ConfigurationProperty disableCounterSignature;
		private ConfigurationProperty defaultCounterSignatureValue;
		private ConfigurationProperty disableLongTermSignature;
		private ConfigurationProperty defaultLongTermSignatureValue;
		private ConfigurationProperty hashingAlgorithm;

		/// <summary>
		/// OID strings that HashingAlgorithm returns in place of the exact names "SHA1" and
		/// "SHA256"; UsePKCS11 compares against SHA256. Both are public static and writable, so any
		/// reassignment changes those results.
		/// </summary>
		public static string SHA1 = "1.3.14.3.2.26";
		public static string SHA256 = "2.16.840.1.101.3.4.2.1";

		private ConfigurationProperty disableTimestampType;
		private ConfigurationProperty defaultTimestampTypeValue;
		private ConfigurationProperty tempFolder;
		private ConfigurationProperty logMoniker;

		/// <summary>
		/// Each default given here is what the matching property returns when the attribute is
		/// absent from the file; properties declared without one return the type's default (null
		/// for strings).
		/// </summary>
		public Section()
		{
			this.logo = new ConfigurationProperty( "logo", typeof(string), "logo" );
			this.certificatePath = new ConfigurationProperty( "certificatePath", typeof(string), "Certs" );
			this.bindItemTitle = new ConfigurationProperty( "bindItemTitle", typeof(string), "SigningBandItem" );
			this.trackInformation = new ConfigurationProperty( "trackInformation", typeof(bool), false );
			this.deleteOriginalAfterSign = new ConfigurationProperty( "deleteOriginalAfterSign", typeof(bool), false );
			this.autoCheckUpdates = new ConfigurationProperty( "autoCheckUpdates", typeof(bool), true );
			this.base64Output = new ConfigurationProperty( "base64Output", typeof(bool), false );
			this.licenseServiceUrl = new ConfigurationProperty( "licenseServiceUrl", typeof( string ), "http://www.license-host.example/ESignLicense/Service.asmx" );			
			this.helpFile = new ConfigurationProperty( "helpFile", typeof(string), "EBIMZA" );
			this.extensionType = new ConfigurationProperty( "extensionType", typeof( string ) );
			this.timestamp = new ConfigurationProperty( "timestamp", typeof( TimestampElement ) );
			this.contentHandlers = new ConfigurationProperty( "contentHandlers", typeof( FileContentHandlerElementCollection ) );			
			// The XML element is named fileTransfers although the property exposing it is
			// TransferHandlers; renaming either side alone breaks reading existing files.
			this.transferHandlers = new ConfigurationProperty( "fileTransfers", typeof( FileTransferHandlerElementCollection ) );
			this.settings = new ConfigurationProperty( "settings", typeof( KeyValueConfigurationCollection ) );

			this.disableCounterSignature = new ConfigurationProperty("disableCounterSignature", typeof(bool), false);
			this.defaultCounterSignatureValue = new ConfigurationProperty("defaultCounterSignatureValue", typeof(bool), false);
			this.disableLongTermSignature = new ConfigurationProperty("disableLongTermSignature", typeof(bool), false);
			this.defaultLongTermSignatureValue = new ConfigurationProperty("defaultLongTermSignatureValue", typeof(bool), false);
			// The default is the name "SHA256", not an OID, so with no attribute HashingAlgorithm
			// yields the SHA256 OID and UsePKCS11 reads as true.
			this.hashingAlgorithm = new ConfigurationProperty("hashingAlgorithm", typeof(string), "SHA256");

			this.usePkcs11 = new ConfigurationProperty( "usePkcs11", typeof(bool), false );
			this.useTimeStampAuth = new ConfigurationProperty("useTimeStampAuth", typeof(bool), false);
			this.pkcs11Libraries = new ConfigurationProperty( "pkcs11Libraries", typeof( KeyValueConfigurationCollection ) );

			this.disableTimestampType = new ConfigurationProperty("disableTimestampType", typeof(bool), false);
			// Default read by SetDefaultTimestampTypeValue; with no attribute, type2Button ends up
			// checked.
			this.defaultTimestampTypeValue = new ConfigurationProperty("defaultTimestampTypeValue", typeof(string), "T2");
			this.tempFolder = new ConfigurationProperty( "tempFolder", typeof(string), string.Empty );
			this.logMoniker = new ConfigurationProperty( "logMoniker", typeof(bool), false );

			// The property collection is shared by all instances of the type (Mono adds every
			// instance's copies again, and then saves defaults), so it is filled once.
			if (this.Properties.Contains("logo")) return;
			this.Properties.Add( this.logo );
			this.Properties.Add( this.certificatePath );
			this.Properties.Add( this.bindItemTitle );
			this.Properties.Add( this.trackInformation );
			this.Properties.Add( this.deleteOriginalAfterSign );
			this.Properties.Add( this.autoCheckUpdates ); 
			this.Properties.Add( this.base64Output );
			this.Properties.Add( this.licenseServiceUrl );
			this.Properties.Add( this.helpFile );
			this.Properties.Add( this.extensionType );
			this.Properties.Add( this.timestamp );
			this.Properties.Add(this.hashingAlgorithm);
			this.Properties.Add( this.contentHandlers );
			this.Properties.Add( this.transferHandlers );
			this.Properties.Add( this.settings );
			this.Properties.Add( this.usePkcs11 );
			this.Properties.Add( this.pkcs11Libraries );
			this.Properties.Add(this.useTimeStampAuth);
			this.Properties.Add(this.disableCounterSignature);
			this.Properties.Add(this.defaultCounterSignatureValue);
			this.Properties.Add(this.disableLongTermSignature);
			this.Properties.Add(this.defaultLongTermSignatureValue);
			this.Properties.Add( this.disableTimestampType );
			this.Properties.Add( this.defaultTimestampTypeValue );
			this.Properties.Add( this.tempFolder );
			this.Properties.Add( this.logMoniker );
		}

		/// <summary>
		/// The section is always written whole: in Modified mode Mono leaves out the child elements
		/// not changed since loading (timestamp, handlers, PKCS#11 libraries), which the next
		/// start would then miss.
		/// </summary>
		protected override string SerializeSection( ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode )
		{
			return base.SerializeSection( parentElement, name, ConfigurationSaveMode.Full );
		}

		public System.Drawing.Image GetLogo()
		{
			// Lookup order is the resource service first, then a file on disk; null comes back
			// when neither finds an image.
			Image image = null;

			string imageNameOrPath = base[ this.logo ] as string;
					
			// When no resource service is registered and the call yields null, only the file
			// lookup runs.
			IResourceService resourceService = ServiceContainer.Get<IResourceService>();
			
			if ( resourceService != null )
			{
				// The "as" cast turns a resource that exists but is not an Image into null, which
				// sends the search on to the file system.
				image = resourceService.GetObject( imageNameOrPath ) as System.Drawing.Image;				
			}

			if( image == null )
			{
				string imagePath = imageNameOrPath;

				// A relative value is combined with the assembly's directory; the default "logo"
				// becomes a file named "logo", with no extension, next to the assembly.
				if( !Path.IsPathRooted( imageNameOrPath ))
				{
					string model = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
					
					imagePath = Path.Combine( model, imageNameOrPath ); 
				}

				// A missing file yields null instead of an exception, so callers must handle
				// having no logo.
				if( System.IO.File.Exists( imagePath ) )
					image = Image.FromFile( imagePath );
			}

			return image;
		}

		public string GetCertificatePath()
		{
			string rv = (string)base[ this.certificatePath ];

			// Only relative paths are resolved and created; a rooted path is returned as written,
			// even if the directory does not exist.
			if( !Path.IsPathRooted( rv ))
			{
				string model = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );		
			
				rv = Path.Combine( model, rv ); 

				if( !Directory.Exists( rv ) )
				{
					try
					{
						// Failure to create the directory is swallowed, so the returned path may
						// still not exist and callers that open it must expect that.
						Directory.CreateDirectory( rv );
					}
					catch {}
				}
			}

			return rv;
		}
		
		public string BindItemTitle
		{
			get { return base[ this.bindItemTitle ] as string; }
			set { base[ this.bindItemTitle ] = value; }
		}
		
		public bool TrackInformation
		{
			get { return (bool) base[ this.trackInformation ]; }
			set { base[ this.trackInformation ] = value; }
		}
		
		public string LicenseServiceUrl
		{
			get { return base[ this.licenseServiceUrl ] as string; }
			set { base[ this.licenseServiceUrl ] = value; }
		}
		
		public string ExtensionType
		{
			get { return base[ this.extensionType ] as string; }
			set { base[ this.extensionType ] = value; }
		}

		public string HelpFile
		{
			get { return base[ this.helpFile ] as string; }
			set { base[ this.helpFile ] = value; }
		}

		public bool DeleteOriginalAfterSign
		{
			get { return (bool) base[ this.deleteOriginalAfterSign ]; }
			set { base[ this.deleteOriginalAfterSign ] = value; }
		}

		public bool AutoCheckUpdates
		{
			get { return (bool) base[ this.autoCheckUpdates ]; }
			set { base[ this.autoCheckUpdates ] = value; }
		}

		public bool Base64Output
		{
			get { return (bool) base[ this.base64Output ]; }
			set { base[ this.base64Output ] = value; }
		}

		public bool UseTimeStampAuth
		{
			get { return (bool) base[ this.useTimeStampAuth ]; }
			set { base[ this.useTimeStampAuth ] = value; }
		}

		public TimestampElement Timestamp
		{
			get { return base[ this.timestamp ] as TimestampElement; }
			set { base[ this.timestamp ] = value; }
		}

		public FileContentHandlerElementCollection ContentHandlers
		{
			get { return base[ this.contentHandlers ] as FileContentHandlerElementCollection; }
		}

		public FileTransferHandlerElementCollection TransferHandlers
		{
			get { return base[ this.transferHandlers ] as FileTransferHandlerElementCollection; }
		}

		/// <summary>
		/// Created on first access and then reused, so every caller shares one wrapper. Its
		/// contents are a snapshot of the settings collection taken at that first access.
		/// </summary>
		private NameValueCollectionWrapper settingsWrapper;
		public NameValueCollection Settings
		{
			get 
			{
				if( this.settingsWrapper == null )
				{
					this.settingsWrapper = new NameValueCollectionWrapper( base[ this.settings ] as KeyValueConfigurationCollection );
				}

				return this.settingsWrapper;
			}
		}

		public bool UsePKCS11
		{
			get 
			{ 
				// This getter has a side effect: when HashingAlgorithm resolves to the SHA256 OID,
				// it stores true in usePkcs11, which then overrides any false value and is saved
				// with the section. For example, with hashingAlgorithm="SHA256" and
				// usePkcs11="false", the result is true.
				if (HashingAlgorithm == SHA256)
				{
					base[this.usePkcs11] = true;
				}

				return (bool)base[this.usePkcs11]; 
			}
			set { base[ this.usePkcs11 ] = value; }
		}

		/// <summary>
		/// Same caching and snapshot behaviour as the settings wrapper, over the pkcs11Libraries
		/// collection.
		/// </summary>
		private NameValueCollectionWrapper pkcs11LibrariesWrapper;
		public NameValueCollection PKCS11Libraries
		{
			get 
			{
				if( this.pkcs11LibrariesWrapper == null )
				{
					this.pkcs11LibrariesWrapper = new NameValueCollectionWrapper( base[ this.pkcs11Libraries ] as KeyValueConfigurationCollection );
				}

				return this.pkcs11LibrariesWrapper;
			}
		}

		public bool DisableCounterSignature
		{
			get { return (bool)base[this.disableCounterSignature]; }
			set { base[this.disableCounterSignature] = value; }
		}

		public bool DefaultCounterSignatureValue
		{
			get { return (bool)base[this.defaultCounterSignatureValue]; }
			set { base[this.defaultCounterSignatureValue] = value; }
		}

		public bool DisableLongTermSignature
		{
			get { return (bool)base[this.disableLongTermSignature]; }
			set { base[this.disableLongTermSignature] = value; }
		}

		public string HashingAlgorithm
		{
			get 
			{
				// The match is case-sensitive: "SHA256" returns the SHA256 OID, but "sha256" is
				// returned unchanged and so does not trigger the UsePKCS11 override.
				if ((string)base[this.hashingAlgorithm] == "SHA1")
				{
					return Section.SHA1;
				}
				else if ((string)base[this.hashingAlgorithm] == "SHA256")
				{
					return Section.SHA256;
				}
				// Any other value, such as an OID written directly in the file, is passed through
				// as it stands.
				return (string)base[this.hashingAlgorithm];
			}
			// The setter stores exactly what it is given, so setting a name and reading it back
			// returns the mapped OID, not that name.
			set { base[this.hashingAlgorithm] = value; }
		}
		
		public bool DefaultLongTermSignatureValue
		{
			get { return (bool)base[this.defaultLongTermSignatureValue]; }
			set { base[this.defaultLongTermSignatureValue] = value; }
		}

		public bool DisableTimestampType
		{
			get
			{
				return (bool)base[this.disableTimestampType];
			}
			set
			{
				base[this.disableTimestampType] = value;
			}
		}

		public void SetDefaultTimestampTypeValue(RadioButton type1Button, RadioButton type2Button)
		{
			// Both buttons are cleared first, so an unrecognised value leaves neither checked.
			type1Button.Checked = false;
			type2Button.Checked = false;
			string tsType = (string)base[this.defaultTimestampTypeValue];
			// Matching ignores case through ToUpperInvariant: "t2" selects the same button as
			// "T2". Only "DEBUGT1" checks type1Button, while "T1" and "T2" both check type2Button.
			if (tsType.ToUpperInvariant() == "T1")
			{
				type2Button.Checked = true;
			}
			else if (tsType.ToUpperInvariant() == "T2")
			{
				type2Button.Checked = true;
			}
			else if (tsType.ToUpperInvariant() == "DEBUGT1")
			{
				type1Button.Checked = true;
			}
		}

		public string TempFolder
		{
			// Defaults to an empty string, not null, when the attribute is absent.
			get { return base[ this.tempFolder ] as string; }
			set { base[ this.tempFolder ] = value; }
		}

		public bool LogMoniker
		{
			get { return (bool) base[ this.logMoniker ]; }
			set { base[ this.logMoniker ] = value; }
		}

		/// <summary>
		/// Constant name of this section, fixed in code and the same for every instance.
		/// </summary>
		public static string Name
		{
			get { return "esign"; }
		}
	}
}
