using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.EventArgs;

namespace DORRIVIO.ConfigurationTool.Domain.Protocols
{
	/// <summary>
	/// MINEVEL Protocol description.
	/// </summary>
	public interface IMinevelProtocol
	{
		/// <summary>
		/// Occurs when the port is connecting.
		/// </summary>
		event System.EventHandler Connecting;

		/// <summary>
		/// Occurs when the port is connected.
		/// </summary>
		event System.EventHandler Connected;

		/// <summary>
		/// Occurs when the port is disconnecting.
		/// </summary>
		event System.EventHandler Disconnecting;

		/// <summary>
		/// Occurs when the port is disconnected.
		/// </summary>
		event System.EventHandler<ErrorOccurredEventArgs> Disconnected;

		/// <summary>
		/// Gets or sets the port.
		/// </summary>
		/// <value>
		/// The port.
		/// </value>
		string Port { get; set; }

		/// <summary>
		/// Gets the max terminal quantity allowed in all the controllers.
		/// </summary>
		/// <value>
		/// The max terminal quantity allowed.
		/// </value>
		int MaxTerminalQuantityAllowed { get; }

		/// <summary>
		/// Sends the configuration.
		/// </summary>
		/// <param name="config">The config.</param>
		void SendConfiguration(BoardConfiguration config);

		/// <summary>
		/// Sends the keyboard layout.
		/// </summary>
		/// <param name="config">The config.</param>
		void SendKeyboardLayout(BoardConfiguration config);

		/// <summary>
		/// Gets the keyboard layout.
		/// </summary>
		/// <param name="config">The config.</param>
		void GetKeyboardLayout(BoardConfiguration config);

		/// <summary>
		/// Gets the last gotten configuration.
		/// </summary>
		/// <returns></returns>
		BoardConfiguration GetLastGottenConfiguration();

		/// <summary>
		/// Gets the max terminal quantity allowed.
		/// </summary>
		void GetMaxTerminalQuantityAllowed();
	}
}
