namespace DRAVETIA.API
{
    /// <summary>
    /// Defines operations for api authorizers
    /// </summary>
    public interface IAuthorizer
    {

        /// <summary>
        /// returns an authorization token
        /// </summary>
        /// <param name="url">full url</param>
        /// <param name="body">request body</param>
        /// <returns>authorization token</returns>
        string BuildToken(string url, string body);

        /// <summary>
        /// validates a token
        /// </summary>
        /// <param name="url">url string</param>
        /// <param name="Body">body string</param>
        /// <param name="token">token string to verify</param>
        bool Verify(string url, string Body, string token);
    }
}
