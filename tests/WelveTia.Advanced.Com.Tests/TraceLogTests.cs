using System;
using System.Collections.Generic;
using System.Linq;
using WelveTia.Advanced;
using Xunit;

namespace WelveTia.Advanced.Com.Tests
{
    public class TraceLogTests
    {
        [Fact]
        public void EachExceptionOfAnInnerChainIsWrittenOnce()
        {
            var messages = new List<string>();
            var innermost = new InvalidOperationException("innermost");
            var exception = new Exception("outer", new Exception("middle", innermost));
            TraceLog.SetListener((level, message) => messages.Add(message));
            TraceLog.SetLevel(PlcTraceLevel.Error);
            TraceLog.SetEnabled(true);
            try
            {
                TraceLog.LogException(exception);
            }
            finally
            {
                TraceLog.SetEnabled(false);
                TraceLog.SetListener(null);
            }

            Assert.Equal(1, messages.Count(m => m == "innermost"));
            Assert.Equal(1, messages.Count(m => m == "middle"));
        }

        [Fact]
        public void InnerExceptionIsWrittenAtTheLevelOfTheOuterOne()
        {
            var entries = new List<string>();
            TraceLog.SetListener((level, message) => entries.Add(level + ": " + message));
            TraceLog.SetLevel(PlcTraceLevel.Warning);
            TraceLog.SetEnabled(true);
            try
            {
                TraceLog.WriteException(PlcTraceLevel.Warning, new InvalidOperationException("outer", new ArgumentException("inner")));
            }
            finally
            {
                TraceLog.SetEnabled(false);
                TraceLog.SetListener(null);
            }

            Assert.Contains("Warning: inner", entries);
        }
    }
}
