namespace WelveTia.Advanced
{
    /// <summary>
    /// Connection role announced to the controller.
    /// </summary>
    public enum WelratorChannelType
    {
        Default,

        OperationPanel,

        ProgrammerDevice,

        Other
    }
}
