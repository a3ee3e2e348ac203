namespace JALLELIX.Security.AccessControl
{
	using System;

	/// <summary>
	/// A right, kept as a bit value with a name. Rights combine with | into one value; derived
	/// classes add their own rights as further bits.
	/// </summary>
	[SerializableAttribute]
	public class Permission
	{
		#region Fields

		private readonly int value;
		private readonly string name;

		#endregion Fields

		#region Constructors

		protected Permission(int value, string name)
		{
			this.value = value;
			this.name = name;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// The right to change the rights of others; bit 1, below the rights of derived classes.
		/// </summary>
		public static Permission ChangePermissions => new Permission(1, "ChangePermissions");

		public int Value => value;

		public string Name => name;

		#endregion Properties

		#region Operators

		public static Permission operator |(Permission left, Permission right)
		{
			return new Permission(left.value | right.value, left.name + ", " + right.name);
		}

		public static explicit operator int(Permission permission)
		{
			return permission.value;
		}

		#endregion Operators
	}
}
