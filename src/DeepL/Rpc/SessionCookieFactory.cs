/*
 * Creates the session cookie that carries the user's stored token for one fixed domain. The plain
 * variant is neither secure nor discard; the SSO variant sets both. Each cookie expires one
 * hundred years from the injected clock's current time, and its HttpOnly value is always true.
 */
using DeepL.Models;
using DeepL.Models.OptionsHandling;
using DeepL.Utilities;
using DeepL.Utilities.Http;
using System;

namespace DeepL.Rpc
{
    public class SessionCookieFactory : ISessionCookieFactory
    {
        private readonly IUserConfigurationHandling userConfigurationHandling;
        private readonly IDateTimeSource dateTimeSource;

        private static readonly Uri uriForFetch = new Uri("https://translator.example");

        public SessionCookieFactory(
            IUserConfigurationHandling userConfigurationHandling,
            IDateTimeSource dateTimeSource)
        {
            this.userConfigurationHandling = userConfigurationHandling;
            this.dateTimeSource = dateTimeSource;
            // The fixed fetch URI is exposed per instance through the UriForFetch property.
            UriForFetch = uriForFetch;
        }

        public string SessionCookieName => "dl_session";

        public Uri UriForFetch { get; }

        public ICookie CreateSessionCookie()
        {
            return CreateSessionCookie(false, false);
        }

        public ICookie CreateSessionCookieForSso()
        {
            return CreateSessionCookie(true, true);
        }

        public ICookie CreateSessionCookie(bool secure, bool discard)
        {
            return new SessionCookie
            {
                Domain = ".translator.example",
                Name = SessionCookieName,
                Path = "/",
                Value = userConfigurationHandling.UserToken ?? "",
                Secure = secure,
                Discard = discard,
                Expires = dateTimeSource.Now.AddYears(100)
            };
        }
        
        private class SessionCookie : ICookie
        {
            public string Domain { get; set; }
            public string Name { get; set; }
            public string Path { get; set; }
            public string Value { get; set; }
            /// <summary>
            /// Every cookie from this factory reports HttpOnly as true, and SameSite keeps its
            /// default value.
            /// </summary>
            public bool HttpOnly { get; } = true;
            public DateTime? Expires { get; set; }
            public bool Secure { get; set; }
            public SameSiteMode SameSite { get; }
            public bool Discard { get; set; }
        }
    }
}
