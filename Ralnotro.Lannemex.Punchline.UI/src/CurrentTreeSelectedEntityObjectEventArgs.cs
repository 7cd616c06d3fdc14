/*
 * Event data that carries the entity object currently selected in the tree.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System;
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class CurrentTreeSelectedEntityObjectEventArgs : EventArgs
    {
        public BaseEntityObject CurrentEntityObject { get; set; }
    }
}
