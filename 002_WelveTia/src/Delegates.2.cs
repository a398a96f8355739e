/*
 * Declares the callback signatures used across the library. Change and notify handlers take a
 * sender plus event data. The two native shapes take a code and two pointers, and only
 * NativeFunction returns a pointer.
 */
using System;

[System.Reflection.Preserve]
internal delegate Exception ExceptionFactory(IPredicate predicate, Decision decision);

internal delegate void ChangeHandler(object sender, TaggedEntry entry);

internal delegate void NativeCallback(int code, IntPtr first, IntPtr second);

internal delegate IntPtr NativeFunction(int code, IntPtr first, IntPtr second);

internal delegate void ValueChangedHandler<T>(object sender, ValueChangedEventArgs<T> e);

internal delegate void NotifyHandler(object sender, NotifyEventArgs e);
