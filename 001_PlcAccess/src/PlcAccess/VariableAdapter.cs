/*
 * Presents an IPlcValue as a DataNode, pairing it with a PlcType held separately. Status, value
 * access and BeginInit/EndInit are forwarded to the wrapped variable.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using WelveTia.Advanced;

namespace PlcAccess;

internal class VariableAdapter : DataNode
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcType plcType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPlcValue variable;

    /// <summary>
    /// Read live from the wrapped variable each time, never cached here.
    /// </summary>
    public override PlcStatus Status => variable.Status;

    [SpecialName]
    public override PlcType GetPlcType()
    {
        return plcType;
    }

    [SpecialName]
    public override object GetSourceObject()
    {
        return variable.Value;
    }

    [SpecialName]
    public override void SetSourceObject(object value)
    {
        variable.Value = value;
    }

    /// <summary>
    /// Both arguments pass a Guard2 null check, so the other members use the fields without
    /// checking them.
    /// </summary>
    public VariableAdapter(PlcType type, IPlcValue variable)
    {
        Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
        Guard2.EnsureNotNull(variable, StringResources.GetString(-1445218812), false);
        this.plcType = type;
        this.variable = variable;
    }

    public override void BeginInit()
    {
        variable.BeginInit();
    }

    public override void EndInit()
    {
        variable.EndInit();
    }
}
