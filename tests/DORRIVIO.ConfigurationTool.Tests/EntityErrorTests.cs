/*
 * These tests check the error messages that Controller, BoardConfiguration, Configuration,
 * CommSerial and SerialComm return from their string indexer for each column, and their HasErrors
 * flag. The theory starts from a valid controller, breaks one column through reflection, and
 * checks the message and that the Id column still reports nothing. The two comm classes treat case
 * differently: CommSerial rejects "com3" while SerialComm accepts it. Both throw ArgumentException
 * from Connect for a port they report as wrong.
 */
using System;
using DORRIVIO.ConfigurationTool.Domain.Comms;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using Velretor.Framework.DomainModel.Comms;
using Xunit;

namespace DORRIVIO.ConfigurationTool.Tests
{
    public class EntityErrorTests
    {
        /// <summary>
        /// Every column of this controller passes its rule, and the theory depends on that: it
        /// asserts there are no errors before breaking a column.
        /// </summary>
        private static Controller ValidController()
        {
            return Controller.CreateController(Guid.NewGuid(), 1, "DORRIVIO2", "COM1", 9600, "None", 8, "One");
        }

        /// <summary>
        /// CommSerialRules.ValidatePort would reject both ports too: 256 is above its limit of 255,
        /// and "com" fails its case-sensitive "COM" prefix check. Ids 0 and 5 fall outside the 1 to
        /// 4 range that ControllerRules.ControllerIdsAllowed lists.
        /// </summary>
        [Theory]
        [InlineData("Port", "COM256", "The Port must be written correctly")]
        [InlineData("Port", "com3", "The Port must be written correctly")]
        [InlineData("ControllerId", 5, "The Controller Id can be between 1 and 4")]
        [InlineData("ControllerId", 0, "The Controller Id can be between 1 and 4")]
        [InlineData("Type", "DORRIVIO3", "The Controller Type must be between one of this values:\r\nDORRIVIO2")]
        [InlineData("Parity", " ", "The Parity must have a value")]
        [InlineData("StopBits", "", "The StopBits must have a value")]
        [InlineData("DataBits", -8, "The DataBits must contain only Numbers")]
        [InlineData("Baud", -9600, "The Baud must contain only Numbers")]
        public void Controller_reports_each_broken_column(string column, object value, string error)
        {
            var controller = ValidController();
            Assert.False(controller.HasErrors);

            // The boxed InlineData value must be assignable to the property's type, or reflection
            // throws before any rule is checked.
            typeof(Controller).GetProperty(column).SetValue(controller, value);

            Assert.Equal(error, controller[column]);
            Assert.True(controller.HasErrors);
            // An unbroken column reports an empty string, so an error on one column does not show
            // up on the others.
            Assert.Equal(string.Empty, controller["Id"]);
        }

        [Fact]
        public void A_new_controller_reports_its_missing_port()
        {
            // The parameterless constructor leaves Port unset, so the port rule fails from the
            // start.
            var controller = new Controller();

            Assert.Equal("The Port must be written correctly", controller["Port"]);
            Assert.True(controller.HasErrors);
        }

        [Fact]
        public void BoardConfiguration_needs_a_name()
        {
            Assert.Equal("The Name can't be empty", new BoardConfiguration()["Name"]);
            var board = BoardConfiguration.CreateBoardConfiguration(Guid.NewGuid(), "Board");
            Assert.False(board.HasErrors);

            board.Name = "";

            Assert.True(board.HasErrors);
            Assert.Equal("The Name can't be empty", board["Name"]);
        }

        [Fact]
        public void Configuration_needs_a_serial_port()
        {
            // Creating a configuration from an id alone leaves SerialPort unset, so its error
            // shows until a port is assigned.
            var configuration = Configuration.CreateConfiguration(Guid.NewGuid());
            Assert.Equal("The Port can't be empty", configuration["SerialPort"]);

            configuration.SerialPort = "COM3";

            Assert.Equal(string.Empty, configuration["SerialPort"]);
        }

        [Fact]
        public void CommSerial_reports_a_port_its_rule_rejects()
        {
            var commSerial = new CommSerial { Port = "com3" };
            Assert.Equal("The Port must be written correctly: COM#", commSerial["Port"]);
            // Connect applies the same port rule and throws instead of opening the port.
            Assert.Throws<ArgumentException>(() => commSerial.Connect());

            commSerial.Port = "COM3";
            Assert.Equal(string.Empty, commSerial["Port"]);
        }

        [Fact]
        public void SerialComm_accepts_any_case_and_refuses_to_connect_an_invalid_port()
        {
            var serialComm = new SerialComm { Port = "com3" };
            Assert.Equal(string.Empty, serialComm["Port"]);
            Assert.False(serialComm.HasErrors);

            serialComm.Port = "COM0";
            Assert.Equal("The Port must be written correctly: COM#", serialComm["Port"]);
            Assert.True(serialComm.HasErrors);
            // Asking about a valid column returns empty, but HasErrors stays true because the port
            // is still wrong.
            Assert.Equal(string.Empty, serialComm["BaudRate"]);
            Assert.True(serialComm.HasErrors);
            Assert.Throws<ArgumentException>(() => serialComm.Connect());
        }
    }
}
