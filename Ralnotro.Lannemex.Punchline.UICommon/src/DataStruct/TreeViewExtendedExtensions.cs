/*
 * Finds the TreeViewItem that hosts a data item at any depth of a TreeView, whereas
 * ItemContainerGenerator.ContainerFromItem only sees one level. The public method first tries the
 * root level. A private depth-first search then checks each generated container's direct children
 * before descending into it.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UICommon.DataStruct
{

    public static class TreeViewExtendedExtensions
    {
        public static TreeViewItem ContainerFromItem(this TreeView treeView, object item)
        {
            TreeViewItem container = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);
            if (container != null)
                return container;

            return ContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
        }

        private static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator,
                                                      ItemCollection itemCollection, object item)
        {
            foreach (object curChildItem in itemCollection)
            {
                TreeViewItem parentContainer =
                        (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(curChildItem);
                // The search returns null at the first item whose container is not generated,
                // without trying later siblings, so items under unrealized branches are not found.
                if (parentContainer == null)
                    return null;


                TreeViewItem containerThatMightContainItem =
                        (TreeViewItem)parentContainer.ItemContainerGenerator.ContainerFromItem(item);

                if (containerThatMightContainItem != null)
                    return containerThatMightContainItem;


                TreeViewItem recursionResult = ContainerFromItem(parentContainer.ItemContainerGenerator,
                                                                 parentContainer.Items, item);

                if (recursionResult != null)
                    return recursionResult;
            }

            return null;
        }

        

    }

}
