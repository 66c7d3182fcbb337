using System;

namespace Velretor.Framework.DomainModel.Exceptions
{
  /// <summary>
  /// The exception that is thrown when a connection fails.
  /// </summary>
  public class ConnectionFailureException : Exception
  {
    /// <summary>
    /// Initializes a new <see cref="ConnectionFailureException"/> instance.
    /// </summary>
    public ConnectionFailureException()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ConnectionFailureException"/> instance.
    /// </summary>
    /// <param name="message">The message.</param>
    public ConnectionFailureException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ConnectionFailureException"/> instance.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public ConnectionFailureException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
