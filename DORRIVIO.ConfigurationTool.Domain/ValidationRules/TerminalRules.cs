/*
 * Checks a list of terminals against fixed rules: one to twelve entries, unique TerminalId and
 * WiredId values, and each id from 1 to 32. Validate throws at the first broken rule and wraps
 * whatever it threw in a ValidationException. Callers therefore catch one type and read the
 * specific message from InnerException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.Exceptions;

namespace DORRIVIO.ConfigurationTool.Domain.ValidationRules
{
    public static class TerminalRules
    {
        public const int MaxTerminalsQuantityAllowed = 12;

        #region TerminalIdsAllowed

        public static IEnumerable<int> TerminalIdsAllowed
        {
            get
            {
                List<int> idsAllowed = new List<int>();
                // Builds a new list of 1 through 32 on every read, since the loop stops before 33.
                for (int i = 1; i < 33; i++)
                {
                    idsAllowed.Add(i);
                }

                return idsAllowed;
            }
        }

        #endregion

        #region WiredIdsAllowed

        /// <summary>
        /// Gets the wired ids allowed.
        /// </summary>
        /// <value>The wired ids allowed.</value>
        public static IEnumerable<int> WiredIdsAllowed
        {
            get
            {
                List<int> idsAllowed = new List<int>();
                for (int i = 1; i < 33; i++)
                {
                    idsAllowed.Add(i);
                }

                return idsAllowed;
            }
        }

        #endregion

        /// <summary>
        /// Validates the specified terminals.
        /// </summary>
        /// <param name="terminals">The terminals.</param>
        public static void Validate(IEnumerable<ITerminal> terminals)
        {
            try
            {
                if (terminals == null || !terminals.Any())
                {
                    // Null and empty lists both land here; the text is passed as the exception's
                    // message argument.
                    throw new ArgumentNullException("It must have at least one Terminal", innerException: null);
                }

                // Thirteen terminals fail here even if they also hold duplicate ids, because
                // counting comes before the duplicate checks.
                if (terminals.Count() > MaxTerminalsQuantityAllowed)
                {
                    throw new ArgumentOutOfRangeException("It can't have more than " + MaxTerminalsQuantityAllowed + " Terminals", innerException: null);
                }

                // Groups by id and looks for any group of two or more: ids 1, 1, 2 give a group of
                // two for id 1 and throw.
                if (terminals.GroupBy(t => t.TerminalId).FirstOrDefault(g => g.Count() > 1) != null)
                {
                    throw new ArgumentException("The Terminals Fit Id must be unique for each Terminal");
                }

                if (terminals.GroupBy(t => t.WiredId).FirstOrDefault(g => g.Count() > 1) != null)
                {
                    throw new ArgumentException("The Terminals Pump Terminal Id must be unique for each Terminal");
                }

                foreach (ITerminal terminal in terminals)
                {
                    // Ranges are checked after uniqueness, so a list with ids 0 and 0 reports the
                    // duplicate, not the range.
                    if (!TerminalIdsAllowed.Contains(terminal.TerminalId))
                    {
                        throw new ArgumentOutOfRangeException(String.Format("The value {0} is not valid for a Fit Id", terminal.TerminalId), innerException: null);                        
                    }

                    if (!WiredIdsAllowed.Contains(terminal.WiredId))
                    {
                        throw new ArgumentOutOfRangeException(String.Format("The value {0} is not valid for a Pump Terminal Id", terminal.WiredId), innerException: null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception above, including any raised while enumerating the list, becomes
                // the inner exception of a single ValidationException.
                throw new ValidationException("The Terminals are not valid", ex);
            }
        }
    }
}
