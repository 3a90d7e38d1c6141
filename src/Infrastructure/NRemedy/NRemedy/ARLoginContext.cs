/*
 * Holds one logged-in AR session together with the credentials that opened it, and passes
 * bulk-transaction calls to its ARServer handle; disposing the context logs the handle out.
 */
using System;

namespace Valravia.PELNELIX.NRemedy
{
    /// <summary>
    /// 登录到AR服务器的会话
    /// </summary>
    public class ARLoginContext : IDisposable
    {
        /// <summary>
        /// Authentication defaults to the empty string, which is also what such a session reports
        /// after being saved and restored.
        /// </summary>
        public ARLoginContext(string server, string user, string password)
            : this(server, user, password, string.Empty)
        {
        }

        public ARLoginContext(string server, string user, string password, string authentication)
        {
            Server = server;
            User = user;
            Password = password;
            Authentication = authentication;
            // The constructor itself logs in, so an exception from Login escapes the constructor
            // and no context is returned.
            ServerInstance = new ARServer();
            ServerInstance.Login(server, user, password, authentication);
        }

        public string Server { get; private set; }

        public string User { get; private set; }

        public string Password { get; private set; }

        public string Authentication { get; private set; }

        /// <summary>
        /// Internal so that ARProxy can send its form calls over this same logged-in handle.
        /// </summary>
        internal IARServer ServerInstance { get; private set; }

        public void BeginBulkEntryTransaction()
        {
            ServerInstance.BeginBulkEntryTransaction();
        }

        public void SendBulkEntryTransaction()
        {
            ServerInstance.SendBulkEntryTransaction();
        }

        public void CancelBulkEntryTransaction()
        {
            ServerInstance.CancelBulkEntryTransaction();
        }

        public void Dispose()
        {
            ServerInstance.Logout();
        }
    }
}
