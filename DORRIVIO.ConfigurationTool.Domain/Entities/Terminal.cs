/*
 * Maps a terminal row: a key, two integer ids, a keyboard string and an integer flag, each tracked
 * for change through its setter. Each terminal belongs to one controller through the model's
 * controller-to-terminals relationship. Unlike the other entities it has no IDataErrorInfo
 * members; its id rules live in TerminalRules.Validate, which takes terminals through the
 * ITerminal interface this class implements. A terminal reaches its board only through Controller,
 * so anything that needs the board must have both references set or loaded.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    [EdmEntityTypeAttribute(NamespaceName="MinevelToolDatabaseModel", Name="Terminal")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Terminal : EntityObject, ITerminal
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Terminal object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="wiredId">Initial value of the WiredId property.</param>
        /// <param name="terminalId">Initial value of the TerminalId property.</param>
        /// <param name="keyboard">Initial value of the Keyboard property.</param>
        /// <param name="isAlphaKey">Initial value of the IsAlphaKey property.</param>
        public static Terminal CreateTerminal(global::System.Guid id, global::System.Int32 wiredId, global::System.Int32 terminalId, global::System.String keyboard, global::System.Int32 isAlphaKey)
        {
            // Every value goes through its setter, so a null keyboard throws here, while the
            // integer ids are stored whatever their range.
            Terminal terminal = new Terminal();
            terminal.Id = id;
            terminal.WiredId = wiredId;
            terminal.TerminalId = terminalId;
            terminal.Keyboard = keyboard;
            terminal.IsAlphaKey = isAlphaKey;
            return terminal;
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
                // Reassigning the same key is ignored; every other setter here reports a change on
                // each assignment.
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
        public global::System.Int32 WiredId
        {
            get
            {
                return _WiredId;
            }
            set
            {
                OnWiredIdChanging(value);
                ReportPropertyChanging("WiredId");
                // No range check on assignment: values outside 1 to 32 are caught only when
                // TerminalRules.Validate runs over the terminal list.
                _WiredId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("WiredId");
                OnWiredIdChanged();
            }
        }
        private global::System.Int32 _WiredId;
        partial void OnWiredIdChanging(global::System.Int32 value);
        partial void OnWiredIdChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 TerminalId
        {
            get
            {
                return _TerminalId;
            }
            set
            {
                OnTerminalIdChanging(value);
                ReportPropertyChanging("TerminalId");
                // Neither the range nor uniqueness among sibling terminals is checked here; both
                // belong to TerminalRules.Validate.
                _TerminalId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TerminalId");
                OnTerminalIdChanged();
            }
        }
        private global::System.Int32 _TerminalId;
        partial void OnTerminalIdChanging(global::System.Int32 value);
        partial void OnTerminalIdChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Keyboard
        {
            get
            {
                return _Keyboard;
            }
            set
            {
                OnKeyboardChanging(value);
                ReportPropertyChanging("Keyboard");
                // Non-nullable, so null throws; any other string, including an empty one, is
                // stored.
                _Keyboard = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Keyboard");
                OnKeyboardChanged();
            }
        }
        private global::System.String _Keyboard;
        partial void OnKeyboardChanging(global::System.String value);
        partial void OnKeyboardChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 IsAlphaKey
        {
            get
            {
                return _IsAlphaKey;
            }
            set
            {
                OnIsAlphaKeyChanging(value);
                ReportPropertyChanging("IsAlphaKey");
                // Any Int32 value is stored; nothing here restricts its range.
                _IsAlphaKey = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsAlphaKey");
                OnIsAlphaKeyChanged();
            }
        }
        private global::System.Int32 _IsAlphaKey;
        partial void OnIsAlphaKeyChanging(global::System.Int32 value);
        partial void OnIsAlphaKeyChanged();

        #endregion
    
        #region Navigation Properties
        
        /// <summary>
        /// XmlIgnore and SoapIgnore keep the back link out of XML serialization, while DataMember
        /// keeps it in data-contract serialization, where IsReference on the class lets terminal
        /// and controller point at each other without endless nesting.
        /// </summary>
        [XmlIgnore()]
        [DataMemberAttribute()]
        [SoapIgnore()]
        [EdmRelationshipNavigationPropertyAttribute("MinevelToolDatabaseModel", "FK_Controllers_Terminals", "Controller")]
        public Controller Controller
        {
            get
            {
                // Returns the owning controller through the reference's Value, which is null until
                // a controller is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Controller>("MinevelToolDatabaseModel.FK_Controllers_Terminals", "Controller").Value;
            }
            // Assigning a controller places the terminal in that controller's Terminals
            // collection, because the relationship manager keeps both ends in step.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Controller>("MinevelToolDatabaseModel.FK_Controllers_Terminals", "Controller").Value = value;
            }
        }
        [Browsable(false)]
        [DataMemberAttribute()]
        public EntityReference<Controller> ControllerReference
        {
            get
            {
                // Gives the reference object itself, hidden from property grids, so the link can
                // be loaded or inspected without going through Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Controller>("MinevelToolDatabaseModel.FK_Controllers_Terminals", "Controller");
            }
            set
            {
                // A null assignment is ignored, so the existing reference stays.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Controller>("MinevelToolDatabaseModel.FK_Controllers_Terminals", "Controller", value);
                }
            }
        }

        #endregion
    }
}
