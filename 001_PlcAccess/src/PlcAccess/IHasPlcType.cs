/*
 * Lets an object report, through Type, the PLC type it carries.
 */
namespace PlcAccess
{
    internal interface IHasPlcType
    {
        WelveTia.Advanced.PlcType Type { get; }
    }
}
