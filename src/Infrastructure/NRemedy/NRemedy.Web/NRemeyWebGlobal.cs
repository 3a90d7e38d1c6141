/*
 * Links ARLoginContextPool to a persistence provider: Start loads saved logins into the pool, and
 * End saves them and removes them from it. Provider must be set before either runs, or both throw
 * ArgumentNullException.
 */
using System;
using Common.Logging;

namespace Valravia.PELNELIX.NRemedy
{
    public static class NRemeyWebGlobal
    {
        public static IARLoginContextSerializerProvider Provider;
        public static string ARServerAddress=string.Empty;
        private static readonly ILog logger = LogManager.GetLogger(typeof(NRemeyWebGlobal));
        public static void Start()
        {
            if (Provider == null)
                throw new ArgumentNullException("Provider");
            ARLoginContextPool.Instance.InitContextPoolFromSerializer(Provider.ReturnAndRemoveAll());
        }
        public static void End()
        {
            if (Provider == null)
                throw new ArgumentNullException("Provider");
            // Runs from the pool's finalizer.
            Provider.AddALL(ARLoginContextPool.Instance.GetLoginContextSerializer(true));
        }

        
    }
}
