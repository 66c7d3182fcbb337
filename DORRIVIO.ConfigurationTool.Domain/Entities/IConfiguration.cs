namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    /// <summary>
    /// The stored connection settings.
    /// </summary>
    public interface IConfiguration
    {
    }
}
