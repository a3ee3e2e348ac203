using System.IO;
using JALLELIX.Evnotia.WinControls;
using JALLELIX.Tests.WinForms;

namespace JALLELIX.Tests.EvnotiaScreens
{
	/// <summary>
	/// What the Evnotia client's start provides: the resource and icon services (as in
	/// the WinForms tests) with this folder's strings and logon image, the client Service, and an empty
	/// trusted-certificate folder.
	/// </summary>
	internal static class Client
	{
		static readonly object gate = new object();
		static bool ready;

		public static Service Start()
		{
			lock (gate)
			{
				IResourceService resources = Ui.Services();
				Service service = ServiceContainer.Get<Service>();
				if (!ready)
				{
					foreach (string name in new[] { "Strings", "Images" })
						resources.GetType().GetMethod("AddResourceAssembly").Invoke(resources, new object[] { typeof(Client).Assembly, "JALLELIX.Tests.EvnotiaScreens." + name });
					string certs = service.GetCertificationPath();
					if (Directory.Exists(certs))
						Directory.Delete(certs, true);
					Directory.CreateDirectory(certs);
					ready = true;
				}
				return service;
			}
		}
	}
}
