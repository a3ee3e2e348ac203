/*
 * Defines named application permission flags on the base Permission type and combines them into a
 * full-rights value.
 */
namespace JALLELIX.Evnotia.Permissions
{
	using System;

	using JALLELIX.Security.AccessControl;


	[SerializableAttribute]
	public class ApplicationPermission : Permission
	{
		#region Constructors

		/// <summary>
		/// Private, so instances come only from the static properties.
		/// </summary>
		private ApplicationPermission(int value, string name)
			: base(value, name)
		{
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Builds a new instance on every read; 2, 4 and 8 are separate bits.
        /// </summary>
        public static ApplicationPermission EditMembers => new ApplicationPermission(2, "EditMembers");

        public static ApplicationPermission EditCompanies => new ApplicationPermission(4, "EditCompanies");

        public static ApplicationPermission Report => new ApplicationPermission(8, "Report");

        /// <summary>
        /// ORs the inherited ChangePermissions with the three flags above, cast to int.
        /// </summary>
        public static ApplicationPermission FullRights =>
            new ApplicationPermission(
                (int)(ChangePermissions |
                EditMembers |
                EditCompanies |
                Report),
                "FullRights");

        #endregion Properties
    }
}
