/*
 * Pools IARServer instances by key and creates one on a miss, so GetARServer returns a server on
 * both paths. Each pooled server sits in an ARServerAndLastUsedTime wrapper whose time is
 * refreshed on every hit. Add evicts the least recently used wrappers when the pool reaches
 * PoolSize, and Clean removes those idle past ExpirationTime; the constructor starts a thread on
 * CleanUpThread.run for this. All reads and writes of items happen under a lock on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valravia.PELNELIX.CommonExtensions;
using System.Threading;
using Common.Logging;

namespace Valravia.PELNELIX.NRemedy
{
    public class ARServerAndLastUsedTime:ICleanUpper
    {
        private DateTime _lastUsedTime;
        /// <summary>
        /// server最近访问时间
        /// </summary>
        public DateTime LastUsedTime
        {
            get { return _lastUsedTime; }
            set { _lastUsedTime = value; }
        }
        private IARServer _arServer;
        /// <summary>
        /// server
        /// </summary>
        public IARServer ARServer
        {
            get { return _arServer; }
            set { _arServer = value; }
        }
        public void Dispose()
        {
            // Skips the call when no server is held and then clears the field, so a second Dispose
            // does nothing.
            if (_arServer != null)
                _arServer.Dispose();
            _arServer = null;
        }

    }
    public class ARServerFactoryWithPool : IARServerFactoryWithPool, ICleanUp
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ARServerFactoryWithPool));
        private static ARServerFactoryWithPool _instance;
        private static readonly object lockObject = new object();

        private Dictionary<string, ARServerAndLastUsedTime> items;

        private ARServerFactoryWithPool()
        {
            // Defaults: 1800000 ms (30 minutes) idle expiry, a 300000 ms (5 minute) cleanup period
            // and at most 40 servers; a PoolSize of 0 removes the limit.
            _expirationTime = 1800000;
            _sleepTime = 300000;
            _poolSize = 40;
            items = new Dictionary<string, ARServerAndLastUsedTime>();
            var sc = new CleanUpThread(this, _sleepTime);
            Thread t1 = new Thread(sc.run);
            t1.Start();
        }

        public static ARServerFactoryWithPool Instance
        {
            get
            {
                if (_instance == null)
                    lock (lockObject)
                        if (_instance == null)
                        {
                            _instance = new ARServerFactoryWithPool();
                        }
                return _instance;
            }
        }

        /// <summary>
        /// Has no duplicate check, and Dictionary.Add throws on an existing key; GetARServer calls
        /// it only after finding the key absent under the same lock. Example: if PoolSize is
        /// lowered to 35 while 40 servers are pooled, the loop evicts six to leave 34, and the new
        /// server makes 35.
        /// </summary>
        private void Add(string name, IARServer server)
        {
            logger.Info("Add :" + name);
            lock (items)
            {
                var count = items.Keys.Count;
                if (count < _poolSize || _poolSize == 0)
                {
                    items.Add(name, new ARServerAndLastUsedTime { ARServer = server, LastUsedTime = DateTime.Now });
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
                    items.Add(name, new ARServerAndLastUsedTime { ARServer = server, LastUsedTime = DateTime.Now });
                }

            }
        }

        /// <summary>
        /// Returns a fresh server that is not put in the pool.
        /// </summary>
        public IARServer CreateARServer()
        {
            return new ARServer();
        }

        public bool IsPooled
        {
            get { return true; }
        }

        public IARServer GetARServer(string key)
        {
            logger.Info("Get :" + key);

            // The miss path calls Add while still holding this lock. The lock is re-entrant for
            // the same thread, and holding it stops another thread from adding the same key
            // between the check and the insert.
            lock (items)
                if (items.ContainsKey(key))
                {
                    var result = items[key];
                    result.LastUsedTime = DateTime.Now;
                    return result.ARServer;
                }
                else
                {
                    var result = new ARServer();
                    Add(key, result);
                    return result;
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

        #region ICleanUp 成员

        public void Clean()
        {
            lock (items)
            {
                logger.Info("Clean :" + items.Count);
                // ToList takes a snapshot, so removal inside the loop does not change the
                // collection being enumerated; each entry is removed from items before its server
                // is disposed.
                var deletes = items.Where(i => i.Value.LastUsedTime.AddMilliseconds(_expirationTime) <= DateTime.Now).ToList();
                foreach (var element in deletes)
                {
                    var wrapper = element.Value;
                    if (wrapper.LastUsedTime.AddMilliseconds(_expirationTime) <= DateTime.Now)
                    {
                        items.Remove(element.Key);
                        wrapper.Dispose();
                        // wrapper.LastUsedTime can still be read after Dispose, which only clears
                        // the server.
                        logger.Info("UP:" + items.Count + "   " + element.Key + "    " + wrapper.LastUsedTime);
                    }
                }
            }
        }

        #endregion
    }
}
