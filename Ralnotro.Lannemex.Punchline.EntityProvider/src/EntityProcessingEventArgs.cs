/*
 * Progress arguments for entity operations: the inherited counts plus the processed entities,
 * rejected ones included, for handlers to inspect.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    /// <summary>
    /// 实体处理进度：在 ProcessingEventArgs 的计数之外带上本次处理的实体（含出错的实体）
    /// </summary>
    public class EntityProcessingEventArgs : ProcessingEventArgs
    {
        public List<IEntity> Entities { get; set; }
    }
}
