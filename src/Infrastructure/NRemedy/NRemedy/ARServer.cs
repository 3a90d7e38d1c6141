/*
 * Wraps a BMC.ARSystem Server and forwards each call to it unchanged, remembering only whether a
 * login succeeded so that Dispose knows whether to log out.
 */
using System.Collections.Generic;
using BMC.ARSystem;

namespace Valravia.PELNELIX.NRemedy
{
    /// <summary>
    /// AR服务器的句柄，创建时尚未登录
    /// </summary>
    public class ARServer : IARServer
    {
        /// <summary>
        /// Each handle owns its own Server object, created together with the handle before any
        /// login.
        /// </summary>
        private readonly Server _server = new Server();
        private bool _loggedIn;

        public void Login(string server, string user, string password, string authentication)
        {
            _server.Login(server, user, password, authentication);
            // Set only after Login returns, so a failed login leaves the flag false and Dispose
            // will not call Logout.
            _loggedIn = true;
        }

        public void Logout()
        {
            _server.Logout();
            _loggedIn = false;
        }

        public string CreateEntry(string formName, IDictionary<uint, object> values)
        {
            return _server.CreateEntry(formName, values);
        }

        public IList<IDictionary<uint, object>> GetListEntry(string formName, string qualification)
        {
            return _server.GetListEntry(formName, qualification);
        }

        public void SetEntryByQuery(string formName, string qualification, IDictionary<uint, object> values,
            Server.SetEntryByQuery_NoMatchOption noMatchOption, Server.SetEntryByQuery_MultiMatchOption multiMatchOption)
        {
            _server.SetEntryByQuery(formName, qualification, values, noMatchOption, multiMatchOption);
        }

        public void BeginBulkEntryTransaction()
        {
            _server.BeginBulkEntryTransaction();
        }

        public void SendBulkEntryTransaction()
        {
            _server.SendBulkEntryTransaction();
        }

        public void CancelBulkEntryTransaction()
        {
            _server.CancelBulkEntryTransaction();
        }

        public void Dispose()
        {
            // After an explicit Logout the flag is false, so a later Dispose does nothing.
            if (_loggedIn)
                Logout();
        }
    }
}
