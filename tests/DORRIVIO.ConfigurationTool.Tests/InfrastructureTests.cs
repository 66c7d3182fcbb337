/*
 * These tests check the infrastructure on a machine with no dongle and no licence file: both keys
 * report absent, and Licence reads as not a demo with a null Empresa. The logger test expects
 * Logger.Configure to set up exactly one log4net MemoryAppender. It checks that LogException
 * records one Error event with the given message and the same exception object.
 */
using System;
using System.Linq;
using DORRIVIO.ConfigurationTool.Infrastructure.Key;
using DORRIVIO.ConfigurationTool.Infrastructure.Loggers;
using log4net;
using log4net.Appender;
using log4net.Core;
using Xunit;

namespace DORRIVIO.ConfigurationTool.Tests
{
    public class InfrastructureTests
    {
        [Fact]
        public void DemoKey_period_is_over()
        {
            Assert.False(new DemoKey().IsKeyPresent);
        }

        [Fact]
        public void Rockey4NdKey_without_a_dongle_is_not_present()
        {
            var key = new Rockey4NdKey();
            Assert.False(key.IsKeyPresent);
            Assert.Null(key.InternalCode);
        }

        [Fact]
        public void Licence_without_a_licence_file_is_not_a_demo()
        {
            var licence = new Licence();
            // With no licence file, IsDemo is "N" rather than null.
            Assert.Equal("N", licence.IsDemo);
            Assert.Null(licence.Empresa);
        }

        [Fact]
        public void Logger_writes_an_error_with_its_exception_through_the_configured_appender()
        {
            Logger.Configure();
            var appender = LogManager.GetRepository().GetAppenders().OfType<MemoryAppender>().Single();
            // The appender can still hold events from an earlier Configure or test; clearing it
            // lets Single see only this call's event.
            appender.Clear();
            var ex = new InvalidOperationException("port busy");

            Logger.LogException("Sending failed", ex);

            var logged = appender.GetEvents().Single();
            Assert.Equal(Level.Error, logged.Level);
            Assert.Equal("Minevel.ConfigurationTool", logged.LoggerName);
            Assert.Equal("Sending failed", logged.RenderedMessage);
            Assert.Same(ex, logged.ExceptionObject);
        }
    }
}
