using System.Collections.Generic;
using DORRIVIO.ConfigurationTool.Domain.Serialization;

namespace DORRIVIO.ConfigurationTool.Domain.Repositories
{
	/// <summary>
	/// Repository template interface.
	/// </summary>
	public interface IRepository<T>
	{
		/// <summary>
		/// Gets or sets the proxy. The proxy where the methods are going to refresh
		/// </summary>
		/// <value>
		/// The proxy.
		/// </value>
		IProxy Proxy { get; set; }

		/// <summary>
		/// Gets all entities.
		/// </summary>
		/// <returns></returns>
		IEnumerable<T> GetAll();

		/// <summary>
		/// Saves the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void Save(T entity);

		/// <summary>
		/// Deletes the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void Delete(T entity);
	}
}
