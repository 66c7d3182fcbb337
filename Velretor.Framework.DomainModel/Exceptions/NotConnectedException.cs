using System;

namespace Velretor.Framework.DomainModel.Exceptions
{
  /// <summary>
  /// The exception that is thrown when someone tries to send something to/from an unconnected serial connection
  /// </summary>
  [Serializable]
  public class NotConnectedException : Exception
  {
    /// <summary>
    /// Initializes a new <see cref="NotConnectedException"/> instance.
    /// </summary>
    public NotConnectedException()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="NotConnectedException"/> instance.
    /// </summary>
    /// <param name="message">The message.</param>
    public NotConnectedException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="NotConnectedException"/> instance.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public NotConnectedException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
