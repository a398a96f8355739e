/*
 * COM enum of channel types, Default 0 to Other 3, set through IWelratorDevice.ChannelType.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("0FB8F823-25A6-44F3-9F09-EB771E40B920")]
    [ComVisible(true)]
    public enum WelratorChannelType
    {
        Default,
        OperationPanel,
        ProgrammerDevice,
        Other
    }
}
