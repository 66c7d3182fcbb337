using System;
using DORRIVIO.ConfigurationTool.Domain.Enums;

namespace DORRIVIO.ConfigurationTool.Domain.EventArgs
{
    /// <summary>
    /// Carries the protocol command and the exception it raised. Both are fixed once built; the
    /// parameterless constructor leaves both null.
    /// </summary>
    public class ErrorOccurredEventArgs : System.EventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorOccurredEventArgs" /> class.
        /// </summary>
        public ErrorOccurredEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorOccurredEventArgs" /> class.
        /// </summary>
        /// <param name="protocolCommand">The protocol command.</param>
        /// <param name="exception">The exception.</param>
        public ErrorOccurredEventArgs(ProtocolCommand protocolCommand, Exception exception)
        {
            // Neither argument is checked, so null values reach handlers unchanged.
            ProtocolCommand = protocolCommand;
            Exception = exception;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the protocol command.
        /// </summary>
        /// <value>The protocol command.</value>
        public ProtocolCommand ProtocolCommand { get; private set; }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public Exception Exception { get; private set; }

        #endregion
    }
}
