/*
 * Walks through NRemedy.Web the way a web application would, against the in-memory BMC.ARSystem
 * Server. It defines the cache form, sets the provider, and exercises the server-handle pool and
 * the session pool. It then runs End and Start to show sessions leaving the pool for the AR form
 * and coming back. Both pools are process-wide singletons, so each step sees the state left by the
 * steps before it.
 */
using System;
using System.Linq;
using BMC.ARSystem;
using Valravia.PELNELIX.NRemedy;

namespace NRemedy.Web.Example
{
    /// <summary>
    /// Uses NRemedy.Web as a web application does, on the BMC.ARSystem stand-in.
    /// Usage: NRemedy.Web.Example ARSERVER USER:PASSWORD [USER:PASSWORD ...]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exit code 2 means too few arguments: the server name and at least one login are
            // required.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: NRemedy.Web.Example ARSERVER USER:PASSWORD [USER:PASSWORD ...]");
                return 2;
            }
            var server = args[0];
            // Splitting with a limit of 2 cuts only at the first colon, so "bob:a:b" gives user
            // bob and password "a:b". An argument with no colon gives a one-element array, and the
            // later login[1] throws IndexOutOfRangeException.
            var logins = args.Skip(1).Select(a => a.Split(new[] { ':' }, 2)).ToList();

            // 1. The AR administrator defines the form; Application_Start sets the provider
            var model = typeof(PELNELIX_IISServerARServerCacheModel);
            // Each public field ending in _ID supplies a field id, paired with the name held in
            // the field of the same name with _Name in place of _ID.
            Server.DefineForm(server, "PELNELIX_IISServerARServerCache", model.GetFields().Where(f => f.Name.EndsWith("_ID"))
                .ToDictionary(f => (uint)f.GetValue(null), f => (string)model.GetField(f.Name.Replace("_ID", "_Name")).GetValue(null)));
            NRemeyWebGlobal.Provider = new ARARLoginContextSerializerProvider { ARServer = server, AdminName = "Demo", AdminPassword = "" };

            // 2. Pooled AR server handles
            var factory = ARServerFactoryWithPool.Instance;
            factory.PoolSize = 2;
            var first = factory.GetARServer("a");
            factory.GetARServer("b");
            Console.WriteLine("Server pool: GetARServer(\"a\") again gives the same handle: " + (factory.GetARServer("a") == first));
            factory.GetARServer("c");
            // With room for two, using a, b, a and then c drops b, the least recently used key, so
            // this prints a, c.
            Console.WriteLine("Server pool: pooled keys after a, b, a, c with PoolSize 2: "
                + string.Join(", ", new[] { "a", "b", "c" }.Where(factory.ContainsKey)));

            // 3. Pool of logged-in sessions
            var pool = ARLoginContextPool.Instance;
            foreach (var login in logins)
                pool.Add(login[0], new ARLoginContext(server, login[0], login[1]));
            foreach (var login in logins)
                Console.WriteLine("Session pool: GetLoginContext(\"" + login[0] + "\").User = " + pool.GetLoginContext(login[0]).User);
            try
            {
                // A user that was never added makes GetLoginContext throw
                // InvalidOperationException.
                pool.GetLoginContext("nobody");
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine("Session pool: GetLoginContext(\"nobody\"): " + ex.Message);
            }

            // 4. Application_End saves the sessions to the AR form, the next Application_Start restores them
            NRemeyWebGlobal.End();
            Console.WriteLine("Sessions: after End, pooled users: " + string.Join(", ", logins.Where(l => pool.ContainsKey(l[0])).Select(l => l[0])));
            using (var admin = new ARLoginContext(server, "Demo", ""))
                foreach (var entry in new ARProxy<PELNELIX_IISServerARServerCacheModel>(admin).GetListEntry("'Is_Delete'=0", null))
                    Console.WriteLine("AR form: stored " + entry.RequestID + " host " + entry.IISServerHostName + " user " + entry.User + " password " + entry.Password);
            NRemeyWebGlobal.Start();
            Console.WriteLine("Sessions: after Start, pooled users: " + string.Join(", ", logins.Where(l => pool.ContainsKey(l[0])).Select(l => l[0])));
            return 0;
        }
    }
}
