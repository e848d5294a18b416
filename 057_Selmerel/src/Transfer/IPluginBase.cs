namespace Selmerel.Transfer
{
	/// <summary>
	/// Implemented by plug-in classes loaded from a plug-in assembly; PluginInfo stores their
	/// settings as XML and creates them again by class name.
	/// </summary>
	public interface IPluginBase
	{
	}
}
