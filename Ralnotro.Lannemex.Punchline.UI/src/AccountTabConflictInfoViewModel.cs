/*
 * Replaces the inline compare toggle for accounts with a modal window. The base compare runs
 * first, which expands the details and starts loading the server and backup versions. The window
 * then shows a ConflictResolveView bound to this view model, with an AccountCompareItem as its
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.UICommon;
namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountTabConflictInfoViewModel : AccountConflictInfoViewModel
    {
        public AccountTabConflictInfoViewModel(BaseEntityObject baseEntityObject)
            : base(baseEntityObject)
        {
        }

        protected override void OnCompare()
        {
            base.OnCompare();

            //新窗口
            var _newWindow = new CommonChildWindow("对比");

            ConflictResolveView conflictView = new ConflictResolveView();
            conflictView.MinWidth = 450;
            conflictView.Background = new SolidColorBrush(Color.FromArgb(255, 238, 238, 238));
            conflictView.DataContext = this;
            // The message follows the entity's conflict status and is turned into text by the
            // converter, so it updates if the status changes while the window is open.
            conflictView.SetBinding(ConflictResolveView.ConflictMessageProperty, new Binding("EntityObject.Entity.ConflictStatus")
            {
                Converter = new ConflictStatusTypeDescriptionConverter()
            });
            conflictView.SetBinding(ConflictResolveView.TakeServerCommmandProperty, new Binding("TakeServerCommmand"));
            conflictView.SetBinding(ConflictResolveView.KeepLocalCommmandProperty, new Binding("KeepLocalCommmand"));
            // Closing affects only the window, while the keep and take commands are bound from the
            // view model.
            conflictView.CloseCommmand = new VisualCommand<object>((obj) => _newWindow.Close());
            conflictView.Content = new AccountCompareItem();
            _newWindow.Content = conflictView;
            // ShowDialog blocks until the window is closed, so the code after it runs only then.
            _newWindow.ShowDialog();
            // However the window closed, the details close with it, so the next compare opens
            // them again and loads its own data.
            OnClose();
        }
    }
}
