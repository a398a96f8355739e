using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Holds input and output byte buffers for a channel and shows them as text through one shared
/// encoding.
/// </summary>
internal abstract class NetworkChannelBase
{
	public static readonly Encoding TextEncoding = Encoding.GetEncoding(StringTable.GetString(1156722874));

	private byte[] inputBuffer;

	private byte[] outputBuffer;

	private EventHandler stateChanged;

	public abstract AddressFamily AddressFamily { get; }

	/// <summary>
	/// Lock-free subscribe: the combined delegate is stored only if the field still holds the value
	/// read, and otherwise the loop retries with the newer value.
	/// </summary>
	internal void AddStateChanged(EventHandler handler)
	{
		EventHandler eventHandler = stateChanged;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			eventHandler = Interlocked.CompareExchange(ref stateChanged, (EventHandler)Delegate.Combine(eventHandler2, handler), eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same compare-and-retry loop as AddStateChanged, but removing the handler.
	/// </summary>
	internal void RemoveStateChanged(EventHandler handler)
	{
		EventHandler eventHandler = stateChanged;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			eventHandler = Interlocked.CompareExchange(ref stateChanged, (EventHandler)Delegate.Remove(eventHandler2, handler), eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public byte[] GetInputBuffer()
	{
		return inputBuffer;
	}

	public void SetInputBuffer(byte[] value)
	{
		inputBuffer = value;
	}

	/// <summary>
	/// Decodes the whole buffer; a null buffer gives null, not an empty string.
	/// </summary>
	public string GetInputText()
	{
		if (inputBuffer == null)
		{
			return null;
		}
		return TextEncoding.GetString(inputBuffer);
	}

	/// <summary>
	/// Null clears the buffer; any other text replaces it with a newly encoded array.
	/// </summary>
	public void SetInputText(string value)
	{
		if (value == null)
		{
			inputBuffer = null;
		}
		else
		{
			inputBuffer = TextEncoding.GetBytes(value);
		}
	}

	public byte[] GetOutputBuffer()
	{
		return outputBuffer;
	}

	public void SetOutputBuffer(byte[] value)
	{
		outputBuffer = value;
	}

	public string GetOutputText()
	{
		if (outputBuffer == null)
		{
			return null;
		}
		return TextEncoding.GetString(outputBuffer);
	}

	public void SetOutputText(string value)
	{
		if (value == null)
		{
			outputBuffer = null;
		}
		else
		{
			outputBuffer = TextEncoding.GetBytes(value);
		}
	}

	protected void OnStateChanged(EventArgs e)
	{
		// The field is read once, so a handler removed during the call can still be invoked this
		// time.
		stateChanged?.Invoke(this, e);
	}

	protected void OnStateChanged()
	{
		OnStateChanged(EventArgs.Empty);
	}
}
