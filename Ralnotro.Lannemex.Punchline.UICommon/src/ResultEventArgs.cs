using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 操作完成的结果：成功时 Result 为操作的返回值，失败时 HasError 为 true，Error 为异常。
    /// </summary>
    public class ResultEventArgs : EventArgs
    {
        public object Result { get; set; }

        public bool HasError { get; set; }

        public Exception Error { get; set; }
    }
}
