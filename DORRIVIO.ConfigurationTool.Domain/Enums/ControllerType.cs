namespace DORRIVIO.ConfigurationTool.Domain.Enums
{
	/// <summary>
	/// Controller types a board configuration accepts.
	/// </summary>
	public enum ControllerType
	{
		/// <summary>
		/// DORRIVIO2 controller.
		/// </summary>
		DORRIVIO2
	}
}
