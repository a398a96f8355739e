namespace WelveTia.Advanced
{
    /// <summary>
    /// Typed variant carrying ValueChangedEventArgs of T.
    /// </summary>
    public delegate void ValueChangedEventHandler<T>( object sender, ValueChangedEventArgs<T> e );
}
