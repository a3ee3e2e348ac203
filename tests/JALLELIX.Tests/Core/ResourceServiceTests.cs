/*
 * Creates and registers the internal ResourceService the way the program's start does, then checks
 * the culture and strings read through the service container.
 */
using System;
using Xunit;

namespace JALLELIX.Tests.Core
{
	public class ResourceServiceTests
	{
		[Fact]
		public void ReadsStringsFromAssembliesOfTheResourcesSection()
		{
			// As the program's start does: the internal ResourceService is created and registered.
			Type type = typeof(IResourceService).Assembly.GetType("JALLELIX.ResourceService", true);
			// GetType with true throws if the type is missing; CreateInstance with true reaches a
			// non-public constructor.
			IResourceService created = (IResourceService)Activator.CreateInstance(type, true);
			// Registration is skipped when one is already registered in the process-wide
			// container, for example by an earlier test.
			if (!ServiceContainer.IsExisting(type))
			{
				ServiceContainer.Add((IService)created);
			}

			IResourceService resources = ServiceContainer.Get<IResourceService>();
			Assert.Equal("en-US", resources.CurrentCulture.Name);
			// A null first argument, the key, then "Foo" filled into the message.
			Assert.Equal("Unknown operation 'Foo'.", resources.GetString(null, "UnknownOperation", "Foo"));
			Assert.Equal("Invalid task if statement.", resources.GetString("Invalid", "IfStatement"));
			// A key with no string comes back as the key itself.
			Assert.Equal("NoSuchKey", resources.GetString("NoSuchKey"));
		}
	}
}
