/*
 * A COM-visible timer built on a Windows Forms Timer, which raises Tick through the message loop
 * of its thread. It starts with a 1000 ms interval and stays stopped until started. Interval and
 * IsEnabled pass straight through to the inner timer. Each tick raises Elapsed with the wrapper
 * itself as source and ComEventArgs.Empty as arguments.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelveTia.Advanced.Com;

[ComSourceInterfaces(typeof(IComTimerEvents))]
[Guid("B4DD68BF-BD67-4C70-8818-76340C905309")]
[ProgId("IPS7Adv.ComTimer")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
public class ComTimer : IComTimer
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Timer timer;

	public event ComTimerElapsedEventHandler Elapsed;

	public int Interval
	{
		get
		{
			return timer.Interval;
		}
		set
		{
			timer.Interval = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return timer.Enabled;
		}
		set
		{
			timer.Enabled = value;
		}
	}

	public ComTimer()
	{
		timer = new Timer();
		timer.Interval = 1000;
		timer.Tick += OnTimerTick;
	}

	public void Start()
	{
		timer.Start();
	}

	public void Stop()
	{
		timer.Stop();
	}

	private void OnTimerTick(object sender, EventArgs e)
	{
		object source = this;
		// A local copy of the delegate means an unsubscribe between the null check and the call
		// cannot cause a null call.
		ComTimerElapsedEventHandler comTimerElapsedEventHandler = Elapsed;
		if (comTimerElapsedEventHandler == null)
		{
			return;
		}
		try
		{
			comTimerElapsedEventHandler(ref source, ComEventArgs.Empty);
		}
		catch
		{
		}
	}
}
