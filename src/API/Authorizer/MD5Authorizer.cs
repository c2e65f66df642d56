using System.Security.Cryptography;
using System.Text;

namespace DRAVETIA.API.Authorizer
{
    /// <summary>
    /// Authorizes a request with the hex MD5 of its URL and body.
    /// </summary>
    public class MD5Authorizer : IAuthorizer
    {
        /// <summary>
        /// returns the hex MD5 of url and body
        /// </summary>
        public string BuildToken(string url, string body)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url + body));
                var token = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    token.Append(b.ToString("x2"));
                }
                return token.ToString();
            }
        }

        /// <summary>
        /// whether token is the one built for url and body
        /// </summary>
        public bool Verify(string url, string Body, string token)
        {
            return BuildToken(url, Body) == token;
        }
    }
}
