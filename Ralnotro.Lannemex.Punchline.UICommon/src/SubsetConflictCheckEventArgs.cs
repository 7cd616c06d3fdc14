/*
 * Event data mapping each checked entity key to true when that entity has a conflict; it stays
 * null unless the sender sets it.
 */
using System;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 子集冲突检查结果：实体 Key 对应是否有冲突。
    /// </summary>
    public class SubsetConflictCheckEventArgs : EventArgs
    {
        public Dictionary<int, bool> SubsetConflictCheckResult { get; set; }
    }
}
