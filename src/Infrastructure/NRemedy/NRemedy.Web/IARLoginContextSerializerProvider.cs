/*
 * A store for login sessions: AddALL puts a batch in, and ReturnAndRemoveAll takes every stored
 * one out.
 */
using System.Collections.Generic;

namespace Valravia.PELNELIX.NRemedy
{
    /// <summary>
    /// 应用程序重启时保存和取回登录会话
    /// </summary>
    public interface IARLoginContextSerializerProvider
    {
        void AddALL(IEnumerable<ARLoginContextSerializer> ars);

        IEnumerable<ARLoginContextSerializer> ReturnAndRemoveAll();
    }
}
