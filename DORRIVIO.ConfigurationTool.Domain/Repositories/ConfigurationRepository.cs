using System.Collections.Generic;
using DORRIVIO.ConfigurationTool.Domain.Serialization;
using DORRIVIO.ConfigurationTool.Domain.Entities;

namespace DORRIVIO.ConfigurationTool.Domain.Repositories
{
    public class ConfigurationRepository : IRepository<Configuration>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationRepository" /> class.
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        public ConfigurationRepository(IProxy proxy)
        {
            // The proxy is stored without checks; a null one only fails on the first call.
            Proxy = proxy;
        }

        #region IRepository<Configuration> Members

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>The proxy.</value>
        public IProxy Proxy { get; set; }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Configuration> GetAll()
        {
            // Returns whatever sequence the proxy gives. Nothing is cached, so each call goes back
            // to the proxy.
            return Proxy.GetConfiguration();
        }

        /// <summary>
        /// Saves the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Save(Configuration entity)
        {
            // No validation runs here; the entity goes to the proxy as is.
            Proxy.SaveConfiguration(entity);
        }

        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Delete(Configuration entity)
        {
            Proxy.DeleteConfiguration(entity);
        }

        #endregion
    }
}
