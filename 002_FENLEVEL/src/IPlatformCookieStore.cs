/*
 * Declares a cookie store exposing System.Net cookies, plus logging and deletion for one site.
 */
using System.Collections.Generic;
using System.Net;

namespace FENLEVEL
{
    public interface IPlatformCookieStore
    {
        IEnumerable<Cookie> CurrentCookies { get; }
        void DumpAllCookiesToLog();
        void DeleteAllCookiesForSite(string url);
    }
}
