/*
 * Maps a controller row: a key, a number, a type name and the serial settings (port, baud, parity,
 * data bits, stop bits). Through the model's two relationships it belongs to one board and owns
 * many terminals. Each setter reports changes to the change tracker between its changing and
 * changed hooks. Validation runs only on demand: the IDataErrorInfo indexer checks one column per
 * call, ValidatePort backs the port case, and HasErrors asks the indexer about all seven checked
 * columns. Apart from null strings, the setters accept values the indexer would flag, so
 * out-of-rule settings can be stored until something reads HasErrors.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    [EdmEntityTypeAttribute(NamespaceName="MinevelToolDatabaseModel", Name="Controller")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Controller : EntityObject, IDataErrorInfo, IController
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Controller object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="controllerId">Initial value of the ControllerId property.</param>
        /// <param name="type">Initial value of the Type property.</param>
        /// <param name="port">Initial value of the Port property.</param>
        /// <param name="baud">Initial value of the Baud property.</param>
        /// <param name="parity">Initial value of the Parity property.</param>
        /// <param name="dataBits">Initial value of the DataBits property.</param>
        /// <param name="stopBits">Initial value of the StopBits property.</param>
        public static Controller CreateController(global::System.Guid id, global::System.Int32 controllerId, global::System.String type, global::System.String port, global::System.Int32 baud, global::System.String parity, global::System.Int32 dataBits, global::System.String stopBits)
        {
            // Every field goes through its setter, so a null type, port, parity or stop bits
            // string throws here, while out-of-range numbers are accepted and only reported by the
            // indexer.
            Controller controller = new Controller();
            controller.Id = id;
            controller.ControllerId = controllerId;
            controller.Type = type;
            controller.Port = port;
            controller.Baud = baud;
            controller.Parity = parity;
            controller.DataBits = dataBits;
            controller.StopBits = stopBits;
            return controller;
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
                // Reassigning the same key is ignored; no other property of this class compares
                // before storing.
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
        public global::System.Int32 ControllerId
        {
            get
            {
                return _ControllerId;
            }
            set
            {
                OnControllerIdChanging(value);
                ReportPropertyChanging("ControllerId");
                // No range check here: values outside 1 to 4 are stored and reported only by the
                // indexer.
                _ControllerId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ControllerId");
                OnControllerIdChanged();
            }
        }
        private global::System.Int32 _ControllerId;
        partial void OnControllerIdChanging(global::System.Int32 value);
        partial void OnControllerIdChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Type
        {
            get
            {
                return _Type;
            }
            set
            {
                OnTypeChanging(value);
                ReportPropertyChanging("Type");
                // Non-nullable, so a null type throws, while a name missing from the controller
                // type enum is stored and flagged later.
                _Type = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Type");
                OnTypeChanged();
            }
        }
        private global::System.String _Type;
        partial void OnTypeChanging(global::System.String value);
        partial void OnTypeChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Port
        {
            get
            {
                return _Port;
            }
            set
            {
                OnPortChanging(value);
                ReportPropertyChanging("Port");
                // Null throws here; the COM format is enforced only by ValidatePort when the
                // indexer is read.
                _Port = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Port");
                OnPortChanged();
            }
        }
        private global::System.String _Port;
        partial void OnPortChanging(global::System.String value);
        partial void OnPortChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Baud
        {
            get
            {
                return _Baud;
            }
            set
            {
                OnBaudChanging(value);
                ReportPropertyChanging("Baud");
                _Baud = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Baud");
                OnBaudChanged();
            }
        }
        private global::System.Int32 _Baud;
        partial void OnBaudChanging(global::System.Int32 value);
        partial void OnBaudChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Parity
        {
            get
            {
                return _Parity;
            }
            set
            {
                OnParityChanging(value);
                ReportPropertyChanging("Parity");
                // Null throws here; a whitespace-only parity is stored but flagged by the indexer.
                _Parity = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Parity");
                OnParityChanged();
            }
        }
        private global::System.String _Parity;
        partial void OnParityChanging(global::System.String value);
        partial void OnParityChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 DataBits
        {
            get
            {
                return _DataBits;
            }
            set
            {
                OnDataBitsChanging(value);
                ReportPropertyChanging("DataBits");
                _DataBits = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DataBits");
                OnDataBitsChanged();
            }
        }
        private global::System.Int32 _DataBits;
        partial void OnDataBitsChanging(global::System.Int32 value);
        partial void OnDataBitsChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String StopBits
        {
            get
            {
                return _StopBits;
            }
            set
            {
                OnStopBitsChanging(value);
                ReportPropertyChanging("StopBits");
                // Null throws here; a whitespace-only value is stored but flagged by the indexer.
                _StopBits = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("StopBits");
                OnStopBitsChanged();
            }
        }
        private global::System.String _StopBits;
        partial void OnStopBitsChanging(global::System.String value);
        partial void OnStopBitsChanged();

        #endregion
    
        #region Navigation Properties
        
        [XmlIgnore()]
        [DataMemberAttribute()]
        [SoapIgnore()]
        [EdmRelationshipNavigationPropertyAttribute("MinevelToolDatabaseModel", "FK_BoardConfigurations_Controllers", "BoardConfiguration")]
        public BoardConfiguration BoardConfiguration
        {
            get
            {
                // Returns the related board through the reference's Value, which is null when no
                // board is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<BoardConfiguration>("MinevelToolDatabaseModel.FK_BoardConfigurations_Controllers", "BoardConfiguration").Value;
            }
            // Setting Value moves the controller to another board in the relationship, and null
            // detaches it from its board.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<BoardConfiguration>("MinevelToolDatabaseModel.FK_BoardConfigurations_Controllers", "BoardConfiguration").Value = value;
            }
        }
        [Browsable(false)]
        [DataMemberAttribute()]
        public EntityReference<BoardConfiguration> BoardConfigurationReference
        {
            get
            {
                // Exposes the reference object itself, hidden from property grids, so callers can
                // load it or check whether it is loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<BoardConfiguration>("MinevelToolDatabaseModel.FK_BoardConfigurations_Controllers", "BoardConfiguration");
            }
            set
            {
                // A null assignment is ignored.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<BoardConfiguration>("MinevelToolDatabaseModel.FK_BoardConfigurations_Controllers", "BoardConfiguration", value);
                }
            }
        }
        
        [XmlIgnore()]
        [DataMemberAttribute()]
        [SoapIgnore()]
        [EdmRelationshipNavigationPropertyAttribute("MinevelToolDatabaseModel", "FK_Controllers_Terminals", "Terminal")]
        public EntityCollection<Terminal> Terminals
        {
            get
            {
                // Looked up by relationship and role name on every read, as with the board's
                // controller collection.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Terminal>("MinevelToolDatabaseModel.FK_Controllers_Terminals", "Terminal");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Terminal>("MinevelToolDatabaseModel.FK_Controllers_Terminals", "Terminal", value);
                }
            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Checks the seven validated columns in the order written and stops at the first message.
        /// For example, a controller with Port COM3 and ControllerId 5 passes the port check and
        /// fails at the id check.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return this["Port"] != String.Empty || this["DataBits"] != String.Empty 
                    || this["Type"] != String.Empty || this["Baud"] != String.Empty 
                    || this["Parity"] != String.Empty || this["StopBits"] != String.Empty 
                    || this["ControllerId"] != String.Empty;
            }
        }

        /// <summary>
        /// Accepts COM followed by an integer from 0 to 255, with no spaces. COM3 has length 4,
        /// starts with COM, has no space and parses to 3, so it passes. COM256 parses but fails the
        /// range, COM alone fails the length test, and COMX fails the parse.
        /// </summary>
        private Boolean ValidatePort()
        {
            //It has to be set and bigger than 3
            if (this.Port == null || this.Port.Length < 4) 
                return false;

            //First three characters has to be "COM"
            if (this.Port.Substring(0, 3) != "COM")
                return false;

            //Can't have any space
            if(this.Port.Contains(" "))
                return false;

            //After the first three characters has to be a Number between 0 and 255
            Int32 value;
            // Int32.TryParse uses the default integer style here, which accepts a leading sign, so
            // COM+5 passes as 5; a number too large for Int32 fails the parse and therefore the
            // check.
            if (!Int32.TryParse(this.Port.Substring(3), out value))
            {
                return false;
            }

            // The upper bound is exclusive: 255 passes and 256 fails.
            return value >= 0 && value < 256;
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
                // An empty string means valid; each case either leaves it empty or sets one
                // message.
                String result = String.Empty;
                
                switch (columnName)
                {
                    case "Port":
                        if (!ValidatePort())
                            result = "The Port must be written correctly";
                        break;
                    case "DataBits":
                        // Tests the characters of the number's text form: a non-negative int
                        // always passes, while a negative one such as -8 fails on its minus sign.
                        if (this.DataBits.ToString().Where(c => !Char.IsNumber(c)).Count() > 0)
                            result = "The DataBits must contain only Numbers";
                        break;
                    case "StopBits":
                        // Unlike the board name check, a value of only spaces is rejected here.
                        if (String.IsNullOrWhiteSpace(this.StopBits))
                            result = "The StopBits must have a value";
                        break;
                    case "Parity":
                        if (String.IsNullOrWhiteSpace(this.Parity))
                            result = "The Parity must have a value";
                        break;
                    case "Baud":
                        // Same text test as DataBits, so any non-negative baud, including 0,
                        // passes.
                        if (this.Baud.ToString().Where(c => !Char.IsNumber(c)).Count() > 0)
                            result = "The Baud must contain only Numbers";
                        break;
                    case "ControllerId":
                        // Inclusive range 1 to 4, so 0 and 5 are flagged.
                        if (this.ControllerId < 1 || this.ControllerId > 4)
                            result = "The Controller Id can be between 1 and 4";
                        break;
                    case "Type":
                        // Matches the enum member names exactly, case included, through string
                        // equality; the message lists every allowed name so a view can show the
                        // choices.
                        if (!Enum.GetNames(typeof(DORRIVIO.ConfigurationTool.Domain.Enums.ControllerType)).Contains(this.Type))
                            result = "The Controller Type must be between one of this values:\r\n" + 
                                    String.Join(", ", Enum.GetNames(typeof(DORRIVIO.ConfigurationTool.Domain.Enums.ControllerType)));
                        break;
                    // Columns without a rule, such as Id, report no error.
                    default:
                        break;
                }

                return result;
            }
        }
        #endregion
    }
}
