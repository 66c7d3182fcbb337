/*
 * Wraps a single SerialPort with fixed line settings of 9600 baud, 8 data bits, no parity and one
 * stop bit; only the port name can be changed from outside. The Port setter raises PropertyChanged
 * and the indexer checks the name through CommSerialRules, so a bound view can show errors as the
 * user types. Connect copies the name onto the port, validates it and opens it. Write and Read
 * need an open port, and Dispose closes and releases it.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using DORRIVIO.ConfigurationTool.Domain.ValidationRules;

namespace DORRIVIO.ConfigurationTool.Domain.Comms {
    public class CommSerial : IDataErrorInfo, INotifyPropertyChanged, IDisposable {
        /// <summary>
        /// Holds all line settings; created in the constructor and recreated by Connect only when
        /// null.
        /// </summary>
        private SerialPort serialPort;
        /// <summary>
        /// Kept apart from serialPort.PortName and copied only in Connect, so changing Port while
        /// connected has no effect until Disconnect and Connect.
        /// </summary>
        private string port;

        #region Constructors

        public CommSerial() {
            serialPort = new SerialPort();
            this.InitializeSerialPort();
        }

        #endregion

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;
        
        public string Port {
            get {
                return this.port;
            }

            set {
                port = value;
                this.OnPropertyChanged("Port");
            }
        }

        public int Baud {
            get {
                return this.serialPort.BaudRate;
            }
        }

        public string Parity {
            get {
                return this.serialPort.Parity.ToString();
            }
        }

        public int DataBits {
            get {
                return this.serialPort.DataBits;
            }
        }

        public string StopBits {
            get {
                return this.serialPort.StopBits.ToString();
            }
        }

        public int AvailableBytesToRead {
            get {
                return this.serialPort.BytesToRead;
            }
        }

        public bool IsConnected {
            get {
                return this.serialPort.IsOpen;
            }
        }

        #endregion

        #region Public Methods

        public void Dispose() {
            if (serialPort != null) {
                if (this.serialPort.IsOpen) {
                    try {
                        this.serialPort.Close();
                    } catch { }
                }
                this.serialPort.Dispose();
            }
        }

        public void Connect() {
            try {
                if (this.serialPort == null) {
                    this.serialPort = new SerialPort();
                    this.InitializeSerialPort();
                }

                // Returns early when already open, so calling Connect twice does not reopen or
                // rename the port.
                if (this.serialPort.IsOpen) {
                    return;
                }

                this.serialPort.PortName = this.Port;

                // An invalid name raises ArgumentException here, before Open is attempted.
                if(!this.ValidatePort()) {
                    throw new ArgumentException("The Port must be valid");
                }
                this.serialPort.Open();
            } catch {
                // Closes a port that managed to open before the failure, then rethrows the
                // original exception unchanged.
                if (this.serialPort != null && this.serialPort.IsOpen) {
                    this.serialPort.Close();
                }
                throw;
            }
        }

        public void Disconnect() {
            // A closed port returns quietly, so Disconnect can be called repeatedly.
            if (!this.serialPort.IsOpen) {
                return;
            }
            this.serialPort.Close();
        }

        public void Write(byte[] data) {
            if (this.serialPort == null) {
                throw new Exception("Must be connected before Write");
            }

            if (!this.serialPort.IsOpen) {
                throw new Exception("Must be opened before Write");
            }
            
            this.serialPort.Write(data, 0, data.Length);
        }

        public byte[] Read() {
            if (this.serialPort == null) {
                throw new Exception("Must be connected before Read");
            }

            if (!this.serialPort.IsOpen) {
                throw new Exception("Must be opened before Read");
            }

            // Read the data from the serial port: only the bytes that arrived are returned
            var inBuffer = new byte[this.serialPort.ReadBufferSize];
            // The pause lets more of a reply arrive before reading; if nothing arrives, Read
            // blocks up to ReadTimeout and then throws TimeoutException.
            Thread.Sleep(100);
            // Shrinks the buffer to the count actually read; for example, with a 4096-byte buffer
            // and 12 bytes received, the result is a 12-byte array.
            Array.Resize(ref inBuffer, this.serialPort.Read(inBuffer, 0, this.serialPort.ReadBufferSize));
            return inBuffer;
        }

        protected void OnPropertyChanged(string propertyName) {
            // Copying the handler first avoids a race where the last subscriber detaches between
            // the null check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// No object-level error is reported; validation is done per property through the indexer.
        /// </summary>
        public string Error {
            get {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string for a valid port and for any property name other than "Port".
        /// </summary>
        public string this[string columnName] {
            get {
                string result = String.Empty;
                switch (columnName) {
                    case "Port":
                        if (!this.ValidatePort()) {
                            result = "The Port must be written correctly: COM#";
                        }
                        break;
                }
                return result;
            }
        }
        #endregion

        #region Contract Methods

        /// <summary>
        /// Initialize the current SerialPort instance with default values
        /// </summary>
        private void InitializeSerialPort() {
            // A 1000 ms limit stops Read from waiting forever when the device sends nothing.
            this.serialPort.ReadTimeout = 1000;
            // Write blocks until the data is sent.
            this.serialPort.WriteTimeout = SerialPort.InfiniteTimeout;
            this.serialPort.DtrEnable = false;
            this.serialPort.RtsEnable = false;
            this.serialPort.Handshake = Handshake.None;
            this.serialPort.BaudRate = 9600;
            this.serialPort.DataBits = 8;
            this.serialPort.StopBits = System.IO.Ports.StopBits.One;
            this.serialPort.Parity = System.IO.Ports.Parity.None;
        }

        private bool ValidatePort() {
            // Checks the Port field, not serialPort.PortName, so it reflects the name the user
            // entered even before Connect.
            return CommSerialRules.ValidatePort(this.Port);
        }
        #endregion
    }
}
