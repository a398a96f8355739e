/*
 * Converts between the scripting side's day-based date numbers and .NET DateTime and TimeSpan
 * values, and applies settings to or reads and writes memory through wrapped device objects. Every
 * object argument is expected to be a MatLabObject as produced by Factory; the methods unwrap it,
 * check the wrapped instance's type and throw a message-less ArgumentException on any mismatch.
 * Reads and writes are delegated to the address object's own GetValue and SetValue, with either a
 * device or a connection as the target.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced.MatLab
{
    /// <summary>
    /// Provides helper methods to use within Matlab.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// One day is 24 × 60 × 60 × 1000 milliseconds, and milliseconds are multiplied by 10000
        /// because a .NET tick is 100 nanoseconds. Date number 367 maps to tick 0
        /// (DateTime.MinValue), and 368.5 maps to 1.5 days later, which is 129,600,000 ms or
        /// 1,296,000,000,000 ticks. The checked conversion throws OverflowException when the tick
        /// count exceeds a long, and numbers below 367 yield negative ticks that DateTime rejects.
        /// ToDateNumber and ToDays divide ticks by 10000 as integers first, dropping any
        /// sub-millisecond part.
        /// </summary>
        private const double MillisecondsPerDay = 86400000d;

        /// <summary>
        /// Returns the <see cref="DateTime"/> value for a date number.
        /// </summary>
        /// <param name="dateNumber">The date number that represents a <see cref="DateTime"/> value.</param>
        public static DateTime ToDateTime(double dateNumber) => new DateTime(checked((long)Math.Round((dateNumber - 367d) * MillisecondsPerDay) * 10000));

        /// <summary>
        /// Returns the date number for a <see cref="DateTime"/> value.
        /// </summary>
        /// <param name="value">The <see cref="DateTime"/> value that represents a date number.</param>
        public static double ToDateNumber(DateTime value) => value.Ticks / 10000 / MillisecondsPerDay + 367d;

        /// <summary>
        /// Returns the <see cref="TimeSpan"/> value for a number of days.
        /// </summary>
        /// <param name="days">The number of days.</param>
        public static TimeSpan ToTimeSpan(double days) => TimeSpan.FromTicks(checked((long)Math.Round(days * MillisecondsPerDay) * 10000));

        /// <summary>
        /// Returns a number of days for a <see cref="TimeSpan"/> value.
        /// </summary>
        /// <param name="value">The <see cref="TimeSpan"/> value that represents a date number.</param>
        public static double ToDays(TimeSpan value) => value.Ticks / 10000 / MillisecondsPerDay;

        /// <summary>
        /// Configures a <see cref="SiemensDevice"/> with a specified channel type.
        /// </summary>
        /// <param name="device">The <see cref="SiemensDevice"/> to configure.</param>
        /// <param name="channelType">A new value for <see cref="PlcDevice.ChannelType"/>.</param>
        public static void ApplyChannelType(object device, int channelType)
        {
            // The int is cast to WelratorChannelType without checking that it names a defined member, so
            // any number is passed on to the device.
            if (!(device is MatLabObject matObject))
            {
                throw new ArgumentException();
            }
            if (!(matObject.Instance is SiemensDevice welratorDevice))
            {
                throw new ArgumentException();
            }
            welratorDevice.ChannelType = (WelratorChannelType)channelType;
        }

        /// <summary>
        /// Configures the <see cref="SiemensDevice.Type"/> of a <see cref="SiemensDevice"/> with a specified value.
        /// </summary>
        /// <param name="device">The <see cref="SiemensDevice"/> to configure.</param>
        /// <param name="deviceType">A new value for <see cref="SiemensDevice.Type"/>.</param>
        public static void ApplyDeviceType(object device, int deviceType)
        {
            // Same unwrapping as ApplyChannelType; the cast to WelratorDeviceType likewise passes
            // undefined numbers through unchanged.
            if (!(device is MatLabObject matObject))
            {
                throw new ArgumentException();
            }
            if (!(matObject.Instance is SiemensDevice welratorDevice))
            {
                throw new ArgumentException();
            }
            welratorDevice.Type = (WelratorDeviceType)deviceType;
        }

        /// <summary>
        /// Returns the value of a device memory address.
        /// </summary>
        /// <param name="owner">The <see cref="SiemensDevice"/> or <see cref="SiemensDeviceConnection"/> that owns the memory that is referenced.</param>
        /// <param name="source">The <see cref="PlcAddress"/> of the device memory that is referenced.</param>
        public static object GetValue(object owner, object source)
        {
            if (!(source is MatLabObject addressObject))
            {
                throw new ArgumentException();
            }
            // The source only has to implement IPlcValue.
            if (!(addressObject.Instance is IPlcValue address))
            {
                throw new ArgumentException();
            }

            if (!(owner is MatLabObject deviceObject))
            {
                throw new ArgumentException();
            }
            // A wrapped device is tried before a connection; the result is returned as the library
            // gives it, not wrapped in a MatLabObject.
            if (deviceObject.Instance is PlcDevice device)
            {
                return address.GetValue(device);
            }
            if (!(owner is MatLabObject connectionObject))
            {
                throw new ArgumentException();
            }
            if (connectionObject.Instance is PlcDeviceConnection connection)
            {
                return address.GetValue(connection);
            }

            // Reached when the owner wraps neither a PlcDevice nor a PlcDeviceConnection, for
            // example an endpoint.
            throw new ArgumentException();
        }

        /// <summary>
        /// Sets the value of a device memory address.
        /// </summary>
        /// <param name="owner">The <see cref="SiemensDevice"/> or <see cref="SiemensDeviceConnection"/> that owns the memory that is referenced.</param>
        /// <param name="source">The <see cref="PlcAddress"/> of the device memory that is referenced.</param>
        /// <param name="value">A new <see cref="object"/>.</param>
        public static void SetValue(object owner, object source, object value)
        {
            if (!(source is MatLabObject addressObject))
            {
                throw new ArgumentException();
            }
            if (!(addressObject.Instance is IPlcValue address))
            {
                throw new ArgumentException();
            }

            if (!(owner is MatLabObject deviceObject))
            {
                throw new ArgumentException();
            }
            // This helper neither converts nor unwraps the value; it goes to IPlcValue.SetValue
            // exactly as received.
            if (deviceObject.Instance is PlcDevice device)
            {
                address.SetValue(device, value);
                return;
            }
            if (!(owner is MatLabObject connectionObject))
            {
                throw new ArgumentException();
            }
            if (connectionObject.Instance is PlcDeviceConnection connection)
            {
                address.SetValue(connection, value);
                return;
            }

            throw new ArgumentException();
        }
    }
}
