namespace DORRIVIO.ConfigurationTool.Domain.Enums
{
	/// <summary>
	/// MINEVEL Commands
	/// </summary>
	public enum ProtocolCommand
	{
		/// <summary>
		/// Sends the configuration.
		/// </summary>
		SendConfiguration,

		/// <summary>
		/// Sends the keyboard.
		/// </summary>
		SendKeyboard,

		/// <summary>
		/// Gets the configuration.
		/// </summary>
		GetConfiguration,

		/// <summary>
		/// Gets the keyboard.
		/// </summary>
		GetKeyboard,

		/// <summary>
		/// Gets the max terminal quantity allowed that are connected to any of the controllers.
		/// </summary>
		GetMaxTerminalQuantityAllowed
	}
}
