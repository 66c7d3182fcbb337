/*
 * Maps a single configuration row holding a key and an optional serial port, with change tracking
 * on each setter and IDataErrorInfo validation for a bound view. The store allows a null port, but
 * the indexer still reports an empty or missing port as an error. A null port can therefore be
 * saved even though a view shows it as invalid.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    [EdmEntityTypeAttribute(NamespaceName="MinevelToolDatabaseModel", Name="Configuration")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Configuration : EntityObject, IDataErrorInfo, IConfiguration
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Configuration object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        public static Configuration CreateConfiguration(global::System.Guid id)
        {
            // Only the key is set, so SerialPort stays null until it is assigned and a fresh
            // configuration reports a port error through the indexer.
            Configuration configuration = new Configuration();
            configuration.Id = id;
            return configuration;
        }

        #endregion
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String SerialPort
        {
            get
            {
                return _SerialPort;
            }
            set
            {
                OnSerialPortChanging(value);
                ReportPropertyChanging("SerialPort");
                // Passing true allows null, so clearing the port never throws; the empty check
                // happens only when the indexer is read.
                _SerialPort = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SerialPort");
                OnSerialPortChanged();
            }
        }
        private global::System.String _SerialPort;
        partial void OnSerialPortChanging(global::System.String value);
        partial void OnSerialPortChanged();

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
                // Reassigning the same key does nothing, so no change is reported.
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

        #endregion

        #region IDataErrorInfo Members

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
                    case "SerialPort":
                        // Null and zero-length ports are flagged, but a port made only of spaces
                        // passes, and no COM format is checked here, unlike a controller's port.
                        if (String.IsNullOrEmpty(SerialPort))
                            resultado = "The Port can't be empty";
                        break;
                    // Any other column name yields an empty string, which a bound view reads as no
                    // error.
                    default:
                        break;
                }

                return resultado;
            }
        }

        #endregion
    }
}
