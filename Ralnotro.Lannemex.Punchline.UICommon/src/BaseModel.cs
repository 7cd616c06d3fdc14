/*
 * Gives model classes a Guid per instance and a PropertyChanged raiser, with optional lifetime
 * logging. A subclass that calls LogConstruct reports its creation to CustomLogManager with that
 * Guid, and the finalizer later reports finalization with the same Guid, so the two entries can be
 * matched.
 */
using System;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class BaseModel : INotifyPropertyChanged
    {
        #region 字段

        private readonly Guid _guid;
        #endregion

        #region 属性

        protected Guid Guid
        {
            get { return _guid; }
        }

        /// <summary>
        /// Stays false unless LogConstruct runs, so the finalizer logs only instances that also
        /// logged their construction.
        /// </summary>
        protected bool IsTrackFinalzation { get; set; }

        #endregion

        #region 构造函数

        public BaseModel()
        {
            _guid = Guid.NewGuid();
        }

        protected void LogConstruct()
        {
            this.IsTrackFinalzation = true;
            CustomLogManager.TrackConstruct(this, this._guid);
        }

        #endregion

        #region 实现INotifyPropertyChanged接口方法

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Invoke PropertyChanged委托
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        ~BaseModel()
        {
            if (IsTrackFinalzation)
            {
                CustomLogManager.TrackFinalize(this, this._guid);
            }
        }
    }
}
