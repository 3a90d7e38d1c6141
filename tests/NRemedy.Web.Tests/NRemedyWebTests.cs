/*
 * xUnit tests for the process-wide server-handle pool and session pool, for End and Start moving
 * sessions through the AR form, and for the provider on its own, all run against the in-memory
 * BMC.ARSystem Server. Because the pools are shared singletons, tests that change PoolSize or
 * ExpirationTime set them back in finally blocks. RunTogether drives two actions in lockstep
 * rounds on separate threads to race pool reads against writes or cleaning.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BMC.ARSystem;
using Valravia.PELNELIX.NRemedy;
using Xunit;

namespace NRemedy.Web.Tests
{
    // Both pools are process-wide singletons: all tests stand in this one class, so xunit runs them one at a time.
    public class NRemedyWebTests
    {
        private const string ARServerName = "test-arserver";

        /// <summary>
        /// Runs once before any test here, so the End and Start tests find the form defined on
        /// test-arserver and the provider already set.
        /// </summary>
        static NRemedyWebTests()
        {
            NRemeyWebGlobal.Provider = Provider(ARServerName);
        }

        // The AR administrator's part: defines PELNELIX_IISServerARServerCache on the server
        private static ARARLoginContextSerializerProvider Provider(string server)
        {
            var model = typeof(PELNELIX_IISServerARServerCacheModel);
            // Field ids come from the model's public fields ending in _ID and names from their
            // _Name partners, giving the stub the id-to-name map its qualifications are checked
            // against.
            Server.DefineForm(server, "PELNELIX_IISServerARServerCache", model.GetFields().Where(f => f.Name.EndsWith("_ID"))
                .ToDictionary(f => (uint)f.GetValue(null), f => (string)model.GetField(f.Name.Replace("_ID", "_Name")).GetValue(null)));
            return new ARARLoginContextSerializerProvider { ARServer = server, AdminName = "Demo", AdminPassword = "" };
        }

        // Runs each action on a thread of its own, round after round, every round started together
        private static void RunTogether(int rounds, params Action<int>[] actions)
        {
            var barrier = new Barrier(actions.Length);
            // LongRunning asks for a dedicated thread per action, so threads blocked at the
            // barrier do not hold back the start of the others.
            Task.WaitAll(actions.Select(action => Task.Factory.StartNew(() =>
            {
                try
                {
                    for (var i = 0; i < rounds; i++)
                    {
                        // All threads meet here before each round, so action(i) on every thread
                        // starts together.
                        barrier.SignalAndWait();
                        action(i);
                    }
                }
                finally
                {
                    // If one action throws, its thread leaves the barrier so the others are not
                    // stuck waiting, and Task.WaitAll rethrows the failure inside an
                    // AggregateException.
                    barrier.RemoveParticipant();
                }
            }, TaskCreationOptions.LongRunning)).ToArray());
        }

        [Fact]
        public void ServerPool_SameKeySameHandle_DropsLeastRecentlyUsed_CleansIdle()
        {
            var factory = ARServerFactoryWithPool.Instance;
            factory.PoolSize = 2;
            var a = factory.GetARServer("a");
            // The pauses give a, b and the second use of a distinct moments, so b is the least
            // recently used key when c arrives.
            Thread.Sleep(2);
            factory.GetARServer("b");
            Thread.Sleep(2);
            Assert.Same(a, factory.GetARServer("a"));
            factory.GetARServer("c");
            Assert.True(factory.ContainsKey("a"));
            Assert.False(factory.ContainsKey("b"));
            Assert.True(factory.ContainsKey("c"));

            // At the current expiration a was just used and stays; ExpirationTime 0 then makes
            // every entry count as expired.
            factory.Clean();
            Assert.True(factory.ContainsKey("a"));
            factory.ExpirationTime = 0;
            factory.Clean();
            Assert.False(factory.ContainsKey("a"));
            Assert.False(factory.ContainsKey("c"));
        }

        [Fact]
        public void ServerPool_ConcurrentGets_GiveThePooledHandle()
        {
            var factory = ARServerFactoryWithPool.Instance;
            factory.PoolSize = 40;
            factory.ExpirationTime = 1800000;
            var got = new IARServer[2, 50000];
            // Both threads ask for the same fresh key in the same round, so a creation race would
            // show up as two different handles.
            RunTogether(50000, i => got[0, i] = factory.GetARServer("new" + i), i => got[1, i] = factory.GetARServer("new" + i));
            for (var i = 0; i < 50000; i++)
            {
                Assert.NotNull(got[0, i]);
                Assert.Same(got[0, i], got[1, i]);
            }

            factory.ExpirationTime = 0;
            try
            {
                // Races GetARServer on one key against Clean at zero expiration over 300000
                // rounds; every get must still give a handle, never null.
                RunTogether(300000, i => Assert.NotNull(factory.GetARServer("busy")), i => factory.Clean());
            }
            finally
            {
                factory.ExpirationTime = 1800000;
            }
        }

        [Fact]
        public void SessionPool_AddGetRemove()
        {
            var pool = ARLoginContextPool.Instance;
            var first = new ARLoginContext(ARServerName, "carol", "pw");
            pool.Add("carol", first);
            // Adding under a key that is already present keeps the first context.
            pool.Add("carol", new ARLoginContext(ARServerName, "carol", "other"));
            Assert.Same(first, pool.GetLoginContext("carol"));

            pool.Remove("carol");
            Assert.False(pool.ContainsKey("carol"));
            Assert.Throws<InvalidOperationException>(() => pool.GetLoginContext("carol"));
        }

        [Fact]
        public void SessionPool_DropsLeastRecentlyUsed_CleansIdle()
        {
            var pool = ARLoginContextPool.Instance;
            pool.PoolSize = 2;
            try
            {
                pool.Add("lru1", new ARLoginContext(ARServerName, "lru1", "pw"));
                Thread.Sleep(2);
                pool.Add("lru2", new ARLoginContext(ARServerName, "lru2", "pw"));
                Thread.Sleep(2);
                pool.GetLoginContext("lru1");
                // With room for two, lru1 was used after lru2, so adding lru3 drops lru2.
                pool.Add("lru3", new ARLoginContext(ARServerName, "lru3", "pw"));
                Assert.True(pool.ContainsKey("lru1"));
                Assert.False(pool.ContainsKey("lru2"));

                pool.Clean();
                Assert.True(pool.ContainsKey("lru3"));
                pool.ExpirationTime = 0;
                pool.Clean();
                Assert.False(pool.ContainsKey("lru1"));
                Assert.False(pool.ContainsKey("lru3"));
            }
            finally
            {
                // Resets the singleton's size limit and expiration so this test's values do not
                // reach other tests.
                pool.PoolSize = 0;
                pool.ExpirationTime = 7200000;
            }
        }

        [Fact]
        public void SessionPool_GetWhileCleaning_GivesTheSessionOrInvalidOperation()
        {
            var pool = ARLoginContextPool.Instance;
            pool.ExpirationTime = 0;
            try
            {
                // One thread reads while the other adds the session and cleans it away; the read
                // must give the busy user or InvalidOperationException, nothing else.
                RunTogether(300000, i =>
                {
                    try
                    {
                        Assert.Equal("busy", pool.GetLoginContext("busy").User);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }, i =>
                {
                    pool.Add("busy", new ARLoginContext(ARServerName, "busy", "pw"));
                    pool.Clean();
                });
            }
            finally
            {
                pool.ExpirationTime = 7200000;
            }
        }

        [Fact]
        public void EndThenStart_BringsTheSessionsBack()
        {
            var pool = ARLoginContextPool.Instance;
            pool.Add("alice", new ARLoginContext(ARServerName, "alice", "secret"));
            pool.Add("bob", new ARLoginContext(ARServerName, "bob", "pw2", "ldap"));

            NRemeyWebGlobal.End();
            // End hands the pooled sessions to the provider and leaves the pool without them.
            Assert.False(pool.ContainsKey("alice"));
            using (var admin = new ARLoginContext(ARServerName, "Demo", ""))
            {
                var stored = new ARProxy<PELNELIX_IISServerARServerCacheModel>(admin).GetListEntry("'Is_Delete'=0", null);
                // Two rows requires that the pool held only alice and bob, so the other tests must
                // leave no session in it.
                Assert.Equal(2, stored.Count);
                // The stored rows hold none of the plain user, password or server values.
                Assert.DoesNotContain(stored, e => e.User == "alice" || e.Password == "secret" || e.ARServer == ARServerName);
            }

            NRemeyWebGlobal.Start();
            var bob = pool.GetLoginContext("bob");
            Assert.Equal(new[] { ARServerName, "bob", "pw2", "ldap" }, new[] { bob.Server, bob.User, bob.Password, bob.Authentication });
            // alice was created without authentication and comes back with the empty string.
            Assert.Equal(string.Empty, pool.GetLoginContext("alice").Authentication);
            pool.Remove("alice");
            pool.Remove("bob");
        }

        [Fact]
        public void StartAndEnd_WithoutProvider_Throw()
        {
            var provider = NRemeyWebGlobal.Provider;
            NRemeyWebGlobal.Provider = null;
            try
            {
                Assert.Throws<ArgumentNullException>(() => NRemeyWebGlobal.Start());
                Assert.Throws<ArgumentNullException>(() => NRemeyWebGlobal.End());
            }
            finally
            {
                NRemeyWebGlobal.Provider = provider;
            }
        }

        [Fact]
        public void ReturnAndRemoveAll_GivesEachSessionOnce_NullWithoutTheForm()
        {
            // A server name of its own keeps these rows apart from those written by EndThenStart
            // on test-arserver.
            var provider = Provider("provider-arserver");
            provider.AddALL(new[] { new ARLoginContextSerializer { Server = "s", User = "u", Password = "p", Authentication = "a" } });

            var back = provider.ReturnAndRemoveAll().Single();
            Assert.Equal(new[] { "s", "u", "p", "a" }, new[] { back.Server, back.User, back.Password, back.Authentication });
            // A second call gives nothing, so each stored session is returned once.
            Assert.Empty(provider.ReturnAndRemoveAll());
            // A server without the form gives null rather than an exception.
            Assert.Null(new ARARLoginContextSerializerProvider { ARServer = "server-without-the-form" }.ReturnAndRemoveAll());
        }
    }
}
