/*
 * Synchronous handlers for data changes, value changes and error events (moved out of Delegates.cs, whose
 * licence delegate does not compile yet).
 */
internal delegate void ValueChangedHandler<T>(object sender, ValueChangedArgs<T> e);

internal delegate void ErrorEventHandler(object sender, ObjectPair e);

internal delegate void DataChangedHandler(object sender, ItemChangedEventArgs e);
