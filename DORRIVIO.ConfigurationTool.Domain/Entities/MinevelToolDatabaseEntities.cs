using System.Data.Metadata.Edm;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Data.EntityClient;
using DORRIVIO.ConfigurationTool.Domain.Entities;

// The model's relationships, which the entities' navigation properties name.
[assembly: EdmSchema()]
[assembly: EdmRelationship("MinevelToolDatabaseModel", "FK_BoardConfigurations_Controllers", "BoardConfiguration", RelationshipMultiplicity.One, typeof(BoardConfiguration), "Controller", RelationshipMultiplicity.Many, typeof(Controller))]
[assembly: EdmRelationship("MinevelToolDatabaseModel", "FK_Controllers_Terminals", "Controller", RelationshipMultiplicity.One, typeof(Controller), "Terminal", RelationshipMultiplicity.Many, typeof(Terminal))]

namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    public partial class MinevelToolDatabaseEntities : ObjectContext
    {
        /// <summary>
        /// Takes the connection string named MinevelToolDatabaseEntities from the application
        /// configuration; the second argument names the entity container.
        /// </summary>
        public MinevelToolDatabaseEntities()
            : base("name=MinevelToolDatabaseEntities", "MinevelToolDatabaseEntities")
        {
            // With lazy loading on, navigation properties fetch related rows on first access, but
            // only while this context is alive.
            this.ContextOptions.LazyLoadingEnabled = true;           
        }
    
        public MinevelToolDatabaseEntities(string connectionString)
            : base(connectionString, "MinevelToolDatabaseEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;  
        }
    
        public MinevelToolDatabaseEntities(EntityConnection connection)
            : base(connection, "MinevelToolDatabaseEntities")
        {
            this.ContextOptions.LazyLoadingEnabled = true;  
        }

        #region ObjectSet Properties
        
        public ObjectSet<BoardConfiguration> BoardConfigurations
        {
            get
            {
                // Created on first use and cached, so every read on one context returns the same
                // ObjectSet.
                return _BoardConfigurations  ?? (_BoardConfigurations = CreateObjectSet<BoardConfiguration>("BoardConfigurations"));
            }
        }
        private ObjectSet<BoardConfiguration> _BoardConfigurations;

        public ObjectSet<Controller> Controllers
        {
            get
            {
                return _Controllers  ?? (_Controllers = CreateObjectSet<Controller>("Controllers"));
            }
        }

        private ObjectSet<Controller> _Controllers;
        public ObjectSet<Terminal> Terminals
        {
            get
            {
                return _Terminals  ?? (_Terminals = CreateObjectSet<Terminal>("Terminals"));
            }
        }
        private ObjectSet<Terminal> _Terminals;

        public ObjectSet<Configuration> Configurations
        {
            get
            {
                return _Configurations  ?? (_Configurations = CreateObjectSet<Configuration>("Configurations"));
            }
        }
        private ObjectSet<Configuration> _Configurations;
        #endregion

        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the BoardConfigurations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToBoardConfigurations(BoardConfiguration boardConfiguration)
        {
            // Marks the object as Added; it is inserted on the next SaveChanges.
            base.AddObject("BoardConfigurations", boardConfiguration);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the Controllers EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToControllers(Controller controller)
        {
            base.AddObject("Controllers", controller);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Terminals EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToTerminals(Terminal terminal)
        {
            base.AddObject("Terminals", terminal);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Configurations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToConfigurations(Configuration configuration)
        {
            base.AddObject("Configurations", configuration);
        }

        #endregion
    }

}
