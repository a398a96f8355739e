// MATLAB's calls on the MATLAB part: an array for method arguments from Factory, and Helper's
// date-number and day conversions, both ways, on the numbers given.
// Usage: MatLabExample <date number> <days>
using System;
using System.Globalization;
using WelveTia.Advanced.MatLab;

namespace MatLabExample
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            double dateNumber;
            double days;

            if (args.Length != 2
                || !double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dateNumber)
                || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out days))
            {
                Console.Error.WriteLine("usage: MatLabExample <date number> <days>");
                return 2;
            }

            try
            {
                object[] values = Factory.CreateValueArray(2);
                Console.WriteLine("Factory.CreateValueArray(2): " + values.GetType().Name + " of " + values.Length);

                DateTime dateTime = Helper.ToDateTime(dateNumber);
                Console.WriteLine(Invariant("Helper.ToDateTime({0}): {1:yyyy-MM-dd HH:mm:ss.fff}", dateNumber, dateTime));
                Console.WriteLine(Invariant("Helper.ToDateNumber({0:yyyy-MM-dd HH:mm:ss.fff}): {1}", dateTime, Helper.ToDateNumber(dateTime)));

                TimeSpan timeSpan = Helper.ToTimeSpan(days);
                Console.WriteLine(Invariant("Helper.ToTimeSpan({0}): {1}", days, timeSpan));
                Console.WriteLine(Invariant("Helper.ToDays({0}): {1}", timeSpan, Helper.ToDays(timeSpan)));
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        private static string Invariant(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
