using System;
using System.Collections.Generic;

using BestHTTP.Cookies;
using BestHTTP.HTTPProtocol;
using BestHTTP.Extensions;

namespace BestHTTP
{
    /// <summary>
    /// OnHeaderEnumeration Delegate.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
}
