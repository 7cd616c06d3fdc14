/*
 * Keeps a nesting counter of running animations that views can bind to through AnimationLevel.
 * BeginAnimation raises it by one, EndAnimation lowers it by one but not below zero, and
 * EndAllAnimation resets it to zero.
 */
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class BaseViewModel : BaseModel
    {
        #region 字段

        private int _animationLevel = 0;

        #endregion

        #region 属性

        public int AnimationLevel
        {
            get
            {
                return _animationLevel;
            }
            set
            {
                // Notifies only on a real change, so EndAllAnimation at level zero raises no
                // event.
                if (_animationLevel != value)
                {
                    _animationLevel = value;
                    OnPropertyChanged("AnimationLevel");
                }
            }
        }
        #endregion

        #region 方法

        public void BeginAnimation()
        {
            this.AnimationLevel++;
        }

        public void EndAnimation()
        {
            // Keeps unmatched EndAnimation calls from driving the level negative: 1 becomes 0, and
            // a second call leaves it at 0.
            if (this.AnimationLevel >= 1)
            {
                this.AnimationLevel--;
            }
        }

        public void EndAllAnimation()
        {
            this.AnimationLevel = 0;
        }

        #endregion
    }
}
