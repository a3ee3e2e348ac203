namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Provides the static <see cref="CommandManager"/> instance for a class.
	/// </summary>
	/// <remarks>
	/// <para>The <see cref="ICommandManagerProvider"/> is also used by hierarchy provider instances
	/// to obtain the <see cref="CommandManager"/> instance of a certain class.</para>
	/// </remarks>
	public interface ICommandManagerProvider
	{
		/// <summary>
		/// Gets the <see cref="CommandManager"/> instance associated for an object.
		/// </summary>
		CommandManager CommandManager{ get;} 		
	}
}
