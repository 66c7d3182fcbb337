using System;

namespace Velretor.Framework.DomainModel.Exceptions
{
  /// <summary>
  /// The exception is thrown whenever a parameter is not valid.
  /// </summary>
  /// <remarks>This should only happen when debugging, and as such, should not
  /// be needed to be caught through the interface.</remarks>
  public class ValidationException : Exception
  {
    /// <summary>
    /// Initializes a new <see cref="ValidationException"/> instance.
    /// </summary>
    public ValidationException()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ValidationException"/> instance.
    /// </summary>
    /// <param name="message">The message.</param>
    public ValidationException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ValidationException"/> instance.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="inner">The inner.</param>
    public ValidationException(string message, Exception inner)
      : base(message, inner)
    {
    }
  }
}
