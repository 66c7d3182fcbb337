namespace Velretor.Framework.DomainModel.Comms
{
  /// <summary>
  /// A byte-oriented communication port.
  /// </summary>
  public interface IComm
  {
    /// <summary>
    /// Gets or sets the port.
    /// </summary>
    /// <value>The port.</value>
    string Port { get; set; }

    /// <summary>
    /// Connects this instance.
    /// </summary>
    void Connect();

    /// <summary>
    /// Disconnects this instance.
    /// </summary>
    void Disconnect();

    /// <summary>
    /// Writes the specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    void Write(byte[] data);

    /// <summary>
    /// Reads one byte.
    /// </summary>
    /// <returns>The byte read.</returns>
    int ReadByte();
  }
}
