using System;
using System.Collections.Generic;
using WelveTia.Advanced;
using Xunit;

namespace WelveTia.Advanced.Tests
{
    public class PlcTraceTests
    {
        [Fact]
        public void WritesOnlyTheEntriesWhoseLevelIsSet()
        {
            var entries = new List<string>();
            PlcTrace.WriteEntry = (level, message) => entries.Add(level + ": " + message);
            PlcTrace.Level = PlcTraceLevel.Error | PlcTraceLevel.Warning;
            PlcTrace.IsEnabled = true;
            try
            {
                PlcTrace.LogVerbose("dropped");
                PlcTrace.LogErrorFormat("code {0}", new object[] { 7 });
            }
            finally
            {
                PlcTrace.IsEnabled = false;
                PlcTrace.WriteEntry = null;
            }

            Assert.Equal(new[] { "Error: code 7" }, entries);
        }

        [Fact]
        public void InnerExceptionIsWrittenAtTheLevelOfTheOuterOne()
        {
            var entries = new List<string>();
            PlcTrace.WriteEntry = (level, message) => entries.Add(level + ": " + message);
            PlcTrace.Level = PlcTraceLevel.Warning;
            PlcTrace.IsEnabled = true;
            try
            {
                PlcTrace.LogExceptionAt(PlcTraceLevel.Warning, new InvalidOperationException("outer", new ArgumentException("inner")));
            }
            finally
            {
                PlcTrace.IsEnabled = false;
                PlcTrace.WriteEntry = null;
            }

            Assert.Contains("Warning: inner", entries);
        }
    }
}
