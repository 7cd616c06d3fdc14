/*
 * Runs one background operation at a time over a batch of entities and reports on it through
 * events. The public overloads turn wrapper objects or single entities into a list and call
 * DoOperate. DoOperate refuses a new batch while one is still running, then starts an AsyncWorker
 * whose work step calls the subclass's abstract DoOperate. When the work completes, it clears
 * DistributeQueryCache, raises OperationCompleted with the result or the error, and unlocks.
 * ProcessNotifier is told when work starts and when it finishes, and subclasses forward provider
 * progress through RaiseProcessingEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Windows.Interop;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class EntityOperationManager
    {
        #region Private Members
        /// <summary>
        /// Created once per manager and exposed through ProcessNotifier, so listeners attached to
        /// it hear the start and finish of each batch this instance runs.
        /// </summary>
        private ProcessNotifier _processNotifier = new ProcessNotifier(); 
        #endregion

        #region constructor
        protected EntityOperationManager()
        {
            
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Implemented by subclasses to do the actual work inside the worker's DoWork handler;
        /// whatever they store in args.Result is what the completion handler reads as e.Result. The
        /// entity type passed in is the one taken from the first entity of the batch.
        /// </summary>
        protected abstract void DoOperate(IEnumerable<EntityBase> entityBases, EntityType entityType, AsyncWorker asyncWorker, DoWorkEventArgs args); 
        #endregion

        /// <summary>
        /// 进行实体查询
        /// </summary>
        /// <param name="entityObject"></param>
        /// <returns></returns>
        public bool Operate(BaseEntityObject entityObject)
        {
            // Unwraps the object to its entity and returns the same true or false as the
            // single-entity form.
            return Operate(entityObject.Entity);
        }

        /// <summary>
        /// 进行实体查询
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Operate(EntityBase entity)
        {
            // A one-element list, so the batch's entity type is this entity's own type; the call
            // returns false only if another batch is still running.
            List<EntityBase> entityList = new List<EntityBase>();
            entityList.Add(entity);
            return DoOperate(entityList);
        }

        /// <summary>
        /// True from the moment a batch is accepted until its completion handler has run;
        /// subclasses can read it to tell whether a new call would be refused.
        /// </summary>
        protected bool IsOperateing
        {
            get { return _isOperateing; }
            set { _isOperateing = value; }
        }
        private bool _isOperateing = false;

        /// <summary>
        /// 进行实体查询
        /// </summary>
        /// <param name="entities"></param>
        /// <returns>true表示进行了查询操作，false表示未进行操作（当前已经有查询操作，并且没有完成）</returns>
        protected bool DoOperate(IEnumerable<EntityBase> entities)
        {
            // The outer catch clears the busy flag if anything throws before or while the worker
            // starts, so a failed start does not leave the manager refusing every later call.
            try
            {
                // Example: OperateKeywords with two keywords while idle sets the flag, starts the
                // worker and returns true; a second call made before the first completes returns
                // false and does nothing.
                if (!_isOperateing)
                {
                    // A List argument is used as it is; any other sequence is copied once so it
                    // can be checked and read without being enumerated again.
                    var entityBases = entities as List<EntityBase> ?? entities.ToList();
                    // An empty batch starts no worker and leaves the flag false, yet the method
                    // still returns true below.
                    if (entities != null && entityBases.Any())
                    {
                        _isOperateing = true;
                        var asyncWorker = new AsyncWorker(false);
                        // The whole batch is handed to the provider for the first entity's type,
                        // so a batch holding mixed types all goes to that one provider.
                        var entityType = entityBases.First().EntityType;
                        asyncWorker.DoWork += (sender, e) =>
                                                  {
                                                      try
                                                      {
                                                          // Listeners on ProcessNotifier learn that work has
                                                          // started before the subclass does anything.
                                                          ProcessNotifier.RaiseProQueryEvent();
                                                          DoOperate(entities, entityType, asyncWorker, e);
                                                      }
                                                      catch (Exception)
                                                      {
                                                          // On failure the finish notice is raised here as
                                                          // well, before the exception is rethrown.
                                                          ProcessNotifier.RaiseQueryFinishedEvent();
                                                          throw;
                                                      }
                                                      
                                                  };
                        asyncWorker.RunWorkerCompleted += (sender, e) =>
                                                              {
                                                                  try
                                                                  {
                                                                      // The shared query cache is cleared after every
                                                                      // completed batch, successful or not, before
                                                                      // listeners see the result.
                                                                      DistributeQueryCache.Clear();
                                                                      // With no error the worker's result is passed on;
                                                                      // with an error, Result is null and HasError is
                                                                      // true, so listeners should check HasError before
                                                                      // reading Result.
                                                                      if (e.Error == null)
                                                                      {
                                                                          OperateCompleted(new ResultEventArgs
                                                                                           {
                                                                                               Result = e.Result, 
                                                                                               HasError = false, 
                                                                                               Error = e.Error
                                                                                           });
                                                                      }
                                                                      else
                                                                      {
                                                                          OperateCompleted(new ResultEventArgs
                                                                                           {
                                                                                               Result = null, 
                                                                                               HasError = true, 
                                                                                               Error = e.Error
                                                                                           });
                                                                      }
                                                                  }
                                                                  finally
                                                                  {
                                                                      // In a finally block so the manager unlocks and the
                                                                      // finish notice is sent even if an
                                                                      // OperationCompleted handler or the cache clear
                                                                      // throws.
                                                                      _isOperateing = false;
                                                                      ProcessNotifier.RaiseQueryFinishedEvent();
                                                                  }
                                                              };
                        // The flag was set before Run, so any call that arrives while this worker
                        // is going is refused.
                        asyncWorker.Run();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                _isOperateing = false;
                throw;
            }
        }

        /// <summary>
        /// Subclasses may override this to act on the result before raising OperationCompleted; an
        /// override that skips the base call means the event is never raised.
        /// </summary>
        protected virtual void OperateCompleted(ResultEventArgs args)
        {
            RaiseOperationCompletedEvent(args);
        }

        #region Entity Operation

        /// <summary>
        /// 进行账户查询
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public bool OperateAccount(AccountObject account)
        {
            return Operate(account.AccountEntity);
        }

        /// <summary>
        /// 进行账户查询
        /// </summary>
        /// <param name="accounts"></param>
        /// <returns></returns>
        public bool OperateAccounts(IEnumerable<AccountObject> accounts)
        {
            // ToList produces a List, so DoOperate uses it without copying; a null element throws
            // here, before the busy flag is touched.
            var accountEntities = accounts.Select(p => p.Entity).ToList();
            return DoOperate(accountEntities);
        }

        /// <summary>
        /// 进行账户查询
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public bool OperateAccount(Account account)
        {
            return Operate(account);
        }

        /// <summary>
        /// 进行账户查询
        /// </summary>
        /// <param name="accounts"></param>
        /// <returns></returns>
        public bool OperateAccounts(IEnumerable<Account> accounts)
        {
            // Typed entities go straight to the list form and share its true or false result.
            return DoOperate(accounts);
        }

        /// <summary>
        /// 进行推广计划查询
        /// </summary>
        /// <param name="campaign"></param>
        /// <returns></returns>
        public bool OperateCampaign(CampaignObject campaign)
        {
            return Operate(campaign.CampaignEntity);
        }

        /// <summary>
        /// 进行推广计划查询
        /// </summary>
        /// <param name="campaigns"></param>
        /// <returns></returns>
        public bool OperateCampaigns(IEnumerable<CampaignObject> campaigns)
        {
            var campEntities = campaigns.Select(p => p.CampaignEntity).ToList();
            return DoOperate(campEntities);
        }

        /// <summary>
        /// 进行推广计划查询
        /// </summary>
        /// <param name="campaign"></param>
        /// <returns></returns>
        public bool OperateCampaign(Campaign campaign)
        {
            return Operate(campaign);
        }

        /// <summary>
        /// 进行推广计划查询
        /// </summary>
        /// <param name="campaigns"></param>
        /// <returns></returns>
        public bool OperateCampaigns(IEnumerable<Campaign> campaigns)
        {
            return DoOperate(campaigns);
        }

        /// <summary>
        /// 进行推广组的查询
        /// </summary>
        /// <param name="adGroup"></param>
        /// <returns></returns>
        public bool OperateAdGroup(AdGroupObject adGroup)
        {
            return Operate(adGroup.AdGroupEntity);
        }

        /// <summary>
        /// 进行推广组的查询
        /// </summary>
        /// <param name="adGroups"></param>
        /// <returns></returns>
        public bool OperateAdGroups(IEnumerable<AdGroupObject> adGroups)
        {
            var adGroupEntities = adGroups.Select(p => p.AdGroupEntity).ToList();
            return DoOperate(adGroupEntities);
        }

        /// <summary>
        /// 进行推广组的查询
        /// </summary>
        /// <param name="adGroup"></param>
        /// <returns></returns>
        public bool OperateAdGroup(AdGroup adGroup)
        {
            return Operate(adGroup);
        }

        /// <summary>
        /// 进行推广组的查询
        /// </summary>
        /// <param name="adGroups"></param>
        /// <returns></returns>
        public bool OperateAdGroup(IEnumerable<AdGroup> adGroups)
        {
            return DoOperate(adGroups);
        }

        /// <summary>
        /// 进行关键字的查询
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public bool OperateKeyword(KeywordObject keyword)
        {
            return Operate(keyword.KeywordEntity);
        }

        /// <summary>
        /// 进行关键字的查询
        /// </summary>
        /// <param name="keywords"></param>
        /// <returns></returns>
        public bool OperateKeywords(IEnumerable<KeywordObject> keywords)
        {
            var keywordEntities = keywords.Select(p => p.KeywordEntity).ToList();
            return DoOperate(keywordEntities);
        }

        /// <summary>
        /// 进行关键字的查询
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public bool OperateKeyword(Keyword keyword)
        {
            return Operate(keyword);
        }

        /// <summary>
        /// 进行关键字的查询
        /// </summary>
        /// <param name="keywords"></param>
        /// <returns></returns>
        public bool OperateKeyword(IEnumerable<Keyword> keywords)
        {
            return DoOperate(keywords);
        }

        /// <summary>
        /// 进行创意的查询
        /// </summary>
        /// <param name="ad"></param>
        /// <returns></returns>
        public bool OperateAd(AdObject ad)
        {
            return Operate(ad.AdEntity);
        }

        /// <summary>
        /// 进行创意的查询
        /// </summary>
        /// <param name="ads"></param>
        /// <returns></returns>
        public bool OperateAds(IEnumerable<AdObject> ads)
        {
            var adEntities = ads.Select(p => p.AdEntity).ToList();
            return DoOperate(adEntities);
        }

        /// <summary>
        /// 进行创意的查询
        /// </summary>
        /// <param name="ad"></param>
        /// <returns></returns>
        public bool OperateAd(Ad ad)
        {
            return Operate(ad);
        }

        /// <summary>
        /// 进行创意的查询
        /// </summary>
        /// <param name="ads"></param>
        /// <returns></returns>
        public bool OperateAds(IEnumerable<Ad> ads)
        {
            return DoOperate(ads);
        } 

        #endregion

        #region Events

        #region OperationCompleted
        /// <summary>
        /// 当查询完成时会被调用
        /// </summary>
        public event EventHandler<ResultEventArgs> OperationCompleted;

        /// <summary>
        /// When no handler is attached the result is simply dropped.
        /// </summary>
        protected void RaiseOperationCompletedEvent(ResultEventArgs args)
        {
            if (OperationCompleted!=null)
            {
                OperationCompleted(this, args);
            }
        } 
        #endregion

        #region Processing events
        public event EventHandler<ProcessingEventArgs> Processing;

        /// <summary>
        /// Called by subclasses to forward provider progress; the sender seen by listeners is this
        /// manager, not the provider.
        /// </summary>
        protected void RaiseProcessingEvent(ProcessingEventArgs args)
        {
            if (Processing != null)
            {
                Processing(this, args);
            }
        } 
        #endregion

        #region StatusProcessNotifier

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }


        #endregion

        #endregion
    }
}
