/*
 * Covers three behaviours. A culture change is stored in the settings along with a restart
 * request. ActionCommand runs although it is given a parameter it does not take. The logger writes
 * timestamped lines only when enabled and returns false instead of looping when a write fails
 * while first-chance exceptions are fed back to it. The logger test restores the static logging
 * switch and removes its handler from the process-wide event in finally.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.Commands;
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Properties;
using Cyteno.CamProps.Services;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CamProps.Tests
{
    public class SettingsAndLoggingTests
    {
        [Fact]
        public void ChangingTheCultureStoresItAndAsksForTheRestart()
        {
            using var services = StandInCameras.Connect();

            // The restart is only requested through IApplicationRestarter; the assert reads the
            // flag rather than expecting a restart.
            services.GetRequiredService<ChangeCultureCommand>().Execute("de");

            Assert.Equal("de", Settings.Default.Culture);
            Assert.True(services.GetRequiredService<IApplicationRestarter>().IsRestartRequested);
        }

        [Fact]
        public void CommandsThatIgnoreTheirParameterRunWithATextParameter()
        {
            var runs = 0;

            new ActionCommand(() => runs++).Execute("text from a control");

            Assert.Equal(1, runs);
        }

        [Fact]
        public void LoggerWritesOnlyWhenEnabledAndDoesNotReenterWhenTheWriteFails()
        {
            var directory = Directory.CreateTempSubdirectory().FullName;
            var logFile = Path.Combine(directory, "CamProps.log");
            var handedBack = 0;
            void HandBack(object sender, FirstChanceExceptionEventArgs e)
            {
                handedBack++;
                Logger.LogFirstChanceException(e.Exception);
            }

            try
            {
                Logger.LoggingDirectory = directory;
                Logger.IsLoggingEnabled = false;
                Assert.False(Logger.Log("hidden"));
                Assert.False(File.Exists(logFile));

                Logger.IsLoggingEnabled = true;
                Assert.True(Logger.Log("shown"));
                // The single line is a date, a time with milliseconds, a space and the message.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} shown$", Assert.Single(File.ReadAllLines(logFile)));

                // As App does, every first-chance exception is handed back to the logger.
                Logger.LoggingDirectory = Path.Combine(directory, "missing");
                AppDomain.CurrentDomain.FirstChanceException += HandBack;
                Assert.False(Logger.Log("lost"));
                // Log reports the failure with false instead of throwing, and the handler ran at
                // least once.
                Assert.NotEqual(0, handedBack);
            }
            finally
            {
                AppDomain.CurrentDomain.FirstChanceException -= HandBack;
                Logger.IsLoggingEnabled = false;
                Directory.Delete(directory, true);
            }
        }
    }
}
