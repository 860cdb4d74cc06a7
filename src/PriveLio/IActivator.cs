namespace PriveLio
{
	/// <summary>
	/// Marks the components of the PlatformConfig/PriveLioPlatform prefab that Activator brings up.
	/// </summary>
	public interface IActivator
	{
	}
}
