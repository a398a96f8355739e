namespace WelveTia.Advanced
{
    /// <summary>
    /// Raised with the changed value's event data.
    /// </summary>
    public delegate void ValueChangedEventHandler( object sender, ValueChangedEventArgs e );
}
