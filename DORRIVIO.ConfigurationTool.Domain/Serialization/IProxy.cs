using System.Collections;
using System.Collections.Generic;
using System.Data.Objects;
using DORRIVIO.ConfigurationTool.Domain.Entities;

namespace DORRIVIO.ConfigurationTool.Domain.Serialization
{
	/// <summary>
	/// Provide read-write access to the configuration data.
	/// </summary>
	public interface IProxy
	{
		/// <summary>
		/// Saves all changes made in this context to the underlying database.
		/// </summary>
		void SaveChanges();

		/// <summary>
		/// Refreshes store entity objects in the object context with the current database values.
		/// </summary>
		/// <param name="refreshMode">The refresh mode.</param>
		/// <param name="collection">The collection.</param>
		void Refresh(RefreshMode refreshMode, IEnumerable collection);

		/// <summary>
		/// Refreshes store entity objects in the object context with the current database values.
		/// </summary>
		/// <param name="refreshMode">The refresh mode.</param>
		/// <param name="entity">The entity.</param>
		void Refresh(RefreshMode refreshMode, object entity);

		/// <summary>
		/// Returns a list of BoardConfiguration.
		/// </summary>
		/// <returns></returns>
		IEnumerable<BoardConfiguration> GetBoardConfigurations();

		/// <summary>
		/// Returns a list of Configuration.
		/// </summary>
		/// <returns></returns>
		IEnumerable<Configuration> GetConfiguration();

		/// <summary>
		/// Saves the board configuration.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void SaveBoardConfiguration(BoardConfiguration entity);

		/// <summary>
		/// Deletes the board configuration.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void DeleteBoardConfiguration(BoardConfiguration entity);

		/// <summary>
		/// Deletes the controller.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void DeleteController(Controller entity);

		/// <summary>
		/// Deletes the terminal.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void DeleteTerminal(Terminal entity);

		/// <summary>
		/// Deletes the configuration.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void DeleteConfiguration(Configuration entity);

		/// <summary>
		/// Saves the configuration.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void SaveConfiguration(Configuration entity);
	}
}
