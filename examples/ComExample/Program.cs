// A COM client's calls on the COM part, made through the COM interfaces as a script would: a
// ComTimer with the interval given, its Elapsed events counted for one second, then stopped.
// The timer is a Windows Forms timer: it ticks while the thread runs a message loop (a script
// host runs one), and under Mono it needs an X display (run it with xvfb-run).
// Usage: ComExample <interval in ms>
using System;
using System.Diagnostics;
using System.Windows.Forms;
using WelveTia.Advanced.Com;

namespace ComExample
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            int interval;

            if (args.Length != 1 || !int.TryParse(args[0], out interval))
            {
                Console.Error.WriteLine("usage: ComExample <interval in ms>");
                return 2;
            }

            try
            {
                var comTimer = new ComTimer();
                var sink = new ElapsedSink();
                // What the COM connection point does for a script's event sink.
                comTimer.Elapsed += sink.Elapsed;

                IComTimer timer = comTimer;
                timer.Interval = interval;
                timer.Start();
                Console.WriteLine("Started: interval " + timer.Interval + " ms, enabled " + timer.IsEnabled);

                Stopwatch watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 1000)
                {
                    Application.DoEvents();
                }
                timer.Stop();
                Console.WriteLine("Elapsed events in one second: " + sink.Count);
                Console.WriteLine("Stopped: enabled " + timer.IsEnabled);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// The client's sink of the timer's events.
        /// </summary>
        private sealed class ElapsedSink : IComTimerEvents
        {
            public int Count;

            public void Elapsed(ref object sender, ComEventArgs e)
            {
                Count++;
            }
        }
    }
}
