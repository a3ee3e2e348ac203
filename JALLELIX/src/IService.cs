namespace JALLELIX
{
	/// <summary>Marks a service that can be registered in the <see cref="ServiceContainer"/>.</summary>
	public interface IService
	{
	}
}
