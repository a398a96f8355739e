using System;
using System.Collections.Generic;
using PlcAccess;
using Xunit;

namespace WelveTia.Advanced.MatLab.Tests
{
    public class PlcAccessTests
    {
        [Fact]
        public void LoggerWritesEachInnerExceptionOnce()
        {
            var marker = "innermost " + Guid.NewGuid();
            var exception = new InvalidOperationException("outer",
                new ArgumentException("middle", new FormatException(marker)));
            var lines = new List<string>();
            var handler = Logger.GetHandler();
            var enabled = Logger.IsEnabled();
            var level = Logger.GetLevel();
            try
            {
                Logger.SetHandler((l, message) => { lock (lines) lines.Add(message); });
                Logger.SetLevel(LogLevel.Info);
                Logger.SetEnabled(true);
                Logger.LogException(exception);
            }
            finally
            {
                Logger.SetEnabled(enabled);
                Logger.SetLevel(level);
                Logger.SetHandler(handler);
            }
            Assert.Single(lines, line => line == marker);
        }
    }
}
