namespace CalbeNia.Http.Authentication
{
    /// <summary>
    /// Basic HTTP Authentication Account
    /// </summary>
    public class HttpAuthenticationAccount
    {
        private string username;
        private string password;

        /// <summary>
        /// Username
        /// </summary>
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Construction
        /// </summary>
        public HttpAuthenticationAccount()
        {
        }

        /// <summary>
        /// Construction with username
        /// </summary>
        /// <param name="username">Username</param>
        public HttpAuthenticationAccount(string username)
        {
            this.username = username;
        }

        /// <summary>
        /// Construction with username and password
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        public HttpAuthenticationAccount(string username, string password)
            : this(username)
        {
            this.password = password;
        }
    }
}
