namespace JALLELIX.Security.AccessControl
{
	/// <summary>
	/// Marks a service whose operations are guarded by access rights (Permission); a caller
	/// lacking a right gets an AccessDeniedException.
	/// </summary>
	public interface IAclProvider
	{
	}
}
