using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     操作进度视图模型：把实体交给对应的实体操作管理器，显示进度与结果，完成后可关闭
    /// </summary>
    public abstract class OperationProgressViewModel : BaseViewModel
    {
        #region Fields

        private string _currentStepInfo;
        private double _progressValue;
        private VisualCommand _closeCommand;

        #endregion Fields

        #region Properties

        /// <summary>
        ///     管理动作
        /// </summary>
        public abstract ManagementAction ManagementAction { get; }

        /// <summary>
        ///     实体类型
        /// </summary>
        public EntityType EntityType { get; protected set; }

        public string CurrentStepInfo
        {
            get { return _currentStepInfo; }
            set
            {
                if (_currentStepInfo != value)
                {
                    _currentStepInfo = value;
                    OnPropertyChanged("CurrentStepInfo");
                }
            }
        }

        public double ProgressValue
        {
            get { return _progressValue; }
            set
            {
                if (_progressValue != value)
                {
                    _progressValue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }

        /// <summary>
        ///     关闭；处理完成前不可用
        /// </summary>
        public VisualCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new VisualCommand(RaiseCloseEvent, false);
                    _closeCommand.RaiseCanExecute(false);
                }
                return _closeCommand;
            }
        }

        #endregion Properties

        #region Events

        public event EventHandler Close;

        public event EventHandler OperationCompleted;

        private void RaiseCloseEvent()
        {
            if (Close != null)
            {
                Close(this, EventArgs.Empty);
            }
        }

        protected void RaiseOperationCompletedEvent()
        {
            if (OperationCompleted != null)
            {
                OperationCompleted(this, EventArgs.Empty);
            }
        }

        #endregion Events

        #region Methods

        /// <summary>
        ///     创建执行本动作的实体操作管理器；自行实现 Progress 的子类（冲突处理）不用它
        /// </summary>
        protected virtual EntityOperationManager CreateEntityOperationManager()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     开始处理
        /// </summary>
        public virtual void Progress(EntityType entityType, IEnumerable<BaseEntityObject> baseEntityObjects)
        {
            EntityType = entityType;
            var entityOperationManager = CreateEntityOperationManager();
            entityOperationManager.ProcessNotifier.PreQuery += (sender, e) => BeginAnimation();
            entityOperationManager.ProcessNotifier.QueryFinished += (sender, e) => EndAnimation();
            entityOperationManager.OperationCompleted += (sender, e) =>
            {
                OnProgressFinished(e);
                RaiseOperationCompletedEvent();
            };
            entityOperationManager.Processing += (sender, e) => RefreshProgress(e);

            var entities = baseEntityObjects.Select(p => p.Entity);
            switch (entityType)
            {
                case EntityType.Account:
                    entityOperationManager.OperateAccounts(entities.Cast<Account>().ToList());
                    break;
                case EntityType.Campaign:
                    entityOperationManager.OperateCampaigns(entities.Cast<Campaign>().ToList());
                    break;
                case EntityType.AdGroup:
                    entityOperationManager.OperateAdGroup(entities.Cast<AdGroup>().ToList());
                    break;
                case EntityType.Keyword:
                    entityOperationManager.OperateKeyword(entities.Cast<Keyword>().ToList());
                    break;
                case EntityType.Ad:
                    entityOperationManager.OperateAds(entities.Cast<Ad>().ToList());
                    break;
                default:
                    Debug.WriteLine("未处理的类型!");
                    return;
            }
            CurrentStepInfo = "开始处理...";
        }

        /// <summary>
        ///     刷新进度
        /// </summary>
        protected void RefreshProgress(ProcessingEventArgs args)
        {
            CurrentStepInfo = string.Format("正在处理({0}/{1})...", args.FinishedCount, args.TotalCount);
            ProgressValue = 100 * args.ProgressPercentage;
        }

        /// <summary>
        ///     处理结束：显示结果并允许关闭
        /// </summary>
        protected void OnProgressFinished(ResultEventArgs args)
        {
            if (args.HasError)
            {
                CurrentStepInfo = string.Format("处理失败:{0}", args.Error == null ? string.Empty : args.Error.Message);
            }
            else
            {
                var result = args.Result as ICollection;
                CurrentStepInfo = result == null ? "处理完成!" : string.Format("处理完成，共{0}个!", result.Count);
            }
            ProgressValue = 100;
            CloseCommand.RaiseCanExecute(true);
        }

        #endregion Methods
    }
}
