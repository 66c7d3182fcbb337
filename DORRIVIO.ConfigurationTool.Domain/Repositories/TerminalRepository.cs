using System.Collections.Generic;
using System.Linq;
using DORRIVIO.ConfigurationTool.Domain.Serialization;
using DORRIVIO.ConfigurationTool.Domain.Entities;

namespace DORRIVIO.ConfigurationTool.Domain.Repositories
{
    public partial class TerminalRepository : IRepository<Terminal>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TerminalRepository" /> class.
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        public TerminalRepository(IProxy proxy)
        {
            // The proxy is stored without checks; a null one only fails on the first call.
            Proxy = proxy;
        }

        #region IRepository<Terminal> Members

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>The proxy.</value>
        public IProxy Proxy { get; set; }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Terminal> GetAll()
        {
            // Terminals are stored with their boards, so they are read from the proxy's board
            // configurations through their controllers.
            return Proxy.GetBoardConfigurations().SelectMany(b => b.Controllers).SelectMany(c => c.Terminals);
        }

        /// <summary>
        /// Saves the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Save(Terminal entity)
        {
            // A terminal is stored with its controller's board.
            Proxy.SaveBoardConfiguration(entity.Controller.BoardConfiguration);
        }

        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Delete(Terminal entity)
        {
            // Deletion is handed entirely to the proxy; this class keeps no state of its own.
            Proxy.DeleteTerminal(entity);
        }

        #endregion
    }
}
