/*
 * Declares a generic delegate that takes untyped arguments as an object array and returns a T.
 */
using System;

namespace Thoughtworks.SAOT.Object
{
    public delegate T MyMethod<T>(params object[] args);

}
