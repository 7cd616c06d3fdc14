/*
 * Loads all filter templates on a background worker and hands them to subscribers wrapped as
 * template objects. It follows the same pattern as the operate managers but stands alone: Query
 * starts the worker, the worker handler raises the progress-start event and stores the result of
 * GetAll in the worker's result, and the completion handler clears DistributeQueryCache, converts
 * each entity and raises QueryCompleted. The finished event is raised in every completion, whether
 * or not the query failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 查询完成时，响应的事件
    /// </summary>
    public class FilterTemplateQueryCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// 查询返回模板对象
        /// </summary>
        public List<FilterTemplateObject> FilterTemplateObjects { get; set; }
    }

    public class FilterTemplateQueryManager
    {
        /// <summary>
        /// 获取模板执行完成事件
        /// </summary>
        public event EventHandler<FilterTemplateQueryCompletedEventArgs> QueryCompleted;

        private readonly AsyncWorker _asyncWorker = new AsyncWorker(true);       // Async Work Runner
        private readonly FilterTempalteFeature _filterTempalteFeature = new FilterTempalteFeature();
        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();               // 信号量（通知进度）

        /// <summary>
        /// 构造函数
        /// </summary>
        public FilterTemplateQueryManager(){InitEventHandler();}

        private void InitEventHandler()
        {
            _asyncWorker.DoWork += _asyncWorker_DoWork;
            _asyncWorker.RunWorkerCompleted += _asyncWorker_RunWorkerCompleted;
        }

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        /// <summary>
        /// Each call starts another run of the same worker; the query takes no parameters.
        /// </summary>
        public void Query()
        {
            _asyncWorker.Run();
        }

        private void RaiseQueryCompletedEvent(List<FilterTemplateObject> filterTemplateObjects)
        {
            // Subscribers are invoked from the worker's completion handler, after the cache has
            // been cleared.
            if (QueryCompleted != null)
                QueryCompleted(this, new FilterTemplateQueryCompletedEventArgs
                {
                    FilterTemplateObjects = filterTemplateObjects
                });
        }

        /// <summary>
        /// When the worker reports an error, QueryCompleted is not raised and only the finished
        /// event reaches listeners.
        /// </summary>
        private void _asyncWorker_RunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            try
            {

                DistributeQueryCache.Clear();
                if (e.Error == null)
                {
                    // Work Done
                    // convert entity to object

                    var result = new List<FilterTemplateObject>();
                    // A result of any other type, or null, leaves the list empty, so
                    // QueryCompleted still fires with zero objects rather than null.
                    var entites = e.Result as List<FilterTempalteExtension>;
                    if (entites != null)
                        foreach (var item in entites)
                        {
                            // Each entity gets its own wrapper, and the list keeps the order
                            // GetAll returned; for example, three entities give three objects in
                            // the same order.
                            var templateObject = new CustomFilterTemplateObject();
                            // 最终获取的Entity
                            templateObject.FilterTempalteExtension = item;

                            result.Add(templateObject);
                        }
                    RaiseQueryCompletedEvent(result);
                }
            }
            finally
            {
                _processNotifier.RaiseQueryFinishedEvent();
            }
        }

        private void _asyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _processNotifier.RaiseProQueryEvent();
                // The conversion in the completion handler expects this value to be a
                // List<FilterTempalteExtension>.
                e.Result = _filterTempalteFeature.GetAll();
            }
            catch (Exception)
            {
                // The finished event is raised before rethrowing, so progress listeners are not
                // left waiting when GetAll fails.
                _processNotifier.RaiseQueryFinishedEvent();
                throw;
            }
        }
    }
}
