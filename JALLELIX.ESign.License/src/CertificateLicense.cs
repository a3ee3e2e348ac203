namespace JALLELIX.ESign.License
{
	/// <summary>
	/// The licence <see cref="LicenseProvider"/> grants: the serial number of the licensed
	/// certificate as key, and the verified licence file's contents.
	/// </summary>
	internal class CertificateLicense : System.ComponentModel.License
	{
		private string key;
		private LicenseBag bag;

		internal CertificateLicense(string key, LicenseBag bag)
		{
			this.key = key;
			this.bag = bag;
		}

		internal LicenseBag Bag
		{
			get { return bag; }
		}

		public override string LicenseKey
		{
			get { return key; }
		}

		public override void Dispose()
		{
		}
	}
}
