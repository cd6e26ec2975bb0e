/*
 * Walks and inspects the Silverlight visual tree, including content shown in popups, for the
 * agent's UI lookups. VisitVisualTreeOf drives a caller-supplied visitor depth-first, and when a
 * popup has no visual children it descends into the popup's content instead.
 * FindTopRenderingComponent climbs from an element to either the application's root visual or a
 * top-level open popup. Open popups come from VisualTreeHelper.GetOpenPopups, which is looked up
 * by reflection once and cached in static fields guarded by a lock; on runtimes without that
 * method every popup query returns an empty list. The print methods write a tree to the debug
 * output as indented type names.
 */
using System;
using System.Collections.Generic;
using FensaRex.TestComplete.AgAgent.Core;
using System.Windows;
using System.Windows.Media;
using System.Windows.Browser;
using System.Text;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Reflection;

namespace FensaRex.TestComplete.AgAgent.UI
{
    #region NativeUIAgent
    class NativeUIAgent
    {
        /// <summary>
        /// Lock shared by every thread that checks or fills the cached GetOpenPopups lookup below.
        /// </summary>
        static object sync = new object();
        /// <summary>
        /// True until the first lookup runs; after that the result is reused, even when the method
        /// was not found, so reflection is never repeated.
        /// </summary>
        static bool needFindGetOpenPopupsMethod = true;
        /// <summary>
        /// Stays null when the runtime has no parameterless GetOpenPopups, and then every popup
        /// query in this class returns nothing.
        /// </summary>
        static MethodInfo getOpenPopupsMethod = null;

        /// <summary>
        /// Called once per visited element with the caller's data; its result decides whether the
        /// walk enters that element's children, skips them, or ends altogether.
        /// </summary>
        internal delegate VisualTreeVisitResult DelegateVisualTreeVisitor(object data, DependencyObject current, AgOptions options);

        internal enum VisualTreeVisitResult
        {
            VisitChildren,
            /// <summary>
            /// Skips only this element's subtree; its siblings and the rest of the tree are still
            /// visited.
            /// </summary>
            NoVisitChildren,
            /// <summary>
            /// Ends the whole walk; VisitVisualTreeOf returns false up through every recursive
            /// level.
            /// </summary>
            Stop
        }

        #region Visual Tree Utils
        /// <summary>
        /// Depth-first, pre-order walk that returns false only when the visitor asked to stop, so
        /// callers can tell a full walk from an aborted one. Example: for a root with children A
        /// and B, if the visitor returns Stop on A, the call for A returns false, the root's loop
        /// returns false at once, and B is never visited.
        /// </summary>
        internal static bool VisitVisualTreeOf(DelegateVisualTreeVisitor visitor, object visitorData, DependencyObject parent, bool visitParent, bool visitNotOpenPopups, AgOptions options)
        {
            // With visitParent false the starting element is not passed to the visitor; only its
            // descendants are.
            if (visitParent)
            {
                VisualTreeVisitResult result = visitor(visitorData, parent, options);
                if (VisualTreeVisitResult.NoVisitChildren == result) return true;
                if (VisualTreeVisitResult.Stop == result) return false;
            }

            // Counts non-null children so that the popup fallback below runs only for an element
            // with no visual children.
            int nChildren = 0;

            DependencyObject child;
            int cAll = VisualTreeHelper.GetChildrenCount(parent);
            for (int c = 0; c < cAll; ++c)
            {
                // An exception from fetching a child, or from anywhere in that child's own walk,
                // is swallowed here, and the loop moves on to the next child.
                try
                {
                    child = VisualTreeHelper.GetChild(parent, c);

                    if (null == child) continue;

                    ++nChildren;

                    if (false == VisitVisualTreeOf(visitor, visitorData, child, true, visitNotOpenPopups, options))
                        return false;
                }
                catch 
                { }
            }

            // For a popup with no visual children, its content comes from
            // UIElementAgent.Popup_Child and is walked instead. This happens when the popup is
            // open, or for a closed popup only when visitNotOpenPopups is set.
            if (0 == nChildren && parent is Popup && ((parent as Popup).IsOpen || visitNotOpenPopups))
            {
                DependencyObject popupChild = UIElementAgent.Popup_Child(parent as Popup);
                if (null != popupChild)
                {
                    if (false == VisitVisualTreeOf(visitor, visitorData, popupChild, true, visitNotOpenPopups, options))
                        return false;
                }
            }

            return true;
        }

        internal static DependencyObject GetParent(DependencyObject child)
        {
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Follows VisualTreeHelper parents until one is null and returns the last element reached;
        /// an element with no parent is returned as is.
        /// </summary>
        internal static DependencyObject FindTopParent(DependencyObject child)
        {
            DependencyObject parent = child;

            while (true)
            {
                DependencyObject currentParent = GetParent(parent);
                
                if (null == currentParent)
                    return parent;

                parent = currentParent;
            }
        }

        internal enum FindTopRenderingComponentResult
        {
            NotFound,
            RootVisual,
            TopLevelPopup
        }

        /// <summary>
        /// Looks for a public parameterless GetOpenPopups on VisualTreeHelper, doing the reflection
        /// only on the first call.
        /// </summary>
        internal static bool DoesRuntimeSupportsGetOpenPopups()
        {
            bool result = false;
            lock (sync)
            {
                if(needFindGetOpenPopupsMethod)
                {
                    getOpenPopupsMethod = typeof(VisualTreeHelper).GetMethod("GetOpenPopups", new Type[] { });
                    needFindGetOpenPopupsMethod = false;
                }

                result = (null != getOpenPopupsMethod);
            }
            return result;
        }

       /// <summary>
       /// Invokes the cached static method with no arguments; when the runtime lacks it, an empty
       /// list is returned instead.
       /// </summary>
       internal static IEnumerable<Popup> GetOpenPopups()
       {
            if (false == DoesRuntimeSupportsGetOpenPopups())
                return new List<Popup>();
    
            return (IEnumerable<Popup>)getOpenPopupsMethod.Invoke(null, new object[] {});
        }

        /// <summary>
        /// Copies the open popups into a new list and reverses it, so the last popup from
        /// GetOpenPopups comes first.
        /// </summary>
        internal static IEnumerable<Popup> GetOpenPopupsReversed()
        {
            if (false == DoesRuntimeSupportsGetOpenPopups())
                return new List<Popup>();

            List<Popup> result = new List<Popup>(GetOpenPopups());
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Returns the open popup whose content, as given by UIElementAgent.Popup_Child, is exactly
        /// this element. Returns null when none matches, which includes the case where popups
        /// cannot be listed.
        /// </summary>
        internal static Popup FindDirectPopupParent(DependencyObject child)
        {
            IEnumerable<Popup> openPopups = GetOpenPopups();
            Popup result = null;
            foreach (Popup p in openPopups)
            {
                DependencyObject pc = UIElementAgent.Popup_Child(p);
                if (null != pc && pc == child)
                {
                    result = p;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Compares by reference against the current open popups, so a closed popup or a non-popup
        /// gives false.
        /// </summary>
        internal static bool IsOpenPopup(DependencyObject p)
        {
            foreach (Popup popup in GetOpenPopups())
                if (p == popup)
                    return true;

            return false;
        }

        /// <summary>
        /// A popup counts as top-level when UIElementAgent.FrameworkElement_Parent yields no parent
        /// for it.
        /// </summary>
        internal static bool IsTopLevelPopup(Popup p)
        {
            return null == UIElementAgent.FrameworkElement_Parent(p);
        }

        /// <summary>
        /// Each round climbs to the top of the current visual tree, and reaching the root visual
        /// ends the search with RootVisual. Otherwise the top element is matched to the open popup
        /// hosting it. If that popup has no parent it is returned as TopLevelPopup; if it has one,
        /// the climb continues from that parent, so nested popups are passed through. A top element
        /// that is neither gives NotFound with component set to null.
        /// </summary>
        internal static FindTopRenderingComponentResult FindTopRenderingComponent(DependencyObject child, out UIElement component)
        {
            UIElement rootVisual = ApplicationAgent.Application_RootVisual(Application.Current);

            DependencyObject topParent = child;
            while (true)
            {
                topParent = FindTopParent(topParent);
                if (rootVisual == topParent)
                {
                    component = rootVisual;
                    return FindTopRenderingComponentResult.RootVisual;
                }

                Popup popupParent = FindDirectPopupParent(topParent);
                if (null != popupParent)
                {
                    DependencyObject nextParent = UIElementAgent.FrameworkElement_Parent(popupParent);
                    if (null == nextParent)
                    {
                        component = popupParent;
                        return FindTopRenderingComponentResult.TopLevelPopup;
                    }
                    else
                    {
                        topParent = nextParent; continue;
                    }
                }

                component = null;
                return FindTopRenderingComponentResult.NotFound;
            }
        }
        #endregion

        #region Print Visual Tree
        internal static void PrintVisualTree()
        {
            // Open popups are printed first, then the root visual if the application has one.
            foreach (Popup p in GetOpenPopups())
                PrintVisualTreeFor(p);

            UIElement rootVisual = ApplicationAgent.Application_RootVisual(Application.Current);
            if (null != rootVisual)
                PrintVisualTreeFor(rootVisual);
        }

        /// <summary>
        /// The text that is built is written to the debug output.
        /// </summary>
        internal static void PrintVisualTreeFor(DependencyObject root)
        {
            StringBuilder builder = new StringBuilder();
            CollectVisualTreeFor(root, builder, 0);
            System.Diagnostics.Debug.WriteLine(builder.ToString());
        }

        /// <summary>
        /// Writes one line: three dashes per depth level, then the full type name, then the extra
        /// text from NativeUITreeAgent. Example: at level 2 the line starts with six dashes.
        /// </summary>
        static void NUIObject_GetInformationBlock(DependencyObject self, StringBuilder builder, int level)
        {
            for (int i = 0; i < level; ++i)
            {
                builder.Append("---");
            }
            builder.Append(self.GetType().FullName);
            builder.AppendLine(NativeUITreeAgent.NUIObject_GetAdditionalInformation(self));
        }

        /// <summary>
        /// Follows the same child order as VisitVisualTreeOf, with each child one level deeper.
        /// Unlike that walk, a popup with no visual children has its content printed whether or not
        /// the popup is open.
        /// </summary>
        static void CollectVisualTreeFor(DependencyObject parent, StringBuilder builder, int level)
        {
            NUIObject_GetInformationBlock(parent, builder, level);

            int nChildren = 0;

            DependencyObject child;
            int cAll = VisualTreeHelper.GetChildrenCount(parent);
            for (int c = 0; c < cAll; ++c)
            {
                try
                {
                    child = VisualTreeHelper.GetChild(parent, c);

                    if (null == child) continue;

                    ++nChildren;

                    CollectVisualTreeFor(child, builder, level + 1);
                }
                catch { }
            }


            if ( 0 == nChildren &&  parent is Popup )
            {
                UIElement popupChild = UIElementAgent.Popup_Child(parent as Popup);
                if (null != popupChild)
                {
                        CollectVisualTreeFor(popupChild, builder, level + 1);
                }
            }
        }
        #endregion
    }
    #endregion
}
