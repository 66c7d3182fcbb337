/*
 * An exception type for validation failures, with the three usual constructors passing message and
 * inner exception to Exception.
 */
using System;
namespace DORRIVIO.ConfigurationTool.Domain.Exceptions {
    public class ValidationException : Exception {
        public ValidationException() {

        }
        public ValidationException(string message) : base(message) {

        }

        public ValidationException(string message, Exception inner) : base(message, inner) {

        }
    }
}
