/*
 * Picks between two templates according to whether an item's entity is in conflict. Items that are
 * not SelectableEntityObject fall back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class ConflictStatusDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ConflictTemplate { get; set; }
        public DataTemplate NoneConflictTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            var entity = item as SelectableEntityObject;
            if (entity == null)
            {
                return base.SelectTemplate(item, container);
            }

            // Any status other than None counts as a conflict. The assert checks only in debug
            // builds that ConflictTemplate is set, and NoneConflictTemplate is returned without
            // any such check.
            if (entity.EntityObject.Entity.ConflictStatus != ConflictStatusType.None)
            {
                System.Diagnostics.Debug.Assert(ConflictTemplate != null);
                return ConflictTemplate;
            }
            else
            {
                return NoneConflictTemplate;
            }

        }
    }
}
