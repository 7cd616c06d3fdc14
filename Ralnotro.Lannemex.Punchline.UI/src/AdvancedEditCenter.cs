/*
 * Applies a bulk edit, set up in an advanced edit view model, to a set of entities in place.
 * AdvancedEditCenter picks a per-entity-type class from the EntityType. That class picks a handler
 * from the field name. The handler walks the entities and rewrites the field through the
 * AdvancedEditProvider extension methods, assigning each result back onto the entity. Nothing is
 * returned. A type, field or edit kind that no branch handles only writes a debug line and leaves
 * the data untouched.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 高级编辑中心
    /// </summary>
    public static class AdvancedEditCenter
    {
        /// <summary>
        /// The choice rests only on entityType; the entities themselves are not inspected here, so
        /// the type passed must match the entities being edited.
        /// </summary>
        public static void AdvancedEdit(EntityType entityType, IEnumerable<EntityBase> entities, FieldInfo fieldInfo, AdvancedEditViewModel advancedEditViewModel)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    AccountAdvancedEditCeneter.AdvancedEdit(entities, fieldInfo, advancedEditViewModel);
                    break;

                case EntityType.Campaign:
                    CampaignAdvancedEditCeneter.AdvancedEdit(entities, fieldInfo, advancedEditViewModel);
                    break;

                case EntityType.AdGroup:
                    AdGroupAdvancedEditCeneter.AdvancedEdit(entities, fieldInfo, advancedEditViewModel);
                    break;

                case EntityType.Keyword:
                    KeywordAdvancedEditCeneter.AdvancedEdit(entities, fieldInfo, advancedEditViewModel);
                    break;

                case EntityType.Ad:
                    AdAdvancedEditCeneter.AdvancedEdit(entities, fieldInfo, advancedEditViewModel);
                    break;

                // Any other EntityType value only writes a debug line, and Debug.WriteLine emits
                // only in debug builds, so in a release build the call does nothing at all.
                default:
                    System.Diagnostics.Debug.WriteLine("未处理的类型!");
                    break;
            }
        }
    }

    /// <summary>
    /// 账户中心
    /// </summary>
    public static class AccountAdvancedEditCeneter
    {
        /// <summary>
        /// Every call only writes a debug line and changes nothing, which agrees with the empty
        /// account list built in AdvancedEditPropertyInfoConfigs.
        /// </summary>
        public static void AdvancedEdit(IEnumerable<EntityBase> entities, FieldInfo fieldInfo, AdvancedEditViewModel advancedEditViewModel)
        {
            //账户啥都没有哦
            System.Diagnostics.Debug.WriteLine("未处理的情况!");
        }
    }

    /// <summary>
    /// 推广计划中心
    /// </summary>
    public static class CampaignAdvancedEditCeneter
    {
        /// <summary>
        /// Dispatch is by exact, case-sensitive comparison of fieldInfo.FieldName with the literal
        /// names below, so these strings must stay in step with the FieldName of the campaign
        /// FieldInfo objects that AdvancedEditPropertyInfoConfigs offers.
        /// </summary>
        public static void AdvancedEdit(IEnumerable<EntityBase> entities, FieldInfo fieldInfo, AdvancedEditViewModel advancedEditViewModel)
        {
            if (fieldInfo.FieldName == "Campaign.Name")
            {
                CampaignAdvancedEditCeneter.AdvancedEditName(entities, advancedEditViewModel);
            }
            else if (fieldInfo.FieldName == "Campaign.Budget")
            {
                CampaignAdvancedEditCeneter.AdvancedEditBudget(entities, advancedEditViewModel);
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("未处理的情况!");
            }
        }

        /// <summary>
        /// Name(Campaign)
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="advancedEditViewModel"></param>
        public static void AdvancedEditName(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var entity in entities)
            {
                // Entities that are not Campaign instances are skipped without notice, so a mixed
                // collection only has its campaigns edited.
                Campaign campaign = entity as Campaign;
                if (campaign != null)
                {
                    // The view model's AdvancedEditType picks the edit, and the view model is then
                    // cast with 'as' to the matching subclass; these two handled cases match the
                    // ReplaceText and AppendText types the configs list for the campaign name.
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.ReplaceText:
                            // Example: with search text 'spring', replacement 'summer' and case
                            // sensitivity off, the name 'Spring Sale' becomes 'summer Sale'.
                            campaign.Name = campaign.Name.ReplaceText(advancedEditViewModel as ReplaceEditViewModel);
                            break;

                        case AdvancedEditType.AppendText:
                            campaign.Name = campaign.Name.AppendText(advancedEditViewModel as AppendEditViewModel);
                            break;

                        case AdvancedEditType.UrlAdvancedEdit:
                        case AdvancedEditType.NumericAdvancedEdit:
                        default:
                            System.Diagnostics.Debug.WriteLine("未处理的类型!");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Budget(Campaign)
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="advancedEditViewModel"></param>
        public static void AdvancedEditBudget(IEnumerable<EntityBase> entities, AdvancedEditViewModel advancedEditViewModel)
        {
            if (entities == null)
            {
                return;
            }

            foreach (var entity in entities)
            {
                Campaign campaign = entity as Campaign;
                if (campaign != null)
                {
                    // Only NumericAdvancedEdit applies to the budget, matching the single type
                    // configured for it; AdvancedEditNumeric rounds the new budget to two decimal
                    // places.
                    switch (advancedEditViewModel.AdvancedEditType)
                    {
                        case AdvancedEditType.NumericAdvancedEdit:
                            campaign.Budget = campaign.Budget.AdvancedEditNumeric(advancedEditViewModel as NumericAdvancedEditViewModel);
                            break;

                        case AdvancedEditType.ReplaceText:
                        case AdvancedEditType.UrlAdvancedEdit:
                        case AdvancedEditType.AppendText:
                        default:
                            System.Diagnostics.Debug.WriteLine("未处理的类型!");
                            break;
                    }
                }
            }
        }
    }
}
