/*
 * Orders log levels numerically, from All at 0 up to None at 5.
 */
using System;

namespace BestHTTP.Logger
{
    public enum Loglevels
    {
        All = 0,
        Information = 1,
        Warning = 2,
        Error = 3,
        Exception = 4,
        None = 5,
    }
}
