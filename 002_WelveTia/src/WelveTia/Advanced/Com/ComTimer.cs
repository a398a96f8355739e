/*
 * Gives COM clients a polling timer: a Windows Forms timer with a 1000 ms default interval raises
 * Elapsed on each tick once Start or IsEnabled turns it on. Ticks arrive only while the creating
 * thread runs a message loop.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("B4DD68BF-BD67-4C70-8818-76340C905309")]
[ProgId("IPS7Adv.ComTimer")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents a timer that raises an event in a fixed interval, for example to read values cyclically in environments without a timer of their own.")]
[ComSourceInterfaces(typeof(IComTimerEvents))]
public class ComTimer : IComTimer
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Timer _timer;

    public ComTimer()
    {
        _timer = new Timer();
        _timer.Interval = 1000;
        _timer.Tick += HandleTimerTick;
    }

    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public event ComTimerElapsedEventHandler Elapsed;

    public int Interval
    {
        get => _timer.Interval;
        set => _timer.Interval = value;
    }

    public bool IsEnabled
    {
        get => _timer.Enabled;
        set => _timer.Enabled = value;
    }

    public void Start() => _timer.Start();

    public void Stop() => _timer.Stop();

    private void HandleTimerTick(object sender, EventArgs e)
    {
        // The inner timer is replaced by this object as sender, so handlers receive the ComTimer.
        // The local copy of Elapsed keeps an unsubscribe between the check and the call from
        // nulling the delegate.
        sender = this;
        var handler = Elapsed;
        if (handler != null)
        {
            try
            {
                handler(ref sender, ComEventArgs.Empty);
            }
            catch
            {
                // Handlers must not interrupt the timer.
            }
        }
    }
}
