/*
 * Keeps a process-wide pool of ARLoginContext objects keyed by name, each stamped with the time it
 * was last handed out. Add inserts and evicts the least recently used entries when PoolSize is
 * reached, GetLoginContext returns and refreshes an entry, and Clean drops entries idle longer
 * than ExpirationTime. The constructor starts a thread on CleanUpThread.run, handed this pool and
 * the sleep period. All access to items happens under a lock on the dictionary. On first creation
 * the pool reloads saved logins through NRemeyWebGlobal.Start, and GetLoginContextSerializer turns
 * live entries back into encrypted records for saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valravia.PELNELIX.CommonExtensions;
using System.Threading;
using Common.Logging;

namespace Valravia.PELNELIX.NRemedy
{
    public class ARLoginContextPool:ICleanUp
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ARLoginContextPool));
        private static ARLoginContextPool _instance;
        private static readonly object lockObject = new object();

        private Dictionary<string, ARLoginContextAndLastUsedTime> items;

        private ARLoginContextPool()
        {
            // Defaults: entries expire after 7200000 ms (2 hours) and the cleanup period is 300000
            // ms (5 minutes); _poolSize stays 0, which Add treats as no limit.
            _expirationTime = 7200000;
            _sleepTime = 300000;
            items = new Dictionary<string, ARLoginContextAndLastUsedTime>();
            // _sleepTime is passed by value here, so setting SleepTime later does not change the
            // period given to this thread.
            var sc = new CleanUpThread(this, _sleepTime);
            Thread t1 = new Thread(sc.run);
            t1.Start();
        }
        ~ARLoginContextPool()
        {
            NRemeyWebGlobal.End();
        }

        public static ARLoginContextPool Instance
        {
            get
            {
                if (_instance == null)
                    lock (lockObject)
                        if (_instance == null)
                        {
                            // _instance must be assigned before Start runs, because Start reaches
                            // back through Instance; with it set, that inner call returns this
                            // object instead of building another. Start throws if
                            // NRemeyWebGlobal.Provider is still null.
                            _instance = new ARLoginContextPool();
                            NRemeyWebGlobal.Start();

                        }
                return _instance;
            }
        }

        /// <summary>
        /// Copies every entry into an ARLoginContextSerializer with each field passed through
        /// Encrypto, for NRemeyWebGlobal.End to save. With remove true, the copied keys are then
        /// dropped from items without disposing their contexts.
        /// </summary>
        internal IEnumerable<ARLoginContextSerializer> GetLoginContextSerializer(bool remove)
        {
            IList<ARLoginContextSerializer> result = new List<ARLoginContextSerializer>();
            IList<string> keysToRemove = new List<string>();
            SymmetricMethod Symmetric = new SymmetricMethod();
            lock (items)
            {
                foreach (var item in items)
                {
                    logger.Info("uninit from application start    " + item.Value.LogInContext.User);
                    result.Add(new ARLoginContextSerializer
                    {
                        Authentication = Symmetric.Encrypto(item.Value.LogInContext.Authentication),
                        Password = Symmetric.Encrypto(item.Value.LogInContext.Password),
                        Server = Symmetric.Encrypto(item.Value.LogInContext.Server),
                        User = Symmetric.Encrypto(item.Value.LogInContext.User)
                    });
                    keysToRemove.Add(item.Key);
                }
            }
            if (remove)
            {
                lock (items)
                    foreach (var key in keysToRemove)
                    {
                        items.Remove(key);
                    }
            }
            return result;
        }
        /// <summary>
        /// Rebuilds entries from saved records, decrypting each field and keying by the decrypted
        /// user name. When two records share a user, only the first is kept, because Add ignores a
        /// name already present. The nested lock in Add is taken by the same thread, so it does not
        /// block.
        /// </summary>
        internal void InitContextPoolFromSerializer(IEnumerable<ARLoginContextSerializer> contexts)
        {
            if (contexts == null)
                return;
            lock (items)
            {
                SymmetricMethod Symmetric = new SymmetricMethod();
                foreach (var item in contexts)
                {
                    logger.Info("init from application start    " + Symmetric.Decrypto(item.User));
                    Instance.Add(Symmetric.Decrypto(item.User), new ARLoginContext(Symmetric.Decrypto(item.Server), Symmetric.Decrypto(item.User), Symmetric.Decrypto(item.Password), Symmetric.Decrypto(item.Authentication)));
                }
            }
        }

        public void Remove(string name)
        {
            lock (items)
            {
                logger.Info("Name : Remove " + name);
                if (items.ContainsKey(name))
                {
                    items[name].Dispose();
                    items.Remove(name);
                }
            }


        }

        /// <summary>
        /// A name already pooled keeps its existing entry, and the passed context is not stored.
        /// Otherwise the entry is added, after removing least recently used entries while the count
        /// is at or above PoolSize; ties on LastUsedTime go to the first entry in enumeration
        /// order.
        /// </summary>
        public void Add(string name, ARLoginContext context)
        {
            lock (items)
            {
                if (items.ContainsKey(name))
                {
                    return;
                }
                var count = items.Keys.Count;
                if (count < _poolSize || _poolSize == 0)
                {
                    items.Add(name, new ARLoginContextAndLastUsedTime { LogInContext = context, LastUsedTime = DateTime.Now });
                    return;
                }
                else
                {
                    while (count >= _poolSize)
                    {
                        var min = items.Select(o => o.Value.LastUsedTime).Min();
                        var name1 = items.First(p => p.Value.LastUsedTime == min).Key;
                        items[name1].Dispose();
                        items.Remove(name1);
                        count = items.Keys.Count;
                    }
                    items.Add(name, new ARLoginContextAndLastUsedTime { LogInContext = context, LastUsedTime = DateTime.Now });
                }

            }
        }

        public IARServer CreateARServer()
        {
            return new ARServer();
        }

        /// <summary>
        /// Refreshing LastUsedTime keeps a context in use from being removed by Clean or chosen for
        /// eviction by Add. A missing key is logged and throws InvalidOperationException rather
        /// than creating a context.
        /// </summary>
        public ARLoginContext GetLoginContext(string key)
        {
            lock (items)
                if (items.ContainsKey(key))
                {
                    var item = items[key];
                    item.LastUsedTime = DateTime.Now;
                    return item.LogInContext;
                }
                else
                {
                    logger.Error("The ARLoginContext pool don't have the Key: " + key + items.Count + "    " + items.Keys);
                    throw new InvalidOperationException("The ARLoginContext pool don't have the Key: " + key);
                }
        }

        public bool ContainsKey(string key)
        {
            lock (items)
                return items.ContainsKey(key);
        }

        #region 属性

        private int _expirationTime;//存储连接失效时间,单位毫秒
        private int _sleepTime;//清理工作的周期,单位毫秒
        private int _poolSize;//连接池内的ARServer的个数

        /// <summary>
        /// 如果item在连接池中，同时与最近一次访问的时间间隔大于ExpirationTime.则会被清理出连接池
        /// </summary>
        /// <value>存储连接失效时间,单位毫秒</value>
        public int ExpirationTime
        {
            get { return _expirationTime; }
            set { _expirationTime = value; }
        }
        /// <summary>
        /// 每隔指定的时间（SleepTime）进行连接失效的清理
        /// </summary>
        /// <value>清理工作的周期,单位毫秒</value>
        public int SleepTime
        {
            get { return _sleepTime; }
            set { _sleepTime = value; }
        }

        /// <summary>
        /// 指定了连接池内的ARServer数量上限，当超过上限时，会清理最久未访问的ARServer
        /// </summary>
        /// <value>连接池内的ARServer的个数</value>
        public int PoolSize
        {
            get { return _poolSize; }
            set { _poolSize = value; }
        }
        #endregion

        public void Clean()
        {
            lock (items)
            {
                logger.Info("Clean  Up  " + items.Count);
                // ToList takes a snapshot, so entries can be removed from items during the loop.
                // Example: with ExpirationTime 7200000, an entry last used at 10:00 is removed by
                // a pass at 12:00 or later.
                var deletes = items.Where(i => i.Value.LastUsedTime.AddMilliseconds(_expirationTime) <= DateTime.Now).ToList();
                foreach (var element in deletes)
                {
                    var context = element.Value;
                    if (context.LastUsedTime.AddMilliseconds(_expirationTime) <= DateTime.Now)
                    {
                        logger.Info("Clean  Up  " + items.Count + "     " + element.Key + "    " + element.Value.LastUsedTime);
                        items.Remove(element.Key);
                        context.Dispose();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Pairs a pooled login context with its last access time; disposing the pair disposes the
    /// context.
    /// </summary>
    public class ARLoginContextAndLastUsedTime : ICleanUpper
    {
        public DateTime LastUsedTime { get; set; }

        public ARLoginContext LogInContext { get; set; }

        public void Dispose()
        {
            LogInContext.Dispose();
        }
    }
    /// <summary>
    /// Carries the four login fields between the pool and the serializer provider; inside the pool
    /// they hold Encrypto output, not plain text.
    /// </summary>
    public class ARLoginContextSerializer
    {
        public string Server { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public string Authentication { get; set; }
    }


}
