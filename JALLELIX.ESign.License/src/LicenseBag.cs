using System;

namespace JALLELIX.ESign.License
{
	/// <summary>
	/// What a verified licence file grants: to whom, for which certificate, when and which features.
	/// </summary>
	public class LicenseBag
	{
		private string subject;
		private string serialNumber;
		private DateTime? startDate;
		private DateTime? endDate;
		private int features;
		private object tag;

		internal LicenseBag(string subject, string serialNumber, DateTime? startDate, DateTime? endDate, int features)
		{
			this.subject = subject;
			this.serialNumber = serialNumber;
			this.startDate = startDate;
			this.endDate = endDate;
			this.features = features;
		}

		/// <summary>
		/// Gets the licence holder's name.
		/// </summary>
		public string Subject
		{
			get { return subject; }
		}

		/// <summary>
		/// Gets the first day of the licence, or null when it has no start.
		/// </summary>
		public DateTime? StartDate
		{
			get { return startDate; }
		}

		/// <summary>
		/// Gets the last moment of the licence, or null when it does not end.
		/// </summary>
		public DateTime? EndDate
		{
			get { return endDate; }
		}

		/// <summary>
		/// Gets or sets data of the caller, such as the licence file name.
		/// </summary>
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		/// <summary>
		/// Gets the serial number (hexadecimal) of the certificate the licence is issued for.
		/// </summary>
		internal string SerialNumber
		{
			get { return serialNumber; }
		}

		/// <summary>
		/// Gets the granted features as flags.
		/// </summary>
		internal int Features
		{
			get { return features; }
		}
	}
}
