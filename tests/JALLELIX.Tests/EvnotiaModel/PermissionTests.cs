/*
 * Checks the integer values and the name of ApplicationPermission, and how its values combine.
 */
using JALLELIX.Evnotia.Permissions;
using JALLELIX.Security.AccessControl;
using Xunit;

namespace JALLELIX.Tests.EvnotiaModel
{
	public class PermissionTests
	{
		[Fact]
		public void PermissionsCombineAndConvert()
		{
			Assert.Equal(15, (int)ApplicationPermission.FullRights);
			Assert.Equal("FullRights", ApplicationPermission.FullRights.Name);

			// The OR of the two values is a Permission whose integer value must be 10.
			Permission editAndReport = ApplicationPermission.EditMembers | ApplicationPermission.Report;
			Assert.Equal(10, (int)editAndReport);
			Assert.Equal(1, (int)Permission.ChangePermissions);
		}
	}
}
