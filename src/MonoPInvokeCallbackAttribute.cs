/*
 * Marker attribute taking a type; the constructor stores nothing.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute( Type type ) {
    }
}
