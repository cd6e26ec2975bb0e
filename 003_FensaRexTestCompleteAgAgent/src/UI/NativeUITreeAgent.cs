/*
 * Builds a tree of "suitable" UI objects over the Silverlight visual tree and its open popups.
 * Suitable objects are Controls when includeAllControls is set, Popups, and elements whose
 * automation peer reports a control element. Children, index and naming pattern all walk a
 * parent's descendants with a visitor delegate through NUIObject_EnumerateChildren. A suitable
 * node is recorded and its subtree skipped, while other nodes are passed through so their
 * descendants surface one level up. Parents are found by climbing to the nearest suitable
 * ancestor, falling back to a popup, null for the top level, or a static parking Popup. Point
 * lookups search open popups before the root visual, using fake Grid sentinels to report that a
 * popup covers the point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using FensaRex.TestComplete.AgAgent.Core;
using System.Windows.Media;
using System.Windows.Input;

namespace FensaRex.TestComplete.AgAgent.UI
{
    /// <summary>
    /// Silverlight implementation of agent for working with object model based on visual tree
    /// </summary>
    internal class NativeUITreeAgent
    {
        #region Enums
       
        /// <summary>
        /// Suitable nodes are tree members and NonSuitableButCheckChildren nodes are transparent.
        /// The visitors also handle NonSuitable (skip node and subtree), though
        /// NUIObject_GetSuitability never returns it.
        /// </summary>
        internal enum Suitability
        {
            Suitable,
            NonSuitable,
            NonSuitableButCheckChildren
        }

        #endregion

        #region Fields

        /// <summary>
        /// Visitor delegates are created once and reused for every enumeration.
        /// </summary>
        static NativeUIAgent.DelegateVisualTreeVisitor nuiObject_GetChildrenVisitor = new NativeUIAgent.DelegateVisualTreeVisitor(NUIObject_GetChildrenVisitor);
        static NativeUIAgent.DelegateVisualTreeVisitor nuiObject_GetIndexVisitor = new NativeUIAgent.DelegateVisualTreeVisitor(NUIObject_GetIndexVisitor);

        /// <summary>
        /// Result codes returned by NUIObject_GetNamingPattern.
        /// </summary>
        const int cAgNUIObject_NamingPatternNone = 0;
        const int cAgNUIObject_NamingPatternByName = 1;
        const int cAgNUIObject_NamingPatternByClassAndText = 2;
        const int cAgNUIObject_NamingPatternByClassAndTextAndIndex = 3;
        /// <summary>
        /// Slot indexes into the object[] that NUIObject_GetNamingPattern shares with its visitor;
        /// cgnpSize is the array length.
        /// </summary>
        const int cgnpCanUseName = 0;
        const int cgnpAllowSiblingsWithSameName = 1;
        const int cgnpName = 2;
        const int cgnpType = 3;
        const int cgnpText = 4;
        const int cgnpSameName = 5;
        const int cgnpSameClassAndText = 6;
        const int cgnpSize = 7;
        static NativeUIAgent.DelegateVisualTreeVisitor nuiObject_GetNamingPatternVisitor = new NativeUIAgent.DelegateVisualTreeVisitor(NUIObject_GetNamingPatternVisitor);

        /// <summary>
        /// Parent reported for a detached object, one with no visual parent that is not the root,
        /// not hosted by a popup and not itself an open popup.
        /// </summary>
        static Popup parking = new Popup();
        /// <summary>
        /// Sentinel meaning a popup covers the point but holds no suitable object there.
        /// GetNUIObjectFromPoint turns it into null instead of searching the root visual beneath.
        /// </summary>
        static readonly DependencyObject sWholeHostFake = new Grid();

        #endregion

        #region Constructor

        /// <summary>
        /// Static field initializers, including the HashSet declared further down, run before this
        /// body, so the set exists when it is filled.
        /// </summary>
        static NativeUITreeAgent()
        {
            FillHardContainerOnPopupFixedClassNames();
        }

        #endregion

        #region Private methods

        #region NUIObject_EnumerateChildren

        /// <summary>
        /// Visits all NUI descendants (to get children/index/naming pattern)
        /// </summary>
        /// <param name="visitor">Delegates calls of visitor.</param>
        /// <param name="visitorData">This object is passed as a first parameter to visitor method.</param>
        /// <param name="self">Starting object of the visiting.</param>
        /// <param name="fromRootToTopPopup">If true, method will enumerates all NOI in order from host/root to the top popup (by z-order); false - from the top popup (by z-order) to the host/root.</param>
        /// <param name="options">Options to calculate NUI tree.</param>
        /// <returns>True, if visiting is ended without stopping. False, if visiting is stopped.</returns>
        static bool NUIObject_EnumerateChildren(NativeUIAgent.DelegateVisualTreeVisitor visitor, object visitorData, DependencyObject self, bool fromRootToTopPopup, AgOptions options)
        {
            // A null self stands for the top level, whose children come from the root visual and
            // every open top-level popup.
            if (self == null)
            {
            	if(fromRootToTopPopup)
                {
		            // Root first, then popups from GetOpenPopupsReversed, matching the root-to-top
		            // order promised for fromRootToTopPopup.
		            UIElement root = ApplicationAgent.Application_RootVisual(Application.Current);
	            	if(root != null)
	                    if(!NativeUIAgent.VisitVisualTreeOf(visitor, visitorData, root, true, false, options))
	                        return false;
	                    
	            	foreach(Popup popup in NativeUIAgent.GetOpenPopupsReversed())
			            if(NativeUIAgent.IsTopLevelPopup(popup))
		                    if(!NativeUIAgent.VisitVisualTreeOf(visitor, visitorData, popup, true, false, options))
		                        return false;
                }
                else
                {
                    // Opposite order: popups from GetOpenPopups first, then the root visual.
                    foreach(Popup popup in NativeUIAgent.GetOpenPopups())
                    	if(NativeUIAgent.IsTopLevelPopup(popup))
		                    if(!NativeUIAgent.VisitVisualTreeOf(visitor, visitorData, popup, true, false, options))
		                        return false;

		            UIElement root = ApplicationAgent.Application_RootVisual(Application.Current);
	            	if(root != null)
	                    if(!NativeUIAgent.VisitVisualTreeOf(visitor, visitorData, root, true, false, options))
	                        return false;
                }
            }
            else
                if(!NativeUIAgent.VisitVisualTreeOf(visitor, visitorData, self, false, false, options))
                    return false;
            // Reached only when no visitor returned Stop; a false result tells callers such as
            // NUIObject_GetIndex that the walk was stopped.
            return true;
        }

        #endregion
        #region NUIObject_GetChildren

        /// <summary>
        /// Walks root to top popup so the list follows z-order from the bottom. This is the same
        /// order NUIObject_GetIndex counts in, so index and child position agree.
        /// </summary>
        internal static List<DependencyObject> NUIObject_GetChildren(DependencyObject self, AgOptions options)
        {
            List<DependencyObject> children = new List<DependencyObject>();
            NUIObject_EnumerateChildren(nuiObject_GetChildrenVisitor, children, self, true/*order is important*/, options);
            return children;
        }

        /// <summary>
        /// Recording a suitable node without descending keeps nested suitable objects as that
        /// node's children rather than this level's.
        /// </summary>
        static NativeUIAgent.VisualTreeVisitResult NUIObject_GetChildrenVisitor(object data, DependencyObject current, AgOptions options)
        {
            switch (NUIObject_GetSuitability(current, options))
            {
                case Suitability.Suitable:
                    (data as List<DependencyObject>).Add(current);
                    return NativeUIAgent.VisualTreeVisitResult.NoVisitChildren;
                case Suitability.NonSuitableButCheckChildren:
                    return NativeUIAgent.VisualTreeVisitResult.VisitChildren;
                case Suitability.NonSuitable:
                default:
                    return NativeUIAgent.VisualTreeVisitResult.NoVisitChildren;
            }
        }

        #endregion
        #region NUIObject_GetIndex

        /// <summary>
        /// Zero-based position of self among suitable siblings of its exact runtime type, counted
        /// in the same order as NUIObject_GetChildren. The counter starts at -1 and rises on each
        /// same-type sibling, and the visitor stops on self. For siblings Button, TextBox,
        /// Button(self), the counter goes -1, 0, 1 and the result is 1. If self is never reached,
        /// the walk completes and -1 is returned.
        /// </summary>
        internal static int NUIObject_GetIndex(DependencyObject self, AgOptions options)
        {
            DependencyObject parent = NUIObject_GetParent(self, options);
            object[] data = new object[] { self, -1 };
            bool res = NUIObject_EnumerateChildren(nuiObject_GetIndexVisitor, data, parent, true/*order is important*/, options);
            if (!res)
                return (int)data[1];
            return -1;
        }

        static NativeUIAgent.VisualTreeVisitResult NUIObject_GetIndexVisitor(object data, DependencyObject current, AgOptions options)
        {
            switch (NUIObject_GetSuitability(current, options))
            {
                case Suitability.NonSuitableButCheckChildren:
                    return NativeUIAgent.VisualTreeVisitResult.VisitChildren;
                case Suitability.NonSuitable:
                    return NativeUIAgent.VisualTreeVisitResult.NoVisitChildren;
                default:
                case Suitability.Suitable:
                    object[] dt = (object[])data;
                        DependencyObject self = (DependencyObject)dt[0];
                        Type selfType = self.GetType();
                    // Type.Equals requires the exact type, so a subclass of self's type is not
                    // counted.
                    if (current.GetType().Equals(selfType))
                    {
                        dt[1] = (int)dt[1] + 1;
                        if (current == self)
                            return NativeUIAgent.VisualTreeVisitResult.Stop;
                    }
                    return NativeUIAgent.VisualTreeVisitResult.NoVisitChildren;
            }
        }

        #endregion

        #region NUIObject_GetNamingPattern

        /// <summary>
        /// Picks the narrowest identification that distinguishes self among its suitable siblings;
        /// the counts include self, so a count above 1 means another sibling matches. A unique
        /// non-empty name gives ByName. A shared name with unique class and text gives
        /// ByClassAndText, and both shared give ByClassAndTextAndIndex. An empty name disables name
        /// matching.
        /// </summary>
        internal static int NUIObject_GetNamingPattern(DependencyObject self, bool canUseName, bool allowSiblingsWithSameName, AgOptions options)
        {
            string name = string.Empty;
            if (canUseName)
            {
                name = NUIObject_GetName(self);
                if (name == null)
                    name = string.Empty;
                // With duplicates allowed, a non-empty name is enough, so siblings are not walked
                // at all.
                if (!string.IsNullOrEmpty(name))
                {
                    if (allowSiblingsWithSameName)
                        return cAgNUIObject_NamingPatternByName;
                }
                else
                    canUseName = false;
            }

            // Type.Name is the short type name without namespace.
            string type = self.GetType().Name;
            if (type == null)
                type = string.Empty;
            string text = NUIObject_GetText(self);
            if (text == null)
                text = string.Empty;
            object[] data = new object[cgnpSize];
            data[cgnpCanUseName] = canUseName;
            data[cgnpAllowSiblingsWithSameName] = allowSiblingsWithSameName;
            data[cgnpName] = name;
            data[cgnpType] = type;
            data[cgnpText] = text;
            data[cgnpSameName] = 0;
            data[cgnpSameClassAndText] = 0;
            DependencyObject parent = NUIObject_GetParent(self, options);
            // Only counts matter here, so enumeration order is irrelevant. The visitor may stop
            // early once the answer can no longer change.
            NUIObject_EnumerateChildren(nuiObject_GetNamingPatternVisitor, data, parent, false, options);
            int sameName = (int)data[cgnpSameName];
            int sameClassAndText = (int)data[cgnpSameClassAndText];
            if (canUseName)
            {
                if (sameName > 1)
                {
                    if (sameClassAndText > 1)
                        return cAgNUIObject_NamingPatternByClassAndTextAndIndex;
                    return cAgNUIObject_NamingPatternByClassAndText;
                }
                else
                    return cAgNUIObject_NamingPatternByName;
            }
            else
            {
                if (sameClassAndText > 1)
                    return cAgNUIObject_NamingPatternByClassAndTextAndIndex;
                return cAgNUIObject_NamingPatternByClassAndText;
            }
        }

        /// <summary>
        /// Compares every suitable sibling, self included, with self's name, short type name and
        /// text, and writes the counts back into the shared array. The walk stops once the final
        /// pattern is decided. That happens when both counts exceed 1 with names in use and
        /// duplicates disallowed, or when the class-and-text count exceeds 1 without names.
        /// </summary>
        static NativeUIAgent.VisualTreeVisitResult NUIObject_GetNamingPatternVisitor(object data, DependencyObject current, AgOptions options)
        {
            switch (NUIObject_GetSuitability(current, options))
            {
                case Suitability.NonSuitableButCheckChildren:
                    return NativeUIAgent.VisualTreeVisitResult.VisitChildren;
                case Suitability.NonSuitable:
                    return NativeUIAgent.VisualTreeVisitResult.NoVisitChildren;
                default:
                case Suitability.Suitable:
                    object[] dt = (object[])data;
                        bool canUseName = (bool)dt[cgnpCanUseName];
                        bool allowSiblingsWithSameName = (bool)dt[cgnpAllowSiblingsWithSameName];
                        string self_name = (string)dt[cgnpName];
                        string self_type = (string)dt[cgnpType];
                        string self_text = (string)dt[cgnpText];
                        // The array holds boxed ints, so counters are unboxed, updated and stored
                        // back below.
                        int sameName = (int)dt[cgnpSameName];
                        int sameClassAndText = (int)dt[cgnpSameClassAndText];
                    if (canUseName)
                    {
                        string name = NUIObject_GetName(current);
                        if (name == null)
                            name = string.Empty;
                        if (name == self_name)
                            sameName++;
                    }
                    string type = current.GetType().Name;
                    if (type == null)
                        type = string.Empty;
                    string text = NUIObject_GetText(current);
                    if (text == null)
                        text = string.Empty;
                    if (type == self_type && text == self_text)
                        sameClassAndText++;
                    dt[cgnpSameName] = sameName;
                    dt[cgnpSameClassAndText] = sameClassAndText;
                    if (canUseName)
                    {
                        if (!allowSiblingsWithSameName && sameName > 1 && sameClassAndText > 1)
                            return NativeUIAgent.VisualTreeVisitResult.Stop;
                    }
                    else
                        if (sameClassAndText > 1)
                            return NativeUIAgent.VisualTreeVisitResult.Stop;
                    return NativeUIAgent.VisualTreeVisitResult.NoVisitChildren;
            }
        }
        
        #endregion

        #region NUIObject_GetName

        /// <summary>
        /// Objects that are not UIElements have an empty name.
        /// </summary>
        static string NUIObject_GetName(DependencyObject self)
        {
            if (self is UIElement)
                return UIElementAgent.UIElement_GetName(self as UIElement);
            return string.Empty;
        }

        #endregion
        #region NUIObject_GetText

        /// <summary>
        /// Objects that are not UIElements have empty text.
        /// </summary>
        static string NUIObject_GetText(DependencyObject self)
        {
            if (self is UIElement)
                return UIElementAgent.UIElement_GetText(self as UIElement);
            return string.Empty;
        }

        #endregion

        #region NUIObject_GetParent

        /// <summary>
        /// Climbs from the immediate visual parent, not from self, until a suitable ancestor is
        /// found. With no visual parent, it returns null for the root, the hosting popup if any,
        /// null for an open popup (top level), otherwise the parking popup. If the climb runs out,
        /// it returns null for the root, else the popup hosting the topmost ancestor, else parking.
        /// </summary>
        internal static DependencyObject NUIObject_GetParent(DependencyObject self, AgOptions options)
        {
            UIElement root = ApplicationAgent.Application_RootVisual(Application.Current);
            DependencyObject obj = NativeUIAgent.GetParent(self);
            if (obj == null)
            {
                if (root == self)
                    return null;
                Popup popupParent = NativeUIAgent.FindDirectPopupParent(self);
                if (popupParent != null)
                    return popupParent;
                if(NativeUIAgent.IsOpenPopup(self))
                    return null;
                return parking;
            }
            DependencyObject res = obj;
            while (true)
            {
                if (NUIObject_IsSuitable(res, options))
                    return res;
                obj = NativeUIAgent.GetParent(res);
                if (obj == null)
                    break;
                res = obj;
            }
            if (root == res)
                return null;
            Popup directParent = NativeUIAgent.FindDirectPopupParent(res);
            if (directParent != null)
                return directParent;
            return parking;
        }
        /// <summary>
        /// Raw parent with no suitability filtering, falling back to the popup that hosts self;
        /// used by the existence check.
        /// </summary>
        static DependencyObject NUIObject_GetDirectParent(DependencyObject self)
        {
            DependencyObject obj = NativeUIAgent.GetParent(self);
            if (obj != null)
                return obj;
            Popup popupParent = NativeUIAgent.FindDirectPopupParent(self);
            if (popupParent != null)
                return popupParent;
            return null;
        }

        #endregion

        #region NUIObject_GetExistsByRoot

        /// <summary>
        /// Climbs raw parents. Reaching a top-level popup returns whether it is open, and a closed
        /// nested popup other than self means the object is hidden. A chain ending without a popup
        /// exists only if it ends at the root visual. A closed popup that is self itself does not
        /// stop the climb.
        /// </summary>
        internal static bool NUIObject_GetExistsByRoot(DependencyObject self)
        {
            UIElement root = ApplicationAgent.Application_RootVisual(Application.Current);
            DependencyObject obj = self;
            while(true)
            {
                if(obj is Popup)
                {
                    Popup popup = obj as Popup;
                    if(NativeUIAgent.IsTopLevelPopup(popup))
                    {
                        if(popup.IsOpen)
                            return true;
                        return false;
                    }
                    else
                        if(popup != self && !popup.IsOpen)
                            return false;
                }
                    
                DependencyObject par = NUIObject_GetDirectParent(obj);
                if (par == null)
                {
                    if (root == obj)
                        return true;
                    return false;
                }
                obj = par;
            }
        }

        #endregion
                
        #region NUIObject_GetSuitability
        
        /// <summary>
        /// Checks run in order: Control under includeAllControls, then any Popup, then the
        /// automation peer's IsControlElement. Everything else, including objects that are not
        /// UIElements, is transparent.
        /// </summary>
        static Suitability NUIObject_GetSuitability(DependencyObject self, AgOptions options)
        {
            if (self is UIElement)
            {
                if (options.includeAllControls && (self is Control))
                    return Suitability.Suitable;
                if (self is Popup)
                    return Suitability.Suitable;
                AutomationPeer peer = FrameworkElementAutomationPeer.CreatePeerForElement(self as UIElement);
                if (peer != null && peer.IsControlElement())
                    return Suitability.Suitable;
            }
            return Suitability.NonSuitableButCheckChildren;
        }

        static bool NUIObject_IsSuitable(DependencyObject self, AgOptions options)
        {
            return NUIObject_GetSuitability(self, options) == Suitability.Suitable;
        }

        #endregion

        #region GetNUIObjectFromPoint

        /// <summary>
        /// True when the object at the point is self or has self among its suitable ancestors.
        /// Passing false selects the allowCorrectHitTest_CheckPointAccessible option.
        /// </summary>
        internal static bool NUIObject_HitTestInApp(DependencyObject self, int leftInApp, int topInApp, AgOptions options)
        {
            DependencyObject topMost = GetNUIObjectFromPoint(leftInApp, topInApp, false, options);
            if (topMost == null)
                return false;
            DependencyObject o = topMost;
            while (true)
            {
                if (o == self)
                    return true;
                DependencyObject p = NUIObject_GetParent(o, options);
                if (p == null)
                    return false;
                o = p;
            }
        }

        /// <summary>
        /// Divides by the host zoom to get app units; at zoom 2, (200, 100) becomes (100, 50). Open
        /// popups are tried first in GetOpenPopups order, and the first hit wins. A covering popup
        /// with no suitable object yields null rather than falling through to the root visual.
        /// </summary>
        internal static DependencyObject GetNUIObjectFromPoint(double left, double top, bool forGetObjectFromPoint, AgOptions options)
        {
            double zoom = ApplicationAgent.Application_Host_Content_ZoomFactor(Application.Current);
            Point pointInApp = new Point(left / zoom, top / zoom);

            foreach (Popup popup in NativeUIAgent.GetOpenPopups())
            {
                UIElement popupChild = UIElementAgent.Popup_Child(popup);
                if (popupChild != null)
                {
                    DependencyObject nuiObjectFromPointOnPopupChild = GetNUIObjectFromPointOnPopupChild(pointInApp, popupChild, forGetObjectFromPoint, options);
                    if (nuiObjectFromPointOnPopupChild != null)
                    {
                        if (nuiObjectFromPointOnPopupChild == sWholeHostFake)
                            return null;
                        return nuiObjectFromPointOnPopupChild;
                    }
                }
            }

            UIElement root = ApplicationAgent.Application_RootVisual(Application.Current);
            if (root == null)
                return null;

            return GetNUIObjectFromPointOnUIElement(pointInApp, root, forGetObjectFromPoint, false, options);
        }

        /// <summary>
        /// True, if class UIElement or it's descendant fully covers area of popup (client area and non-cliet area) and background does not have transparency. 
        /// Note: Also it's possible that it can be any for a specific popup and it's decendent, such as ListBox for ComboBox.
        /// </summary>
        static HashSet<string> sHardContainerOnPopupFixedClassNames = new HashSet<string>();

        /// <summary>
        /// Entries are compared with Type.FullName exactly, so subclasses of a listed class do not
        /// match.
        /// </summary>
        static void FillHardContainerOnPopupFixedClassNames()
        {
            sHardContainerOnPopupFixedClassNames.Add("Infragistics.Controls.Interactions.Primitives.DialogRootPanel");
        }

        static bool IsUIElementHardContainerOnPopup(UIElement element)
        {
            return sHardContainerOnPopupFixedClassNames.Contains(element.GetType().FullName);
        }

        /// <summary>
        /// Internal sentinel meaning that on a popup a covering element that is not suitable was
        /// hit. GetNUIObjectFromPointOnPopupChild converts it to sWholeHostFake.
        /// </summary>
        static readonly DependencyObject sNonSuitableObjectFromPointFake = new Grid();

        /// <summary>
        /// Takes hit-test results in the order FindElementsInHostCoordinates returns them. The
        /// first suitable element whose app rectangle also contains the point wins. On popups, a
        /// listed hard container ends the search. When correct hit testing is enabled, any
        /// unsuitable element is remembered as well. Either case returns the sentinel, so layers
        /// below are not searched. Off popups, a miss is always null.
        /// </summary>
        static DependencyObject GetNUIObjectFromPointOnUIElement(Point pointInApp, UIElement root, bool forGetObjectFromPoint, bool onPopup, AgOptions options)
        {
            DependencyObject nonSuitableHardContainerObject = null;

            // && binds tighter than ||, so this selects the option matching the caller's purpose.
            bool allowCorrectHitTest = forGetObjectFromPoint && options.allowCorrectHitTest_GetObjectFromPoint ||
                                        !forGetObjectFromPoint && options.allowCorrectHitTest_CheckPointAccessible;

            IEnumerable<UIElement> objectsFromHitTest = VisualTreeHelper.FindElementsInHostCoordinates(pointInApp, root);

            foreach (UIElement element in objectsFromHitTest)
            {
                bool elementSuitable = NUIObject_IsSuitable(element, options);
                if (elementSuitable)
                {
                    if (UIElementAgent.UIElement_GetRectInApp(element, true).Contains(pointInApp))
                        return element;
                }
                if (onPopup)
                {
                    if (IsUIElementHardContainerOnPopup(element))
                    {
                        nonSuitableHardContainerObject = element;
                        break;
                    }
                    if (!elementSuitable && allowCorrectHitTest)
                        nonSuitableHardContainerObject = element;
                }
            }

            if (nonSuitableHardContainerObject != null)
                return sNonSuitableObjectFromPointFake;

            return null;
        }

        /// <summary>
        /// If the popup child itself gives nothing, each direct visual child is tried in turn.
        /// Exceptions while reading a child are swallowed so one bad child does not abort the
        /// search.
        /// </summary>
        static DependencyObject GetNUIObjectFromPointOnPopupChild(Point pointInApp, UIElement root, bool forGetObjectFromPoint, AgOptions options)
        {
            DependencyObject result = GetNUIObjectFromPointOnUIElement(pointInApp, root, forGetObjectFromPoint, true, options);

            if (result == null)
            {
                int count = VisualTreeHelper.GetChildrenCount(root);
                for(int i = 0; i < count; i++)
                {
                    try
                    {
                        DependencyObject subobj = VisualTreeHelper.GetChild(root, i);

                        if (subobj != null && subobj is UIElement)
                        {
                            result = GetNUIObjectFromPointOnUIElement(pointInApp, subobj as UIElement, forGetObjectFromPoint, true, options);
                            if (result != null)
                                break;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            if (result != null && result == sNonSuitableObjectFromPointFake)
                result = sWholeHostFake;

            return result;
        }
        
        #endregion


        /// <summary>
        /// Returns the focused object if suitable, else its NUIObject_GetParent result. Focus that
        /// is not a DependencyObject gives null.
        /// </summary>
        internal static DependencyObject GetFocusedNUIObject(AgOptions options)
        {
            object focusedElement = FocusManager.GetFocusedElement();
            if (focusedElement == null)
                return null;
            if (!(focusedElement is DependencyObject))
                return null;
            DependencyObject result = focusedElement as DependencyObject;
            if (NUIObject_IsSuitable(result, options))
                return result;
            return NUIObject_GetParent(result, options);
        }
        

        /// <summary>
        /// Builds diagnostic tags in a fixed order. An open popup with no parent starts with "[Open
        /// popup][Top-level popup]", and "[UIA]" is added whenever an automation peer exists.
        /// Objects that are not UIElements give an empty string.
        /// </summary>
        internal static string NUIObject_GetAdditionalInformation(DependencyObject self)
        {
            string res = string.Empty;
            if (self is UIElement)
            {
                if (self is Popup)
                {
                    if ((self as Popup).IsOpen)
                        res += "[Open popup]";
                    else
                        res += "[Non-open popup]";
                    if (UIElementAgent.FrameworkElement_Parent(self as Popup) == null)
                        res += "[Top-level popup]";
                }
                if (self is Control)
                    res += "[Control]";
                if (FrameworkElementAutomationPeer.CreatePeerForElement(self as UIElement) != null)
                    res += "[UIA]";
            }
            return res;
        }

        #endregion
    }
}
