/*
 * Calls a cleanup object's Clean in an endless loop, sleeping sleepTime milliseconds before each
 * call. Because run never returns, it needs a thread of its own, and an exception from Clean ends
 * the loop.
 */
using System.Threading;

namespace Valravia.PELNELIX.CommonExtensions
{
    public interface ICleanUp
    {
        void Clean();
    }

    public interface ICleanUpper
    {
        void Dispose();
    }

    /// <summary>
    /// 每隔sleepTime毫秒调用一次Clean，作为后台线程运行，不阻止进程退出
    /// </summary>
    public class CleanUpThread
    {
        private readonly ICleanUp _cleanUp;
        private readonly int _sleepTime;

        public CleanUpThread(ICleanUp cleanUp, int sleepTime)
        {
            _cleanUp = cleanUp;
            _sleepTime = sleepTime;
        }

        public void run()
        {
            Thread.CurrentThread.IsBackground = true;
            while (true)
            {
                Thread.Sleep(_sleepTime);
                _cleanUp.Clean();
            }
        }
    }
}
