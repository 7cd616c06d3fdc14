/*
 * Adds one filter template on a background worker and raises AddCompleted once that succeeds; the
 * base class runs the worker, reports progress and clears the query cache.
 */
using Ralnotro.Normezo.Punchline.Feature;
using System.ComponentModel;
using System;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class FilterTemplateAddManager:FilterTemplateOperateManager
    {
        private FilterTempalteExtension _filterTempalteExtension;

        /// <summary>
        /// The entity is kept in a field because the worker reads it later in DoWork; calling Add
        /// again before the run finishes replaces it.
        /// </summary>
        public void Add(FilterTempalteExtension entity)
        {
            _filterTempalteExtension = entity;
            AsyncWorker.Run();
        }

        protected override void DoWork()
        {
            FilterTempalteFeature.Add(_filterTempalteExtension);
        }

        /// <summary>
        /// 添加完成时事件
        /// </summary>
        public event EventHandler AddCompleted;

        /// <summary>
        /// The base class calls this only when the work ended without an error, so AddCompleted is
        /// not raised after a failed add.
        /// </summary>
        protected override void RunWorkerCompleted(RunWorkerCompletedEventArgs args)
        {
            RaiseAddCompletedEvent();
        }

        private void RaiseAddCompletedEvent()
        {
            if (AddCompleted != null)
                AddCompleted.Invoke(this, EventArgs.Empty);
        }
    }
}
