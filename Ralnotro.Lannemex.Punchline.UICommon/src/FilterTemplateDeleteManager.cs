/*
 * Deletes one filter template by its key on a background worker and raises DeleteCompleted
 * afterwards, using the progress and cache handling of the base class.
 */
using Ralnotro.Normezo.Punchline.Feature;
using System.ComponentModel;
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class FilterTemplateDeleteManager : FilterTemplateOperateManager
    {
        private FilterTempalteExtension _filterTempalteExtension;

        public void Remove(FilterTempalteExtension entity)
        {
            _filterTempalteExtension = entity;
            AsyncWorker.Run();
        }

        /// <summary>
        /// With no entity set, nothing is deleted and the finished event is raised from the worker
        /// thread; the run still ends without error, so DeleteCompleted fires as well.
        /// </summary>
        protected override void DoWork()
        {
            if (_filterTempalteExtension != null)
            {
                FilterTempalteFeature.Delete(_filterTempalteExtension.Key);
            }
            else
            {
                ProcessNotifier.RaiseQueryFinishedEvent();
            }
        }

        /// <summary>
        /// 删除完成时事件
        /// </summary>
        public event EventHandler DeleteCompleted;

        /// <summary>
        /// Called by the base class only when the worker reported no error.
        /// </summary>
        protected override void RunWorkerCompleted(RunWorkerCompletedEventArgs args)
        {
            RaiseDeleteCompletedEvent();
        }

        private void RaiseDeleteCompletedEvent()
        {
            if (DeleteCompleted != null)
                DeleteCompleted.Invoke(this, EventArgs.Empty);
        }
    }
}
