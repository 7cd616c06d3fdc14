/*
 * Attached properties that run a command when the user clicks an already selected TreeViewItem.
 * Such a click changes no selection and so raises no selection event. Setting ReselectCommand
 * hooks the item's PreviewMouseLeftButtonDown, and the handler reads the command and parameter
 * from the item at click time. The parameter property has no change callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class TreeViewItemReselectHelper
    {
        #region 依赖属性注册
        public static readonly DependencyProperty ReselectCommandProperty =
            DependencyProperty.RegisterAttached("ReselectCommand"
                                                , typeof (ICommand)
                                                , typeof (TreeViewItemReselectHelper)
                                                , new PropertyMetadata(null,OnReselectCommandChanged));

        public static readonly DependencyProperty ReSelectCommandParameterProperty =
            DependencyProperty.RegisterAttached("ReSelectCommandParameter"
                                                , typeof(object)
                                                , typeof(TreeViewItemReselectHelper)
                                                , new PropertyMetadata(null));
        #endregion

        #region 依赖属性改变时，重新注册事件处理程序
        /// <summary>
        /// Removing before adding keeps one handler per item however often the command is set; a
        /// non-TreeViewItem target trips the debug assert and is otherwise ignored.
        /// </summary>
        private static void OnReselectCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewItem = d as TreeViewItem;
            System.Diagnostics.Debug.Assert(treeViewItem != null, "必须传入一个TreeViewItem类型的实例!");
            if (treeViewItem != null)
            {
                treeViewItem.PreviewMouseLeftButtonDown -= treeViewItem_PreviewMouseLeftButtonDown;
                treeViewItem.PreviewMouseLeftButtonDown += treeViewItem_PreviewMouseLeftButtonDown;
            }          
        }

        /// <summary>
        /// Preview events tunnel, so an ancestor item also sees clicks on its nested items.
        /// ContainerFromElement returns the child container holding the clicked element, or null
        /// when the click lands on this item's own parts. As a result, only a click on the selected
        /// item itself runs the command; a null original source also counts as such a click. The
        /// event is not marked handled, so normal processing continues.
        /// </summary>
        private static void treeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var tvi = sender as TreeViewItem;
            var source = e.OriginalSource as DependencyObject;
            if (tvi != null&&tvi.IsSelected&&(source == null || tvi.ContainerFromElement(source) == null))
            {
                ICommand command = GetReselectCommand(tvi);
                object parameter = GetReSelectCommandParameter(tvi);
                if (command != null)
                {
                    command.Execute(parameter);
                }
            }  
        }
        #endregion

        #region getter,setter
        public static ICommand GetReselectCommand(DependencyObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            return (ICommand)obj.GetValue(ReselectCommandProperty);
        }

        public static void SetReselectCommand(DependencyObject obj, ICommand command)
        {
            if (obj != null)
            {
                obj.SetValue(ReselectCommandProperty, command);
            }
        }

        public static object GetReSelectCommandParameter(DependencyObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            return (obj.GetValue(ReSelectCommandParameterProperty));
        }

        public static void SetReSelectCommandParameter(DependencyObject obj, object parameter)
        {
            if (obj != null)
            {
                obj.SetValue(ReSelectCommandParameterProperty, parameter);
            }
        }
        #endregion

    }
}
