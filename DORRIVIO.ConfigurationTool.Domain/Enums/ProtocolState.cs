namespace DORRIVIO.ConfigurationTool.Domain.Enums
{
	/// <summary>
	/// MINEVEL Protocol States
	/// </summary>
	public enum ProtocolState
	{
		/// <summary>
		/// Initial state
		/// </summary>
		Stx,

		/// <summary>
		/// Transmission Ended
		/// </summary>
		Etx,

		/// <summary>
		/// Checksum received
		/// </summary>
		Crc,

		/// <summary>
		/// End of transmission
		/// </summary>
		Eot,

		/// <summary>
		/// Command acknowledged
		/// </summary>
		Ack,

		/// <summary>
		/// Protocol finished
		/// </summary>
		Finished
	}
}
