/*
 * Runs one file import for a given report type on a background AsyncWorker. The constructor picks
 * the importer from EntityImporterFactory and wires up the worker and importer events. Import
 * stores the account key and file name in fields, which the DoWork handler then reads on the
 * worker. Start and finish are signalled through ProcessNotifier, and progress is forwarded to
 * ImportProgress on the UI dispatcher. ImportCompleted carries either the result or the error.
 */
using System;
using System.ComponentModel;
using Ralnotro.Normezo.Punchline.Feature;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ImportManager
    {
        #region 构造函数
        public ImportManager(ExternalReportType externalReportType)
        {
            _externalReportType = externalReportType;
            Init();
        }

        #endregion

        #region 公共属性
        private ExternalReportType _externalReportType;

        public ExternalReportType ExternalReportType
        {
            get { return _externalReportType; }
        }

        private readonly AsyncWorker _asyncWorker = new AsyncWorker(false);

        public AsyncWorker AsyncWorker
        {
            get { return _asyncWorker; }
        }

        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        private IEntityImporter _entityImporter;
        public IEntityImporter EntityImporter
        {
            get { return _entityImporter; }
            protected set { _entityImporter = value; }
        }



        #endregion

        /// <summary>
        /// The importer is null for any report type the factory does not handle, so the progress
        /// subscription is skipped in that case.
        /// </summary>
        private void Init()
        {
            EntityImporter = EntityImporterFactory.GetEntityImporter(_externalReportType);
            AsyncWorker.DoWork += _asyncWorker_DoWork;
            AsyncWorker.RunWorkerCompleted += _asyncWorker_RunWorkerCompleted;
            if (EntityImporter != null)
            {
                EntityImporter.ImportProgressed += EntityImporter_ImportProgressed;
            }
        }

        #region 执行动作
        private int _accountKey;
        private string _fileName;

        public void Import(int accountKey, string fileName)
        {
            _accountKey = accountKey;
            _fileName = fileName;
            AsyncWorker.Run();
        }


        #endregion



        #region 更新实体导入情况
        public event EventHandler<EntityImportCompletedEventArgs> ImportCompleted;

        private void RaiseImportCompletedEvent(ImportResult importResult, Exception error)
        {
            if (ImportCompleted != null)
            {
                ImportCompleted(this, new EntityImportCompletedEventArgs{ImportResult = importResult,Error = error});
            }
        }

        /// <summary>
        /// Exactly one of ImportResult and Error is set in the raised event; the finally block
        /// sends the finish notification even when an ImportCompleted handler throws.
        /// </summary>
        void _asyncWorker_RunWorkerCompleted(object sender, AsyncWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    RaiseImportCompletedEvent(null, e.Error);
                }
                else
                {
                    RaiseImportCompletedEvent((ImportResult)e.Result, null);
                }
            }
            finally
            {
                ProcessNotifier.RaiseQueryFinishedEvent();
            }
            
        }

        /// <summary>
        /// The cancellation token comes from the worker, so cancelling it reaches the importer. On
        /// an exception, the finish notification is raised here and the exception is rethrown, so
        /// it leaves DoWork rather than being swallowed.
        /// </summary>
        void _asyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ProcessNotifier.RaiseProQueryEvent();
                e.Result = EntityImporter.Import(_accountKey, _fileName,AsyncWorker.CancellationTokenSource.Token);
            }
            catch (Exception)
            {
                ProcessNotifier.RaiseQueryFinishedEvent();
                throw;
            }
        }

        public event EventHandler<ImportProgressedEventArgs> ImportProgress;
        private void RaiseImportProgressEvent(ImportProgressedEventArgs args)
        {
            if (ImportProgress != null)
            {
                ImportProgress(this,args);
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs ImportProgress handlers on the UI thread and blocks the
        /// importer's thread until they return.
        /// </summary>
        void EntityImporter_ImportProgressed(object sender, ImportProgressedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => RaiseImportProgressEvent(e)));
        }
        #endregion

    }
}
