/*
 * Holds the timestamp server settings nested inside the section: the server address, a policy OID,
 * and the credentials sent with them. PolicyOid converts between the OID string stored in the
 * configuration and a BouncyCastle DerObjectIdentifier, and the other properties pass strings
 * through unchanged.
 */
using System.Configuration;

namespace JALLELIX.ESign.WinControls.Configuration
{
	public class TimestampElement : ConfigurationElement
	{		
		private ConfigurationProperty serverUrl;
		private ConfigurationProperty policyOid;
		private ConfigurationProperty username;
		private ConfigurationProperty password;

		public TimestampElement()
		{
			// These attributes are marked required but also carry defaults.
			this.serverUrl = new ConfigurationProperty( "serverUrl", typeof(string), "http://ts.e-guven.com", ConfigurationPropertyOptions.IsRequired );
			this.policyOid = new ConfigurationProperty( "policyOid", typeof(string), "1.3.6.1.4.1.601.10.3.2" );
			this.username = new ConfigurationProperty( "username", typeof(string), "TIMESTAMP_USERNAME_PLACEHOLDER", ConfigurationPropertyOptions.IsRequired );
			this.password = new ConfigurationProperty( "password", typeof(string), "TIMESTAMP_PASSWORD_PLACEHOLDER", ConfigurationPropertyOptions.IsRequired );
		
			// The property collection is shared by all instances of the type (Mono adds every
			// instance's copies again, and then saves defaults), so it is filled once.
			if (this.Properties.Contains("serverUrl")) return;
			base.Properties.Add( this.serverUrl );
			base.Properties.Add( this.policyOid );
			base.Properties.Add( this.username );
			base.Properties.Add( this.password );
		}

		public string ServerUrl
		{
			get { return (string)base[this.serverUrl]; }
			set { base[this.serverUrl] = value; }
		}

		public Org.BouncyCastle.Asn1.DerObjectIdentifier PolicyOid
		{
			get 
			{ 
				// A null or empty value gives a null identifier instead of an object. Any other
				// string goes to the DerObjectIdentifier constructor, which throws if it is not a
				// valid dotted OID.
				string rv = (string)base[this.policyOid];

				if( !string.IsNullOrEmpty( rv ) )
					return new Org.BouncyCastle.Asn1.DerObjectIdentifier( (string)base[this.policyOid] ); 

				return null;
			}
			set 
			{
				if( value != null )
				{
					// Only the identifier's dotted string form is stored, so a value set here
					// reads back as a new object with equal Id.
					base[this.policyOid] = value.Id; 
				}
				else
				{
					// Storing null clears the OID, so the getter then returns null.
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
