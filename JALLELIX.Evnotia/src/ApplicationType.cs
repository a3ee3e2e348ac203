namespace JALLELIX.Evnotia
{
	/// <summary> 
	///  Uygulama türü
	/// 
	/// </summary>
	public enum ApplicationType
	{
		/// <summary> 
		///  Bilinmeyen uygulama türü
		/// 
		/// </summary>
		None = 0x0,

		/// <summary> 
		///  Fat-Client
		/// 
		/// </summary>
		Desktop = 0x1,

		/// <summary> 
		///  Web sunucusu uygulaması
		/// 
		/// </summary>
		Web = 0x2,
		
		/// <summary> 
		///  TSM uygulaması
		/// 
		/// </summary>
		Agent = 0x3,
	}
}
