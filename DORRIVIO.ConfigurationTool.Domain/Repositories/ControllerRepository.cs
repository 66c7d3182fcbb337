using System.Collections.Generic;
using System.Linq;
using DORRIVIO.ConfigurationTool.Domain.Serialization;
using DORRIVIO.ConfigurationTool.Domain.Entities;

namespace DORRIVIO.ConfigurationTool.Domain.Repositories
{
    public partial class ControllerRepository : IRepository<Controller>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControllerRepository" /> class.
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        public ControllerRepository(IProxy proxy)
        {
            // The proxy is stored without checks; a null one only fails on the first call.
            Proxy = proxy;
        }

        #region IRepository<Controller> Members

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>The proxy.</value>
        public IProxy Proxy { get; set; }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Controller> GetAll()
        {
            // Controllers are stored with their boards, so they are read from the proxy's board
            // configurations.
            return Proxy.GetBoardConfigurations().SelectMany(b => b.Controllers);
        }

        /// <summary>
        /// Saves the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Save(Controller entity)
        {
            // A controller is stored with its board.
            Proxy.SaveBoardConfiguration(entity.BoardConfiguration);
        }

        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Delete(Controller entity)
        {
            // Deletion is handed entirely to the proxy; this class keeps no state of its own.
            Proxy.DeleteController(entity);
        }

        #endregion
    }
}
