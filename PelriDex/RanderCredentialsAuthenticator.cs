/*
 * Checks a login pair against the single pair fixed at construction, which RanderWebBuilder takes
 * from the config.
 */
namespace PelriDex
{
    class RanderCredentialsAuthenticator : IAuthenticator
    {
        private readonly string _login;
        private readonly string _password;

        public RanderCredentialsAuthenticator(string login, string password)
        {
            _login = login;
            _password = password;
        }

        /// <summary>
        /// Both values must match exactly, with ordinal and case-sensitive comparison.
        /// </summary>
        public bool CheckCredentials(string login, string password) { return login == _login && password == _password; }
    }
}
