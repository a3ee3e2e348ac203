using System.Configuration;

namespace JALLELIX.ESign.WinControls.Configuration
{
	/// <summary>
	/// Timestamp server address, policy and login, each with a built-in default used when the
	/// attribute is absent.
	/// </summary>
	public class TimestampElement : ConfigurationElement
	{		
		private ConfigurationProperty serverUrl;
		private ConfigurationProperty policyOid;
		private ConfigurationProperty username;
		private ConfigurationProperty password;

		private ConfigurationPropertyCollection properties = new ConfigurationPropertyCollection();

		/// <summary>
		/// Each instance keeps its own properties: Mono shares the base collection among all the
		/// instances of a type, so values were read back and saved under the wrong properties.
		/// </summary>
		protected override ConfigurationPropertyCollection Properties
		{
			get { return this.properties; }
		}

		public TimestampElement()
		{
			this.serverUrl = new ConfigurationProperty( "serverUrl", typeof(string), "http://ts.e-guven.com", ConfigurationPropertyOptions.IsRequired );
			this.policyOid = new ConfigurationProperty( "policyOid", typeof(string), "1.3.6.1.4.1.601.10.3.2" );
			this.username = new ConfigurationProperty( "username", typeof(string), "TIMESTAMP_USERNAME_PLACEHOLDER", ConfigurationPropertyOptions.IsRequired );
			this.password = new ConfigurationProperty( "password", typeof(string), "TIMESTAMP_PASSWORD_PLACEHOLDER", ConfigurationPropertyOptions.IsRequired );
		
			this.Properties.Add( this.serverUrl );
			this.Properties.Add( this.policyOid );
			this.Properties.Add( this.username );
			this.Properties.Add( this.password );
		}

		public string ServerUrl
		{
			get { return (string)base[this.serverUrl]; }
			set { base[this.serverUrl] = value; }
		}

		/// <summary>
		/// An empty or missing policy gives null instead of an identifier; setting null clears the
		/// stored value.
		/// </summary>
		public Org.BouncyCastle.Asn1.DerObjectIdentifier PolicyOid
		{
			get 
			{ 
				string rv = (string)base[this.policyOid];

				if( !string.IsNullOrEmpty( rv ) )
					return new Org.BouncyCastle.Asn1.DerObjectIdentifier( (string)base[this.policyOid] ); 

				return null;
			}
			set 
			{
				if( value != null )
				{
					base[this.policyOid] = value.Id; 
				}
				else
				{
					base[this.policyOid] = null; 
				}
			}
		}

		public string Username
		{
			get { return (string)base[this.username]; }
			set { base[this.username] = value; }
		}

		public string Password
		{
			get { return (string)base[this.password]; }
			set { base[this.password] = value; }
		}
	}
}
