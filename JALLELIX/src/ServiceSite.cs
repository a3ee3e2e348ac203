/*
 * Registers service objects by their runtime type, locking the dictionary around every read and
 * write. Get<T> and GetService look up an exact type and, if none is stored, build one with its
 * parameterless constructor and store it, yielding null when that fails.
 */
using System;
using System.Collections.Generic;

namespace JALLELIX
{
	/// <summary>
	/// Provides a basic implementation of the <see cref="IServiceProvider"/> interface.
	/// </summary>
	public class ServiceSite : IServiceProvider
	{
		/// <summary>
		/// Keys are concrete runtime types, so a lookup by an interface type never matches a stored
		/// entry.
		/// </summary>
		Dictionary<Type, IService> services = new Dictionary<Type, IService>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceSite"/> class.
		/// </summary>
		public ServiceSite()
		{
		}

		/// <summary>
		/// Throws if a service of the same runtime type is already registered, because
		/// Dictionary.Add rejects duplicate keys.
		/// </summary>
		public void Add(IService service)
		{
			if (service == null)
				throw new ArgumentNullException("service");

			lock (services)
				services.Add(service.GetType(), service);
		}

		public void Remove(IService service)
		{
			if (service == null)
				throw new ArgumentNullException("service");

			lock (services)
				services.Remove(service.GetType());
		}

		public void Remove<T>()
		{
			lock (services)
			{
				// Matches are gathered first because removing entries while enumerating the values
				// would throw.
				List<IService> remSvcs = new List<IService>();

				foreach (IService svc in services.Values)
					if (svc is T)
						remSvcs.Add(svc);

				foreach (IService svc in remSvcs)
					services.Remove(svc.GetType());
			}
		}

		public void Clear()
		{
			lock (services)
				services.Clear();
		}

		public T Get<T>() where T : class, IService
		{
			IService value;

			lock (services)
			{
				if (!services.TryGetValue(typeof(T), out value))
				{
					try
					{
						value = Activator.CreateInstance<T>();
						services.Add(value.GetType(), value);
					}
					catch { }
				}
			}

			return value as T;
		}

		/// <summary>
		/// Implements <see cref="IServiceProvider.GetService"/>.
		/// </summary>
		public object GetService(Type service)
		{
			IService value;

			lock (services)
			{
				if (!services.TryGetValue(service, out value))
				{
					try
					{
						// A created object that is not an IService leaves value null, so the next
						// line throws and the catch returns null.
						value = Activator.CreateInstance(service) as IService;
						services.Add(value.GetType(), value);
					}
					catch { }
				}
			}

			return value;
		}

		public void CopyFrom(ServiceSite sourceSite)
		{
			if (sourceSite == null)
				throw new ArgumentNullException("sourceSite");

			if (sourceSite == this)
				throw new ArgumentException("sourceSite");

			// Snapshots the source under its own lock, then adds under this lock, so the two locks
			// are never held together; a type already present here throws partway through.
			List<IService> srcSvcs;

			lock (sourceSite.services)
				srcSvcs = new List<IService>(sourceSite.services.Values);

			lock (services)
			{
				foreach (IService svc in srcSvcs)
					services.Add(svc.GetType(), svc);
			}
		}
	}
}
