using System.IO;
using JALLELIX.Evnotia.WinControls;
using JALLELIX.Tests.WinForms005;

namespace JALLELIX.Tests.EvnotiaWin004
{
	/// <summary>
	/// What the Evnotia client's start provides: the resource and icon services (as in
	/// WinForms005) with this folder's strings and logon image, the client Service, and the test root as the one
	/// trusted certificate.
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
						resources.GetType().GetMethod("AddResourceAssembly").Invoke(resources, new object[] { typeof(Client).Assembly, "JALLELIX.Tests.EvnotiaWin004." + name });
					string certs = service.GetCertificationPath();
					if (Directory.Exists(certs))
						Directory.Delete(certs, true);
					Directory.CreateDirectory(certs);
					File.Copy(Path.Combine(TestServer.Instance.Folder, "root.cer"), Path.Combine(certs, "root.cer"));
					ready = true;
				}
				return service;
			}
		}
	}
}
