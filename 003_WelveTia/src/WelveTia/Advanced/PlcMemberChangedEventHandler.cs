namespace WelveTia.Advanced
{
    /// <summary>
    /// Raised when a member changes.
    /// </summary>
    public delegate void PlcMemberChangedEventHandler( object sender, PlcMemberChangedEventArgs e );
}
