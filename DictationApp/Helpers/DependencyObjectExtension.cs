using System.Windows;
using System.Windows.Media;

namespace DictationApp.Helpers
{
    /// <summary>
    /// Helper for WPF VisualTree.
    /// </summary>
    public static class DependencyObjectExtension
    {
        /// <summary>
        /// Finds the child, traversing down the Visual Tree.
        /// Uses a depth-first search algorithm.
        /// </summary>
        /// <typeparam name="T">Type of child/</typeparam>
        /// <param name="obj">Current item.</param>
        /// <returns>Child.</returns>
        public static T GetChildOfType<T>(this DependencyObject obj) where T: DependencyObject
        {
            // A null input returns null instead of throwing, so calls can be chained on an element
            // that may be missing.
            if (obj == null)
                return null;

            // The start object itself is never tested. The first match in depth-first order wins,
            // so a match deep inside an early child beats a direct later child.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // A child that is already T is returned without searching below it.
                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) 
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Finds the elements, traversing down the Visual Tree.
        /// Uses a depth-first search algorithm.
        /// </summary>
        /// <typeparam name="T">Type of children.</typeparam>
        /// <param name="obj">Current item.</param>
        /// <returns>Children.</returns>
        public static System.Collections.Generic.List<T> GetChildrenOfType<T>(this DependencyObject obj, bool isIncludeHimself = false) where T : DependencyObject
        {
            var result = new System.Collections.Generic.List<T>();

            if (obj == null)
                return result;

            // The start object is added only on request. Recursive calls always pass false, so no
            // level adds itself twice.
            if (isIncludeHimself && obj is T)
            {
                result.Add(obj as T);
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);

                // A matching child is added but not searched further, so T elements nested inside
                // another T are not collected.
                if (child is T)
                {
                    result.Add((T)child);
                }
                else
                {
                    var subResult = GetChildrenOfType<T>(child, false);
                    if (subResult.Count > 0) 
                        result.AddRange(subResult);
                }
            }

            return result;
        }


        /// <summary>
        /// Gets the parent, using the Visual Tree.
        /// </summary>
        /// <typeparam name="T">Type of the parent.</typeparam>
        /// <param name="obj">Current item.</param>
        /// <returns>Parent.</returns>
        public static T GetParentOfType<T>(this DependencyObject obj) where T: DependencyObject
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;

            // The start object is tested first, so it is returned when it is already T. The walk
            // ends at the root, where GetParent returns null.
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }


        /// <summary>
        /// Gets the parent, using the Visual Tree.
        /// </summary>
        /// <typeparam name="T">Type of the parent.</typeparam>
        /// <param name="obj">Current item.</param>
        /// <returns>Parent.</returns>
        public static T GetParentByName<T>(this DependencyObject obj, string name) where T : DependencyObject
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;

            // The start object is skipped because the first step moves to its parent. Parents that
            // are not FrameworkElements have no Name and are passed over. The name match is exact
            // and case-sensitive.
            while (parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
                var item = parent as FrameworkElement;
                if (item is T && item.Name == name)
                    return parent as T;
            }

            return null;
        }
    
        /// <summary>
        /// Gets the parent, using the Logical Tree.
        /// </summary>
        /// <typeparam name="T">Type of the parent.</typeparam>
        /// <param name="obj">Current item.</param>
        /// <returns>Parent.</returns>
        public static T GetLogicalParentOfType<T>(this DependencyObject obj) where T : DependencyObject
        {
            if (obj == null)
                return null;

            DependencyObject parent = obj;

            // Same rule as GetParentOfType, including the start object, but it follows logical
            // parents.
            while (parent != null && !(parent is T))
            {
                parent = LogicalTreeHelper.GetParent(parent);
            }

            return parent as T;
        }
    
        /// <summary>
        /// Traverses the tree by class, not logically.
        /// </summary>
        public static bool ContainsChild(this DependencyObject obj, DependencyObject child)
        {
            if (obj == null || child == null)
                return false;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var item = VisualTreeHelper.GetChild(obj, i);
                // The start object does not count as its own child. Only descendants match.
                if (object.Equals(child, item))
                    return true;
                if (item.ContainsChild(child))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Each child is checked before its subtree, and the name match is case-sensitive. A T that
        /// is not a FrameworkElement never matches but is still searched below.
        /// </summary>
        public static T GetChildByName<T>(this DependencyObject obj, string childName) where T : DependencyObject
        {
            if (obj == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var item = VisualTreeHelper.GetChild(obj, i);
                var child = item as T;
                if (child != null)
                {
                    FrameworkElement frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name.Equals(childName))
                    {
                        return child;
                    }
                }

                child = item.GetChildByName<T>(childName);
                if (child != null)
                    return child;
            }
            return null;
        }

        
    }
}
