/*
 * Pins down two helpers: FormatPhoneNumber, which turns ten digits into the (555) 123-4567 form
 * and returns other input as bare digits, and WriteLog, which must reach the application logger.
 */
using BelmeNo;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Xunit;

namespace MelbeVel.Tests
{
    public class MelbeVelHelperTests
    {
        [Fact]
        public void FormatPhoneNumberFormatsOnlyTenDigits()
        {
            Assert.Equal("(555) 123-4567", MelbeVelHelper.FormatPhoneNumber("555.123.4567"));
            Assert.Equal("5551234", MelbeVelHelper.FormatPhoneNumber("555-1234"));
            // Eleven digits are not trimmed to ten, so a leading 1 leaves the number unformatted.
            Assert.Equal("15551234567", MelbeVelHelper.FormatPhoneNumber("1 (555) 123-4567"));
            Assert.Equal("", MelbeVelHelper.FormatPhoneNumber(null));
            Assert.Equal("", MelbeVelHelper.FormatPhoneNumber(""));
        }

        [Fact]
        public void WriteLogReachesTheLoggerOfTheLogFile()
        {
            // App adds the daily file appender to the logger of its own type, BelmeNo.App.
            Logger appLogger = (Logger)LogManager.GetLogger(typeof(MelbeVelHelper).Assembly, "BelmeNo.App").Logger;
            MemoryAppender memory = new MemoryAppender();
            appLogger.AddAppender(memory);
            // log4net treats an unconfigured repository as disabled at every level, so without
            // this flag the event would never reach the appender.
            appLogger.Repository.Configured = true;

            MelbeVelHelper.WriteLog("Error occurred while getting patient gaps.");

            Assert.Contains(memory.GetEvents(), logged => logged.RenderedMessage == "Error occurred while getting patient gaps.");
            appLogger.RemoveAppender(memory);
        }
    }
}
