namespace CalbeNia.Http
{
    /// <summary>
    /// Http Status Code
    /// </summary>
    public class HttpStatusCode
    {
        private int code;
        private string reason;

        /// <summary>
        /// Code Number (e.g. 200)
        /// </summary>
        public int Code
        {
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// Code Reason (e.g. OK)
        /// </summary>
        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }

        /// <summary>
        /// Construction, assign code and reason
        /// </summary>
        /// <param name="code">Code Number</param>
        /// <param name="reason">Code Reason</param>
        public HttpStatusCode(int code, string reason)
        {
            this.code = code;
            this.reason = reason;
        }
    }
}
