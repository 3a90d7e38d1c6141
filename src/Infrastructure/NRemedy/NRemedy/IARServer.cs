/*
 * Abstracts the AR server handle. IARServer repeats the calls ARServer forwards to BMC.ARSystem
 * and adds disposal. IARServerFactoryWithPool describes a source of handles, made fresh with
 * CreateARServer or fetched by key with GetARServer.
 */
using System;
using System.Collections.Generic;
using BMC.ARSystem;

namespace Valravia.PELNELIX.NRemedy
{
    public interface IARServer : IDisposable
    {
        void Login(string server, string user, string password, string authentication);
        void Logout();
        string CreateEntry(string formName, IDictionary<uint, object> values);
        IList<IDictionary<uint, object>> GetListEntry(string formName, string qualification);
        void SetEntryByQuery(string formName, string qualification, IDictionary<uint, object> values,
            Server.SetEntryByQuery_NoMatchOption noMatchOption, Server.SetEntryByQuery_MultiMatchOption multiMatchOption);
        void BeginBulkEntryTransaction();
        void SendBulkEntryTransaction();
        void CancelBulkEntryTransaction();
    }

    public interface IARServerFactoryWithPool
    {
        IARServer CreateARServer();
        bool IsPooled { get; }
        IARServer GetARServer(string key);
    }
}
