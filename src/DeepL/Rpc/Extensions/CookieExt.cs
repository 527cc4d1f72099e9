/*
 * Copies an ICookie into a System.Net.Cookie, field by field, so it can be used with .NET
 * networking types.
 */
using System;
using DeepL.Utilities.Http;
using System.Net;

namespace DeepL.Rpc.Extensions
{
    public static class CookieExt
    {
        public static Cookie ToNetCookie(this ICookie cookie)
        {
            return new Cookie
            {
                Domain = cookie.Domain,
                Name = cookie.Name,
                Path = cookie.Path,
                Value = cookie.Value,
                Expires = cookie.Expires ?? DateTime.MinValue,
                HttpOnly = cookie.HttpOnly,
                Secure = cookie.Secure,
                Discard = cookie.Discard,
            };
        }
    }
}
