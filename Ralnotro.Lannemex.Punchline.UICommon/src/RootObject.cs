/*
 * Serves as the nameless top node holding the account collection, with fixed identity values: an
 * empty Name, Key 0 and EntityType Root, none of which depend on any wrapped entity.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    //根节点对象模型
    public class RootObject : BaseEntityObject
    {
        #region property
        private readonly AccountObjectMuster _accounts = new AccountObjectMuster();
        public AccountObjectMuster Accounts
        {
            get { return _accounts; }
        }

        public override string Name
        {
            get { return string.Empty; }
        }

        public override int Key
        {
            get { return 0; }
        }

        public override EntityType EntityType
        {
            get { return EntityType.Root; }
        }
        #endregion
    }
}
