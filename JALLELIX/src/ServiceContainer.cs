using System;
using System.Collections.Generic;

namespace JALLELIX
{
	/// <summary>
	/// All static members share one instance, created when the type is initialized.
	/// </summary>
	public sealed class ServiceContainer
	{
		#region Public Interface

		/// <summary>
		/// Adds a service to the service container.
		/// </summary>
		public static void Add(IService service)
		{
			instance.InternalAdd(service);
		}

		/// <summary>
		/// Removes a service from the service container.
		/// </summary>
		public static void Remove(IService service)
		{
			instance.InternalRemove(service);
		}

		/// <summary>
		/// Gets a service from the service container.
		/// </summary>
		public static T Get<T>() where T : IService
		{
			return instance.InternalGet<T>();
		}

		/// <summary>
		/// Determines whether a service of the specified type is existing in the service container.
		/// </summary>
		public static bool IsExisting(Type type)
		{
			return instance.InternalIsExisting(type);
		}

		/// <summary>
		/// Gets all the registered services.
		/// </summary>
		public static IService[] GetAll()
		{
			return instance.InternalGetAll();
		}

		#endregion

		#region Singleton Pattern

		private List<IService> services = new List<IService>();
		private static ServiceContainer instance = new ServiceContainer();
		private ServiceContainer()
		{
		}

		#endregion

		#region Internal Logic

		private void InternalAdd(IService service)
		{
			// Duplicates are allowed, and Remove drops only the first equal entry.
			services.Add(service);
		}

		private void InternalRemove(IService service)
		{
			services.Remove(service);
		}

		private T InternalGet<T>() where T : IService
		{
			// Services are searched in registration order, so asking for an interface or base type
			// returns the earliest match.
			foreach (IService service in services)
			{
				if (service is T)
				{
					return (T)service;
				}
			}

			// If nothing matches, T is created through its parameterless constructor and
			// registered so later calls get the same object. If creation fails, the error is
			// swallowed and default(T) is returned without being registered.
			T newService = default(T);
			try
			{
				newService = Activator.CreateInstance<T>();
				services.Add(newService);
			}
			catch
			{
			}

			return newService;
		}

		private bool InternalIsExisting(Type type)
		{
			foreach (IService service in services)
			{
				if (type.IsInstanceOfType(service))
				{
					return true;
				}
			}

			return false;
		}

		private IService[] InternalGetAll()
		{
			return services.ToArray();
		}

		#endregion
	}
}
