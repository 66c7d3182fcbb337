using System;

namespace Velretor.Framework.DomainModel.Exceptions
{
  /// <summary>
  /// Thrown when an error occurs on the input side of the parsing.
  /// </summary>
  public class ParsingException : Exception
  {
    /// <summary>
    /// Initializes a new <see cref="ParsingException"/> instance.
    /// </summary>
    public ParsingException()
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ParsingException"/> instance.
    /// </summary>
    /// <param name="message">The message.</param>
    public ParsingException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Initializes a new <see cref="ParsingException"/> instance.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    public ParsingException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
