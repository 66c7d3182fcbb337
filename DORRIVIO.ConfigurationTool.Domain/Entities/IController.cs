namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    /// <summary>
    /// A controller of a board configuration.
    /// </summary>
    public interface IController
    {
    }
}
