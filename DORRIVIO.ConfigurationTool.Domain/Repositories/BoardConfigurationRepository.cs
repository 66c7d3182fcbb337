using System.Collections.Generic;
using DORRIVIO.ConfigurationTool.Domain.Serialization;
using DORRIVIO.ConfigurationTool.Domain.Entities;

namespace DORRIVIO.ConfigurationTool.Domain.Repositories
{
    public class BoardConfigurationRepository : IRepository<BoardConfiguration>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoardConfigurationRepository" /> class.
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        public BoardConfigurationRepository(IProxy proxy)
        {
            // The proxy is stored without checks; a null one only fails on the first call.
            Proxy = proxy;
        }

        #region IRepository<BoardConfiguration> Members

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>The proxy.</value>
        public IProxy Proxy { get; set; }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<BoardConfiguration> GetAll()
        {
            // Returns whatever sequence the proxy gives. Nothing is cached, so each call goes back
            // to the proxy.
            return Proxy.GetBoardConfigurations();
        }

        /// <summary>
        /// Saves the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Save(BoardConfiguration entity)
        {
            // No validation runs here; the entity goes to the proxy as is, without its
            // IDataErrorInfo results being checked.
            Proxy.SaveBoardConfiguration(entity);
        }

        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Delete(BoardConfiguration entity)
        {
            Proxy.DeleteBoardConfiguration(entity);
        }

        #endregion
    }
}
