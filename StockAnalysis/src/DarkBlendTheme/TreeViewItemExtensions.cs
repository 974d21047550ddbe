/*
 * Finds how deeply a TreeViewItem is nested by walking up the visual tree. GetParent climbs past
 * elements of other types until it reaches a TreeViewItem or the TreeView, and GetDepth adds one
 * for each TreeViewItem found, so a top-level item has depth 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DarkBlendTheme
{
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            while ((parent = GetParent(item)) != null)
            {
                return GetDepth(parent) + 1;
            }

            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);

            // Reaching the TreeView stops the climb and the cast gives null, which ends the depth
            // count; running out of parents also gives null.
            while (!(parent is TreeViewItem || parent is TreeView))
            {
                if (parent == null) return null;

                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }
}
