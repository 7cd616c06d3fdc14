/*
 * Finds an element by name in a WPF tree. It first checks the element's own Name and namescope,
 * then descends into content, panel children, a border's child or items that are elements. The two
 * GetName overloads recurse into each other: the collection overload tries each child in order and
 * stops at the first hit. The result is a depth-first search that returns null when nothing
 * matches.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Provides the methods to find a named element
    /// </summary>
    public static class GetNameUtility
    {
        #region Methods

        /// <summary>
        /// Returns null for a null element. FindName only searches the namescope the element
        /// belongs to, so the manual descent below runs when it fails.
        /// </summary>
        public static object GetName(string name, FrameworkElement element)
        {
            object elementFinded = null;
            if (element != null)
            {
                if (element.Name == name)
                {
                    elementFinded = element;
                }
                else
                {
                    elementFinded = element.FindName(name);
                }

                if (elementFinded == null)
                {
                    // The type checks are exclusive and ordered: an element implementing
                    // INameGetable is searched only through its own GetName, even if it is also a
                    // panel or content control.
                    if (element is INameGetable)
                    {
                        INameGetable nameGetableElement = element as INameGetable;
                        elementFinded = nameGetableElement.GetName(name);
                    }
                    else if (element is ContentControl)
                    {
                        ContentControl elementContentControl = element as ContentControl;

                        // Content that is not a FrameworkElement, such as a data object, is not
                        // searched.
                        if (elementContentControl.Content is FrameworkElement)
                        {
                            elementFinded = GetName(name, elementContentControl.Content as FrameworkElement);
                        }
                    }
                    else if (element is Panel)
                    {
                        Panel panel = element as Panel;
                        elementFinded = GetName(name, panel.Children);
                    }
                    else if (element is Border)
                    {
                        Border elementBorder = element as Border;
                        if (elementBorder.Child is FrameworkElement)
                        {
                            elementFinded = GetName(name, elementBorder.Child as FrameworkElement);
                        }
                    }
                    else if (element is ItemsControl)
                    {
                        ItemsControl elementItemsControl = element as ItemsControl;

                        // Only items that are themselves FrameworkElements are searched; data
                        // items are skipped.
                        for (int i = 0; i < elementItemsControl.Items.Count; i++)
                        {
                            if (elementItemsControl.Items[i] is FrameworkElement)
                            {
                                elementFinded = GetName(name, elementItemsControl.Items[i] as FrameworkElement);

                                if (elementFinded != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return elementFinded;
        }

        /// <summary>
        /// Non-FrameworkElement children are skipped, and the first child subtree that yields a
        /// match wins.
        /// </summary>
        public static object GetName(string name, UIElementCollection list)
        {
            object elementFinded = null;

            foreach (var element in list)
            {
                FrameworkElement elementFramework = element as FrameworkElement;
                if (elementFramework != null)
                {
                    elementFinded = GetName(name, elementFramework);

                    if (elementFinded != null)
                    {
                        break;
                    }
                }
            }

            return elementFinded;
        }

        #endregion Methods
    }
}
