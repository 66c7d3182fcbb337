using System.Data.Objects.DataClasses;

namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    /// <summary>
    /// A board configuration: its controllers.
    /// </summary>
    public interface IBoardConfiguration
    {
        EntityCollection<Controller> Controllers { get; }
    }
}
