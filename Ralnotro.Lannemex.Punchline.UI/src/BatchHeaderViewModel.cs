/*
 * Abstract base for the header view models of the batch input screens. It holds two shared
 * toggles: whether each row carries its parent entities, and whether the pasted text includes a
 * column-header row. It raises change notices so that the subclass-supplied FormatDescription and
 * FormatExample are reread when the parent toggle flips. It offers two query helpers that attach
 * loading-animation and result handlers to a query manager, start a campaign or ad-group query,
 * and pass results to virtual hooks that subclasses override. GenerateFotmatString turns a field
 * list into a tab-joined input-format line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class BatchHeaderViewModel:BaseViewModel
    {
        /// <summary>
        /// Starts true, so subclasses show their with-parents layouts until the flag is turned off.
        /// </summary>
        private bool _isInputParents = true;
        private bool _isIncludeColumnHeader = false;

        /// <summary>
        /// Template into which GenerateFotmatString places the joined field names through its
        /// single {0} slot.
        /// </summary>
        private readonly string _formatTemplate = "输入格式：{0}";
        /// <summary>
        /// Tab separator, matching the FormatDefination text that tells users to separate fields
        /// with the Tab key.
        /// </summary>
        private readonly char _formatSeperater = '\t';

        /// <summary>
        /// 说明格式
        /// </summary>
        public string FormatDefination
        {
            get { return "注意：使用Tab键作为分隔符分割各个字段"; }
        }

        /// <summary>
        /// 输入格式说明
        /// </summary>
        public abstract string FormatDescription { get;}

        /// <summary>
        /// 输入格式示例
        /// </summary>
        public abstract string FormatExample { get; }

        /// <summary>
        /// 是否含有父类
        /// </summary>
        public bool IsInputParents
        {
            get
            {
                return _isInputParents;
            }
            set
            {
                if (_isInputParents != value)
                {
                    _isInputParents = value;

                    OnPropertyChanged("IsInputParents");
                    // The two derived strings are announced here because subclasses may compute
                    // them from this flag.
                    OnPropertyChanged("FormatDescription");
                    OnPropertyChanged("FormatExample");

                    // Subclass hook called after the notices; the base version raises
                    // FormatDescription and FormatExample again.
                    OnIsInputParentsChanged();
                }
            }
        }

        protected virtual void OnIsInputParentsChanged()
        {
            OnPropertyChanged("FormatDescription");
            OnPropertyChanged("FormatExample");
        }

        /// <summary>
        /// 字段说明
        /// </summary>
        public bool IsIncludeColumnHeader
        {
            get
            {
                return _isIncludeColumnHeader;
            }
            set
            {
                if (_isIncludeColumnHeader != value)
                {
                    _isIncludeColumnHeader = value;

                    OnPropertyChanged("IsIncludeColumnHeader");
                }
            }
        }

        /// <summary>
        /// 执行校验
        /// </summary>
        /// <returns></returns>
        public virtual bool Validate()
        {
            // The default accepts any input; subclasses that need a selected parent override this.
            return true;
        }

        /// <summary>
        /// Empty hooks: a subclass that calls LoadCampaigns or LoadAdGroups without overriding the
        /// matching hook discards the result.
        /// </summary>
        protected virtual void OnCampaignQueryCompleted(DistributeQueryResult result)
        { }

        protected virtual void OnAdGroupQueryCompleted(DistributeQueryResult result)
        { }


        /// <summary>
        /// 查询推广计划
        /// </summary>
        protected void LoadCampaigns()
        {
            //设置查询信息
            DistributeQueryManager queryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.Campaign);

            // Each call fetches a manager from the factory and attaches three handlers: the
            // animation starts before the query, it stops when the query finishes, and the result
            // goes to the virtual hook. All handlers are attached before Query is called.
            queryManager.ProcessNotifier.PreQuery += new EventHandler((o, e) =>
            {
                BeginAnimation();
            });

            queryManager.ProcessNotifier.QueryFinished += new EventHandler((o, e) =>
            {
                EndAnimation();
            });

            queryManager.QueryCompleted += new EventHandler<DistributeQueryResultEventArgs> ((o, e) => 
            {
                OnCampaignQueryCompleted(e.Result);
            });

            // Campaigns are scoped to the current account taken from CurrentContext.
            EntityDistributeQuery query = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, CurrentContext.CurrentAccount);

            queryManager.Query(query,true);
        }

        /// <summary>
        /// 查询推广组
        /// </summary>
        protected void LoadAdGroups(int parentCampaignKey)
        {
            //设置查询信息
            DistributeQueryManager queryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.AdGroup);

            queryManager.ProcessNotifier.PreQuery += new EventHandler((o, e) =>
            {
                BeginAnimation();
            });

            queryManager.ProcessNotifier.QueryFinished += new EventHandler((o, e) =>
            {
                EndAnimation();
            });

            queryManager.QueryCompleted += new EventHandler<DistributeQueryResultEventArgs>((o, e) =>
            {
                OnAdGroupQueryCompleted(e.Result);
            });

            // The ad-group query names Campaign as the parent type with a one-element key list, so
            // only groups under that campaign are requested.
            EntityDistributeQuery query = DistributeQueryBuilder.BuildQuery(EntityType.AdGroup,
                                                                            EntityType.Campaign,
                                                                            new List<int>() { parentCampaignKey });

            queryManager.Query(query,true);
        }

        /// <summary>
        /// Joins each item's DisplayName with tabs and wraps the result in the format template.
        /// Example: display names A, B and C build A\tB\tC\t; the trailing tab is trimmed to give
        /// A\tB\tC, which the template then inserts into its slot. An empty list yields the
        /// template with an empty slot.
        /// </summary>
        protected string GenerateFotmatString(IEnumerable<BatchOperationHeaderPropertyItem> propertyItems)
        {
            string result = string.Empty;

            StringBuilder builder = new StringBuilder();

            foreach (var item in propertyItems)
            {
                builder.AppendFormat("{0}{1}", item.DisplayName, _formatSeperater);
            }

            result = builder.ToString();

            // TrimEnd removes every trailing tab, not just the last one, so a final display name
            // that itself ended in tabs would lose them too.
            result = result.TrimEnd(_formatSeperater);

            return string.Format(_formatTemplate, result);
        }
    }
}
