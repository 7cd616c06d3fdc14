/*
 * An editor reports each finished edit through EditCompleted, with the values before and after in
 * CustomEditCompletedEventArgs, and has a settable IsReadonly flag.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 自定义编辑器：编辑完成时发出 EditCompleted；只读时只展示不提交。
    /// </summary>
    public interface ICustomEditor
    {
        event EventHandler<CustomEditCompletedEventArgs> EditCompleted;

        bool IsReadonly { get; set; }
    }

    /// <summary>
    /// 编辑完成的参数：编辑前后的值。
    /// </summary>
    public class CustomEditCompletedEventArgs : EventArgs
    {
        public object OldValue { get; set; }

        public object NewValue { get; set; }
    }
}
