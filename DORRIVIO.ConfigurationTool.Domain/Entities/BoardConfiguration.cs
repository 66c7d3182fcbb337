/*
 * Maps a board configuration row of the entity model to an object whose Id is the key, whose Name
 * is required, and whose Controllers come from the one-board-to-many-controllers relationship.
 * Every property setter routes changes through the change tracker, so edits can be saved later.
 * The IDataErrorInfo members let a bound view ask for a message per column, and HasErrors folds
 * those messages into one flag.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    [EdmEntityTypeAttribute(NamespaceName="MinevelToolDatabaseModel", Name="BoardConfiguration")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class BoardConfiguration : EntityObject, IDataErrorInfo, IBoardConfiguration
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new BoardConfiguration object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        public static BoardConfiguration CreateBoardConfiguration(global::System.Guid id, global::System.String name)
        {
            // Id and Name go through their setters, so the change hooks run and a null name is
            // rejected at once rather than at save time.
            BoardConfiguration boardConfiguration = new BoardConfiguration();
            boardConfiguration.Id = id;
            boardConfiguration.Name = name;
            return boardConfiguration;
        }

        #endregion
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Assigning the same key again does nothing: no hooks run and nothing is reported
                // to the change tracker.
                if (_Id != value)
                {
                    OnIdChanging(value);
                    ReportPropertyChanging("Id");
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                    OnIdChanged();
                }
            }
        }
        private global::System.Guid _Id;
        partial void OnIdChanging(global::System.Guid value);
        partial void OnIdChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // Unlike Id, every assignment runs the hooks and reports a change, even when the
                // new name equals the old one.
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                // Passing false marks the column as non-nullable, so a null name throws here; an
                // empty string is stored and only shows up through the indexer.
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
                OnNameChanged();
            }
        }
        private global::System.String _Name;
        partial void OnNameChanging(global::System.String value);
        partial void OnNameChanged();

        #endregion
    
        #region Navigation Properties
        
        [XmlIgnore()]
        [DataMemberAttribute()]
        [SoapIgnore()]
        [EdmRelationshipNavigationPropertyAttribute("MinevelToolDatabaseModel", "FK_BoardConfigurations_Controllers", "Controller")]
        public EntityCollection<Controller> Controllers
        {
            get
            {
                // The collection is looked up through the relationship manager on each read, by
                // relationship and role name; these names must match the relationship the model
                // declares for board and controllers.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Controller>("MinevelToolDatabaseModel.FK_BoardConfigurations_Controllers", "Controller");
            }
            set
            {
                // A null assignment is ignored, so the existing collection stays in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Controller>("MinevelToolDatabaseModel.FK_BoardConfigurations_Controllers", "Controller", value);
                }
            }
        }

        #endregion

        #region IDataErrorInfo Members

        public bool HasErrors
        {
            get
            {
                // Only Name is checked, so HasErrors is true exactly when the indexer reports a
                // message for it, for example on a board built with new and never given a name.
                return this["Name"] != String.Empty;
            }
        }

        /// <summary>
        /// No object-level error: each column reports its own through the indexer.
        /// </summary>
        public string Error
        {
            get { return String.Empty; }
        }

        public string this[string columnName]
        {
            get 
            {
                String resultado = String.Empty;

                switch (columnName)
                {
                    case "Name":
                        // Only a missing or zero-length name is flagged; a name of spaces passes.
                        if (String.IsNullOrEmpty(Name))
                            resultado = "The Name can't be empty";
                        break;
                    default:
                        break;
                }

                return resultado;
            }
        }

        #endregion
    }
}
