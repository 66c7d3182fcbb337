using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using Velretor.Framework.DomainModel.Exceptions;

namespace Velretor.Framework.DomainModel.Comms
{
  public class SerialComm : IComm, IDataErrorInfo, INotifyPropertyChanged, IDisposable
  {
    #region Private fields

    private SerialPort serialPort;
    private string port;
    private bool hasErrors;

    #endregion

    #region Events

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Occurs when the port has changed.
    /// </summary>
    public event EventHandler PortChanged = delegate { };

    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the port.
    /// </summary>
    /// <value>The port.</value>
    public string Port
    {
      get
      {
        return this.port;
      }

      set
      {
        // Both events fire on every assignment, even when the value is unchanged.
        this.port = value;
        this.OnPropertyChanged("Port");
        this.PortChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Gets or sets the Baud rate.
    /// </summary>
    /// <value>The Baud rate.</value>
    public int BaudRate
    {
      get
      {
        return this.serialPort.BaudRate;
      }

      set
      {
        this.serialPort.BaudRate = value;
      }
    }

    /// <summary>
    /// Gets or sets the parity.
    /// </summary>
    /// <value>The parity.</value>
    public Parity Parity
    {
      get
      {
        return this.serialPort.Parity;
      }

      set
      {
        this.serialPort.Parity = value;
      }
    }

    /// <summary>
    /// Gets or sets the databits.
    /// </summary>
    /// <value>The databits.</value>
    public int DataBits
    {
      get
      {
        return this.serialPort.DataBits;
      }

      set
      {
        this.serialPort.DataBits = value;
      }
    }

    /// <summary>
    /// Gets or sets the stop bits.
    /// </summary>
    /// <value>The stop bits.</value>
    public StopBits StopBits
    {
      get
      {
        return this.serialPort.StopBits;
      }

      set
      {
        this.serialPort.StopBits = value;
      }
    }

    /// <summary>
    /// Gets or sets the time in milliseconds it has to read.
    /// </summary>
    /// <value>The time to read.</value>
    public int ReadTimeout
    {
      get
      {
        return this.serialPort.ReadTimeout;
      }

      set
      {
        this.serialPort.ReadTimeout = value;
      }
    }

    /// <summary>
    /// Gets or sets the timeout in milliseconds a comm has to write.
    /// </summary>
    /// <value>The write timeout.</value>
    public int WriteTimeout
    {
      get
      {
        return this.serialPort.WriteTimeout;
      }

      set
      {
        this.serialPort.WriteTimeout = value;
      }
    }

    /// <summary>
    /// Gets the bytes that can be read into the buffer.
    /// </summary>
    /// <value>The bytes to read.</value>
    public int BytesToRead
    {
      get
      {
        return this.serialPort.BytesToRead;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is connected.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
    /// </value>
    public bool IsConnected
    {
      get
      {
        return this.serialPort.IsOpen;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance has a echo switch on.
    /// </summary>
    /// <value>
    /// <c>true</c> if echo should be printed; otherwise, <c>false</c>.
    /// </value>
    public bool IsEchoEnabled { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance has errors.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has error; otherwise, <c>false</c>.
    /// </value>
    public bool HasErrors
    {
      get
      {
        return this.hasErrors;
      }

      private set
      {
        this.hasErrors = value;
        this.OnPropertyChanged("HasErrors");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance has a output check for accessor switch on.
    /// </summary>
    /// <value>
    /// <c>true</c> if write data should be output as integers; otherwise, <c>false</c>.
    /// </value>
    /// <remarks>This should only happen when debugging, and as such, should not
    /// be needed to be used through the interface.</remarks>
    public bool PrintOutput { get; set; }

    /// <summary>
    /// Gets or sets the size of the read buffer.
    /// </summary>
    /// <value>The size of the read buffer.</value>
    public int ReadBufferSize
    {
      get
      {
        return this.serialPort.ReadBufferSize;
      }

      set
      {
        this.serialPort.ReadBufferSize = value;
      }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="SerialComm"/> class.
    /// </summary>
    public SerialComm()
    {
      // Runs before the SerialPort exists, which is fine because the setter only stores the name
      // and raises events. "COM" has no number and fails validation, so HasErrors starts true.
      this.Port = "COM";
      this.serialPort = new SerialPort();
      this.InitializeSerialPort();
      this.HasErrors = true;
    }

    #region Validation

    /// <summary>
    /// Gets an error message indicating what is wrong with this object.
    /// </summary>
    /// <value></value>
    /// <returns>An error message indicating what is wrong with this object. The default is an empty string ("").</returns>
    /// <exception cref="NotImplementedException">Not implemented</exception>
    public string Error
    {
      get { throw new NotImplementedException(); }
    }

    /// <summary>
    /// Gets the error message for the property with the given name.
    /// </summary>
    /// <value></value>
    public string this[string columnName]
    {
      get
      {
        string result = string.Empty;

        switch (columnName)
        {
          case "Port":
            if (!this.ValidatePort())
            {
              result = "The Port must be written correctly: COM#";
            }
            
            // Only the Port lookup sets HasErrors; any other column returns an empty message.
            this.HasErrors = !string.IsNullOrEmpty(result);
            break;

          default:
            break;
        }

        return result;
      }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      if (this.serialPort == null)
      {
        return;
      }

      if (this.serialPort.IsOpen)
      {
        // Close failures are swallowed so that Dispose below still releases the port.
        try
        {
          this.serialPort.Close();
        }
        catch
        {
        }
      }

      this.serialPort.Dispose();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Connects this instance.
    /// </summary>
    public void Connect()
    {
      if (this.serialPort == null)
      {
        this.serialPort = new SerialPort();
        this.InitializeSerialPort();
      }

      if (this.serialPort.IsOpen)
      {
        return;
      }

      // SerialPort.PortName can only be set while the port is closed, which the early return above
      // ensures. The name is copied here because the Port setter never touches the SerialPort.
      this.serialPort.PortName = this.Port;
      if (!this.ValidatePort())
      {
        throw new ArgumentException("The Port must be valid");
      }

      // Throws on failure, for example when the port is missing or already in use. The instance
      // then stays unconnected.
      this.serialPort.Open();
    }

    /// <summary>
    /// Disconnects this instance.
    /// </summary>
    public void Disconnect()
    {
      if (!this.serialPort.IsOpen)
      {
        return;
      }

      this.serialPort.Close();
    }

    /// <summary>
    /// Writes the specified data to the buffer.
    /// </summary>
    /// <param name="data">The data.</param>
    public void Write(byte[] data)
    {
      if (this.serialPort == null || !this.serialPort.IsOpen)
      {
        throw new NotConnectedException("An error occurred trying to Write");
      }

      this.serialPort.Write(data, 0, data.Length);

      if (this.PrintOutput)
      {
        // Bytes are printed as decimal values, e.g. {65, 66} appears as "Write: 65 66 ".
        Console.Write("\nWrite: ");
        foreach (var b in data)
        {
          Console.Write(b + " ");
        }

        Console.Write("\n");
      }
    }

    /// <summary>
    /// Reads the serial specified.
    /// </summary>
    public byte[] Read()
    {
      if (this.serialPort == null || !this.serialPort.IsOpen)
      {
        throw new NotConnectedException("An error occurred trying to Read");
      }

      // The returned array holds only the bytes that arrived, at most ReadBufferSize of them.
      var bytesIn = new byte[this.ReadBufferSize];
      // Blocks until at least one byte arrives or ReadTimeout (500 ms by default) expires, which
      // raises TimeoutException.
      Array.Resize(ref bytesIn, this.serialPort.Read(bytesIn, 0, this.ReadBufferSize));

      if (this.IsEchoEnabled)
      {
        // The bytes read are echoed. With PrintOutput on, the echo is also printed as a "Write:"
        // line.
        this.Write(bytesIn);
      }

      if (this.PrintOutput)
      {
        foreach (var b in bytesIn)
        {
          Console.Write(b + " ");
        }
      }

      return bytesIn;
    }

    /// <summary>
    /// Reads the byte specified.
    /// </summary>
    /// <returns>The byte read.</returns>
    public int ReadByte()
    {
      if (this.serialPort == null || !this.serialPort.IsOpen)
      {
        throw new NotConnectedException("An error occurred trying to Read");
      }

      var bytesIn = this.serialPort.ReadByte();

      if (this.IsEchoEnabled)
      {
        // SerialPort.ReadByte returns an int, so it is narrowed to a byte before being sent back.
        this.Write(new [] { (byte)bytesIn });
      }

      if (this.PrintOutput)
      {
        Console.Write(bytesIn + " ");
      }

      return bytesIn;
    }

    /// <summary>
    /// Discards the in buffer.
    /// </summary>
    public void DiscardInBuffer()
    {
      this.serialPort.DiscardInBuffer();
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Called when [property changed].
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected void OnPropertyChanged(string propertyName)
    {
      // Copied to a local so a handler removed between the null check and the call cannot cause a
      // NullReferenceException.
      PropertyChangedEventHandler changed = this.PropertyChanged;

      if (changed != null)
      {
        changed(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

    #region Private methods

    private void InitializeSerialPort()
    {
      // Default comm values: probably won't be touched 
      this.serialPort.ReadTimeout = 500; // 500ms
      // Write blocks until all data has been sent.
      this.serialPort.WriteTimeout = SerialPort.InfiniteTimeout;
      this.serialPort.DtrEnable = false;
      this.serialPort.RtsEnable = false;
      this.serialPort.Handshake = Handshake.None;

      // 9600 baud, 8 data bits, no parity and one stop bit (8N1), with no handshaking.
      this.serialPort.BaudRate = 9600;
      this.serialPort.DataBits = 8;
      this.serialPort.StopBits = StopBits.One;
      this.serialPort.Parity = Parity.None;
    }

    /// <summary>
    /// Accepts "COM1" through "COM255", and the "com" prefix in any case ("com3" passes). "COM0",
    /// "COM256", "COM 3" and "COMx" are rejected. A null Port throws here rather than returning
    /// false.
    /// </summary>
    private bool ValidatePort()
    {
      // Guarantees the Substring(0, 3) below is in range and leaves at least one character for the
      // number.
      if (this.Port.Length < 4)
      {
        return false;
      }

      if (this.Port.Substring(0, 3).ToLower() != "com")
      {
        return false;
      }

      // int.TryParse tolerates surrounding whitespace, so without this check "COM 3" would parse
      // to 3 and pass.
      if (this.Port.Contains(" "))
      {
        return false;
      }

      int comNumber;
      if (!int.TryParse(this.Port.Substring(3), out comNumber))
      {
        return false;
      }

      if (comNumber <= 0 || comNumber >= 256)
      {
        return false;
      }

      return true;
    }

    #endregion
  }
}
