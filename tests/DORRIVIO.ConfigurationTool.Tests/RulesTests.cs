/*
 * Checks the static validation rules directly. TerminalRules.Validate wraps each broken rule in a
 * ValidationException whose inner exception gives the specific type and reason.
 * CommSerialRules.ValidatePort answers with a bool, including for null. ControllerRules exposes
 * fixed lists of allowed ids and ports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.Exceptions;
using DORRIVIO.ConfigurationTool.Domain.ValidationRules;
using Xunit;

namespace DORRIVIO.ConfigurationTool.Tests
{
    public class RulesTests
    {
        private static Terminal T(int terminalId, int wiredId)
        {
            return new Terminal { TerminalId = terminalId, WiredId = wiredId, Keyboard = "" };
        }

        /// <summary>
        /// Each row gives a terminal list, the inner exception type expected and text its message
        /// must contain. An empty list fails as ArgumentNullException and 13 terminals as out of
        /// range.
        /// </summary>
        public static IEnumerable<object[]> BrokenTerminalLists()
        {
            yield return new object[] { new Terminal[0], typeof(ArgumentNullException), "at least one Terminal" };
            yield return new object[] { Enumerable.Range(1, 13).Select(i => T(i, i)).ToArray(), typeof(ArgumentOutOfRangeException), "more than 12" };
            yield return new object[] { new[] { T(1, 1), T(1, 2) }, typeof(ArgumentException), "Fit Id must be unique" };
            yield return new object[] { new[] { T(1, 1), T(2, 1) }, typeof(ArgumentException), "Pump Terminal Id must be unique" };
            // A TerminalId of 33 is rejected; the twelve-terminal test below accepts WiredIds up
            // to 32.
            yield return new object[] { new[] { T(33, 1) }, typeof(ArgumentOutOfRangeException), "33 is not valid for a Fit Id" };
            yield return new object[] { new[] { T(1, 0) }, typeof(ArgumentOutOfRangeException), "0 is not valid for a Pump Terminal Id" };
        }

        [Theory]
        [MemberData(nameof(BrokenTerminalLists))]
        public void TerminalRules_reject_a_broken_list_with_the_reason_inside(Terminal[] terminals, Type reason, string text)
        {
            var ex = Assert.Throws<ValidationException>(() => TerminalRules.Validate(terminals));
            Assert.IsType(reason, ex.InnerException);
            Assert.Contains(text, ex.InnerException.Message);
        }

        [Fact]
        public void TerminalRules_accept_twelve_distinct_terminals()
        {
            // Twelve terminals with ids 1 to 12 and WiredIds 32 down to 21 pass, so twelve is the
            // most allowed and no id repeats.
            TerminalRules.Validate(Enumerable.Range(1, 12).Select(i => T(i, 33 - i)).ToArray());
        }

        [Theory]
        [InlineData("COM1", true)]
        [InlineData("COM255", true)]
        [InlineData("COM0", false)]
        [InlineData("COM256", false)]
        [InlineData("com3", false)]
        [InlineData("COM 3", false)]
        [InlineData("COMx", false)]
        [InlineData("COM", false)]
        [InlineData(null, false)]
        public void CommSerialRules_validate_the_port_name(string port, bool valid)
        {
            // Only an upper-case "COM" followed directly by a number from 1 to 255 passes; a
            // missing number, a space, lower case or null all give false.
            Assert.Equal(valid, CommSerialRules.ValidatePort(port));
        }

        [Fact]
        public void ControllerRules_allow_ids_one_to_four_on_ports_COM1_to_COM4()
        {
            Assert.Equal(new[] { 1, 2, 3, 4 }, ControllerRules.ControllerIdsAllowed);
            Assert.Equal(new[] { "COM1", "COM2", "COM3", "COM4" }, ControllerRules.PortsAllowed);
        }
    }
}
