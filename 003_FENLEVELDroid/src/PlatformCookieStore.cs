/*
 * Android implementation of IPlatformCookieStore, registered with DependencyService. It reads the
 * cookies for a URL from CookieManager's header string and deletes each one by giving it an expiry
 * in the past.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.Webkit;
using FENLEVEL.ViewModels;
using MelraRa.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(FENLEVEL.Droid.PlatformCookieStore))]

namespace FENLEVEL.Droid
{
    /// <summary>
    /// The web view's cookies, read from and removed through Android's CookieManager.
    /// </summary>
    public class PlatformCookieStore : IPlatformCookieStore
    {
        public IEnumerable<Cookie> CurrentCookies => GetCookies(HomePageViewModel.LocalUrl);

        public void DumpAllCookiesToLog()
        {
            foreach (var cookie in CurrentCookies)
                Console.WriteLine($"Cookie {cookie.Domain}: {cookie.Name}={cookie.Value}");
        }

        public void DeleteAllCookiesForSite(string url)
        {
            // An expiry date in the past makes CookieManager drop the cookie.
            foreach (var cookie in GetCookies(url))
                CookieManager.Instance.SetCookie(url, $"{cookie.Name}=; expires=Thu, 01 Jan 1970 00:00:00 GMT");
            CookieManager.Instance.Flush();
        }

        static IEnumerable<Cookie> GetCookies(string url)
        {
            var header = CookieManager.Instance.GetCookie(url);
            if (header.IsEmpty())
                return Enumerable.Empty<Cookie>();

            // A header such as "a=1; b=x=y" gives a=1 and b=x=y: the limit of two keeps any
            // further '=' in the value, and a part without '=' gets an empty value. Each cookie
            // takes the URL's host as its domain, since the header carries none.
            return header.Split(';')
                .Select(part => part.Split(new[] { '=' }, 2))
                .Select(pair => new Cookie(pair[0].Trim(), pair.Length > 1 ? pair[1].Trim() : "") { Domain = new Uri(url).Host })
                .ToList();
        }
    }
}
