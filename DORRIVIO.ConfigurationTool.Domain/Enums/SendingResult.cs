namespace DORRIVIO.ConfigurationTool.Domain.Enums
{
	/// <summary>
	/// Sending to boards result
	/// </summary>
	public enum SendingResult
	{
		/// <summary>
		/// No sending was made, most of the time the application is going to close.
		/// </summary>
		None,
		
		/// <summary>
		/// Everything went well.
		/// </summary>
		Successful,
		
		/// <summary>
		/// Configuration was sent but for any reason it couldn't be written on the controller eeprom.
		/// </summary>
		Failed,
		
		/// <summary>
		/// Configuration cannot be written on the controller eeprom because cable or card are broken. An application error window appears.
		/// </summary>
		ApplicationError
	}
}
