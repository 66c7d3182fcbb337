using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Objects;
using DORRIVIO.ConfigurationTool.Domain.Entities;

namespace DORRIVIO.ConfigurationTool.Domain.Serialization
{
	/// <summary>
	/// Entity Framework access to the configuration data, through one object context.
	/// </summary>
	public class ProxyEF : IProxy
	{
		private readonly MinevelToolDatabaseEntities context = new MinevelToolDatabaseEntities();

		public void SaveChanges()
		{
			context.SaveChanges();
		}

		public void Refresh(RefreshMode refreshMode, IEnumerable collection)
		{
			context.Refresh(refreshMode, collection);
		}

		public void Refresh(RefreshMode refreshMode, object entity)
		{
			context.Refresh(refreshMode, entity);
		}

		public IEnumerable<BoardConfiguration> GetBoardConfigurations()
		{
			return context.BoardConfigurations;
		}

		public IEnumerable<Configuration> GetConfiguration()
		{
			return context.Configurations;
		}

		/// <summary>
		/// A board the context does not track yet is added with its controllers and terminals;
		/// changes to a tracked one are written by SaveChanges.
		/// </summary>
		public void SaveBoardConfiguration(BoardConfiguration entity)
		{
			if (entity.EntityState == EntityState.Detached)
			{
				context.BoardConfigurations.AddObject(entity);
			}
		}

		public void DeleteBoardConfiguration(BoardConfiguration entity)
		{
			context.DeleteObject(entity);
		}

		public void DeleteController(Controller entity)
		{
			context.DeleteObject(entity);
		}

		public void DeleteTerminal(Terminal entity)
		{
			context.DeleteObject(entity);
		}

		public void DeleteConfiguration(Configuration entity)
		{
			context.DeleteObject(entity);
		}

		public void SaveConfiguration(Configuration entity)
		{
			if (entity.EntityState == EntityState.Detached)
			{
				context.Configurations.AddObject(entity);
			}
		}
	}
}
