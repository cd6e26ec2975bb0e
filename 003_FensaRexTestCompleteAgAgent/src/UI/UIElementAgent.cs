/*
 * Reads layout, visibility, text and focus information from Silverlight UI elements for the
 * automation agent. Each property or method that touches an element goes through a pair in the
 * SyncInvoke region: a Do method that reads the value directly, and an accessor that calls it
 * inline when SyncAgent.NeedSyncInvoke says no. Otherwise the accessor passes a cached static
 * delegate and the arguments to SyncAgent.SyncInvokeSmallTimeout and casts the result back. The
 * higher-level methods build on those accessors: UIElement_GetRectInApp combines size, transforms,
 * popup offsets and zoom, while several others hand the element to NativeUITreeAgent.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using FensaRex.TestComplete.AgAgent.Core;
using FensaRex.TestComplete.AgAgent.UI.CustomControls;

namespace FensaRex.TestComplete.AgAgent.UI
{
    internal class UIElementAgent
    {
        /// <summary>
        /// Returned when no position can be worked out; the wrapper's geometry getters then report
        /// zero for all four values.
        /// </summary>
        static Rect emptyRect = new Rect(0, 0, 0, 0);

        /// <summary>
        /// Parent, naming pattern, index, hit testing and existence are all delegated to
        /// NativeUITreeAgent; this class only narrows the type to UIElement.
        /// </summary>
        internal static DependencyObject UIElement_GetParent(UIElement self, AgOptions options)
        {
            return NativeUITreeAgent.NUIObject_GetParent(self, options);
        }

        /// <summary>
        /// Computes the element's bounds in application coordinates. It takes the local box
        /// 0,0,ActualWidth,ActualHeight and maps it into the top rendering component found by
        /// NativeUIAgent. It then applies that component's own RenderTransform, adds the popup
        /// offsets when that component is a top-level popup, and finally scales by the host zoom if
        /// requested. Example: a 100 by 20 element that maps to (10,30) inside a popup with offsets
        /// 5 and 5 gives (15,35), and at zoom 1.5 gives (22.5,52.5,150,30).
        /// </summary>
        internal static Rect UIElement_GetRectInApp(UIElement self, bool applyZoomFactor)
        {
            // Plain UIElements have no ActualWidth or ActualHeight, so they get the empty
            // rectangle.
            if (!(self is FrameworkElement))
                return emptyRect;
            if (self is Popup)
            {
                Popup popup = self as Popup;
                // A popup with no logical parent is treated as a root popup whose position is its
                // offset alone.
                if (FrameworkElement_Parent(popup) == null)
                    return RootPopup_GetRectInApp(popup, applyZoomFactor);
            }
            UIElement superParent = null;
            // superParent receives the top component the search stops at; the kind of result
            // decides whether popup offsets apply.
            NativeUIAgent.FindTopRenderingComponentResult findResult = NativeUIAgent.FindTopRenderingComponent(self, out superParent);
            if (findResult == NativeUIAgent.FindTopRenderingComponentResult.NotFound)
                return emptyRect;
            double popupOffsetLeft = 0;
            double popupOffsetTop = 0;
            // For a top-level popup the bounds are mapped into its child, and the popup's
            // horizontal and vertical offsets are added after the transforms.
            if (findResult == NativeUIAgent.FindTopRenderingComponentResult.TopLevelPopup)
            {
                Popup popup = superParent as Popup;
                superParent = Popup_Child(popup);
                popupOffsetLeft = popup.HorizontalOffset;
                popupOffsetTop = popup.VerticalOffset;
            }

            FrameworkElement selfFE = self as FrameworkElement;
            double width = FrameworkElement_ActualWidth(selfFE);
            double height = FrameworkElement_ActualHeight(selfFE);
            Rect r = new Rect(0, 0, width, height);
            // The first step gives coordinates relative to superParent; the second applies
            // superParent's RenderTransform so that a scaled or moved top component is taken into
            // account.
            r = GeneralTransform_TransformBounds(UIElement_TransformToVisual(selfFE, superParent), r);
            r = GeneralTransform_TransformBounds(UIElement_RenderTransform(superParent), r);

            // The offsets stay zero unless a top-level popup was found, so in every other case
            // these lines leave the rectangle unchanged.
            r.X = r.X + popupOffsetLeft;
            r.Y = r.Y + popupOffsetTop;

            // Position and size are all multiplied by the same factor; with zoom 1 the rectangle
            // is unchanged.
            if (applyZoomFactor)
            {
                double applicationZoom = ApplicationAgent.Application_Host_Content_ZoomFactor(Application.Current);
                r.X = r.X * applicationZoom;
                r.Y = r.Y * applicationZoom;
                r.Width = r.Width * applicationZoom;
                r.Height = r.Height * applicationZoom;
            }
            return r;
        }

        /// <summary>
        /// Root popups yield only a point: width and height are always zero, and the offsets are
        /// scaled when zoom is requested, so offsets 40 and 10 at zoom 2 give (80,20,0,0).
        /// </summary>
        private static Rect RootPopup_GetRectInApp(Popup popup, bool applyZoomFactor)
        {
            if (applyZoomFactor)
            {
                double applicationZoom = ApplicationAgent.Application_Host_Content_ZoomFactor(Application.Current);
                return new Rect(popup.HorizontalOffset * applicationZoom, popup.VerticalOffset * applicationZoom, 0, 0);
            }
            else
                return new Rect(popup.HorizontalOffset, popup.VerticalOffset, 0, 0);
        }

        private static double Min(double a, double b, double c, double d)
        {
            return Math.Min(Math.Min(a, b), Math.Min(c, d));
        }

        private static double Max(double a, double b, double c, double d)
        {
            return Math.Max(Math.Max(a, b), Math.Max(c, d));
        }

        /// <summary>
        /// Only Visibility.Visible counts, so Collapsed gives false; the visibility of ancestors is
        /// not examined here.
        /// </summary>
        internal static bool UIElement_GetVisible(UIElement self)
        {
            return UIElement_Visibility(self) == Visibility.Visible;
        }

        /// <summary>
        /// Non-Control elements such as panels or text blocks have no IsEnabled and are reported as
        /// enabled.
        /// </summary>
        internal static bool UIElement_GetEnabled(UIElement self)
        {
            if (self is Control)
                return Control_IsEnabled(self as Control);
            else
                return true;
        }

        /// <summary>
        /// The element counts as focused only if it is the very object NativeUITreeAgent reports as
        /// focused; a null focus result means false.
        /// </summary>
        internal static bool UIElement_GetFocused(UIElement self, AgOptions options)
        {
            DependencyObject focusedNUIObject = NativeUITreeAgent.GetFocusedNUIObject(options);
            if (focusedNUIObject == null)
                return false;
            // Reference comparison: the same instance is required, not an equal-looking one.
            return (focusedNUIObject == self);
        }

        /// <summary>
        /// Only Control has Focus; other elements are left alone, and the result of Focus is
        /// dropped.
        /// </summary>
        internal static void UIElement_SetFocused(UIElement self)
        {
            if (self is Control)
            {
                Control_Focus(self as Control);
            }
        }

        internal static int UIElement_GetNamingPattern(UIElement self, bool canUseName, bool allowSiblingsWithSameName, AgOptions options)
        {
            return NativeUITreeAgent.NUIObject_GetNamingPattern(self, canUseName, allowSiblingsWithSameName, options);
        }

        /// <summary>
        /// Non-FrameworkElements have no Name property, so null is returned for them.
        /// </summary>
        internal static string UIElement_GetName(UIElement self)
        {
            if (self is FrameworkElement)
                return FrameworkElement_Name(self as FrameworkElement);
            return null;
        }

        /// <summary>
        /// Text lookup order is TextBlock text, then Glyphs UnicodeString, then the content of a
        /// ContentControl. For content, direct text is tried first: a string, a TextBlock, Glyphs,
        /// or ContentPresenter content that resolves to one of these. The second attempt runs only
        /// when no ContentTemplate is set. Every other case, including null content, returns null.
        /// Example: a Button whose Content is the string "OK" returns "OK".
        /// </summary>
        internal static string UIElement_GetFullText(UIElement self)
        {
            if (self is TextBlock)
                return TextBlock_Text(self as TextBlock);
            if (self is Glyphs)
                return Glyphs_UnicodeString(self as Glyphs);
            if (self is ContentControl)
            {
                object o = ContentControl_Content(self as ContentControl);
                if (o == null)
                    return null;
                string s = null;

                if (Object_TryGetDirectText(o, out s))
                    return s;

                // With a ContentTemplate set, only the direct-text attempt above is made.
                System.Windows.DataTemplate template = ContentControl_ContentTemplate(self as ContentControl);
                if (template == null && Object_TryGetDirectXmlText(o, out s))
                    return s;
            }
            return null;
        }

        /// <summary>
        /// Tries to read text straight from a content object; for any other type, value stays null
        /// and the result is false.
        /// </summary>
        private static bool Object_TryGetDirectText(object self, out string value)
        {
            bool result = false;
            value = null;

            // Strings are not chained to the else-if branches below, but none of those types
            // matches a string, so result stays true.
            if (self is string)
            {
                value = self as string;
                result = true;
            }
            if (self is TextBlock)
            {
                value = TextBlock_Text(self as TextBlock);
                result = true;
            }
            else if (self is Glyphs)
            {
                value = Glyphs_UnicodeString(self as Glyphs);
                result = true;
            }
            else if (self is ContentPresenter)
            {
                object content = ContentPresenter_Content(self as ContentPresenter);
                if (content != null)
                    result = Object_TryGetDirectText(content, out value);
                else
                    result = false;
            }

            return result;
        }

        private static bool Object_TryGetDirectXmlText(object self, out string result)
        {
            result = null;
            return false;
        }

        /// <summary>
        /// Trims the full text to textSize characters: 100 characters become the first 64, while
        /// null, empty and strings of up to 64 characters come back unchanged.
        /// </summary>
        internal static string UIElement_GetText(UIElement self)
        {
            string s = UIElement_GetFullText(self);
            if (string.IsNullOrEmpty(s))
                return s;
            if (s.Length <= textSize)
                return s;
            return s.Substring(0, textSize);
        }

        /// <summary>
        /// Maximum length returned by UIElement_GetText.
        /// </summary>
        internal const int textSize = 64;

        internal static int UIElement_GetIndex(UIElement self, AgOptions options)
        {
            return NativeUITreeAgent.NUIObject_GetIndex(self, options);
        }

        internal static bool UIElement_HitTestInApp(UIElement self, int leftInApp, int topInApp, AgOptions options)
        {
            return NativeUITreeAgent.NUIObject_HitTestInApp(self, leftInApp, topInApp, options);
        }

        /// <summary>
        /// CreatePeerForElement returns the element's existing automation peer or creates one.
        /// </summary>
        internal static AutomationPeer UIElement_GetOrCreateAutomationPeer(UIElement self)
        {
            return FrameworkElementAutomationPeer.CreatePeerForElement(self);
        }

        internal static bool UIElement_GetExistsByRoot(UIElement self)
        {
            return NativeUITreeAgent.NUIObject_GetExistsByRoot(self);
        }

        #region SyncInvoke
        /// <summary>
        /// Each accessor below follows the same pattern. The delegate type matches the Do method, a
        /// static field holds one delegate instance reused for every marshalled call, and the
        /// accessor uses SyncInvokeSmallTimeout only when the direct call is not allowed.
        /// </summary>
        delegate GeneralTransform DelegateUIElement_TransformToVisual(UIElement self, UIElement visual);

        private static DelegateUIElement_TransformToVisual doUIElement_TransformToVisual
            = new DelegateUIElement_TransformToVisual(DoUIElement_TransformToVisual);
        private static GeneralTransform DoUIElement_TransformToVisual(UIElement self, UIElement visual)
        {
            return self.TransformToVisual(visual);
        }

        internal static GeneralTransform UIElement_TransformToVisual(UIElement self, UIElement visual)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoUIElement_TransformToVisual(self, visual);
            // The boxed return of the sync call is cast back to GeneralTransform.
            return (GeneralTransform)SyncAgent.SyncInvokeSmallTimeout(self, doUIElement_TransformToVisual, self, visual);
        }

        delegate Transform DelegateUIElement_RenderTransform(UIElement self);

        private static DelegateUIElement_RenderTransform doUIElement_RenderTransform
            = new DelegateUIElement_RenderTransform(DoUIElement_RenderTransform);
        private static Transform DoUIElement_RenderTransform(UIElement self)
        {
            return self.RenderTransform;
        }

        internal static Transform UIElement_RenderTransform(UIElement self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoUIElement_RenderTransform(self);
            return (Transform)SyncAgent.SyncInvokeSmallTimeout(self, doUIElement_RenderTransform, self);
        }

        delegate Visibility DelegateUIElement_Visibility(UIElement self);

        private static DelegateUIElement_Visibility doUIElement_Visibility
            = new DelegateUIElement_Visibility(DoUIElement_Visibility);
        private static Visibility DoUIElement_Visibility(UIElement self)
        {
            return self.Visibility;
        }

        internal static Visibility UIElement_Visibility(UIElement self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoUIElement_Visibility(self);
            // Enum and other value results come back boxed and are unboxed by the cast.
            return (Visibility)SyncAgent.SyncInvokeSmallTimeout(self, doUIElement_Visibility, self);
        }

        delegate double DelegateFrameworkElement_ActualWidth(FrameworkElement self);

        private static DelegateFrameworkElement_ActualWidth doFrameworkElement_ActualWidth
            = new DelegateFrameworkElement_ActualWidth(DoFrameworkElement_ActualWidth);
        private static double DoFrameworkElement_ActualWidth(FrameworkElement self)
        {
            return self.ActualWidth;
        }

        /// <summary>
        /// Used with ActualHeight to build the unscaled local box in UIElement_GetRectInApp.
        /// </summary>
        internal static double FrameworkElement_ActualWidth(FrameworkElement self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoFrameworkElement_ActualWidth(self);
            return (double)SyncAgent.SyncInvokeSmallTimeout(self, doFrameworkElement_ActualWidth, self);
        }

        delegate double DelegateFrameworkElement_ActualHeight(FrameworkElement self);

        private static DelegateFrameworkElement_ActualHeight doFrameworkElement_ActualHeight
            = new DelegateFrameworkElement_ActualHeight(DoFrameworkElement_ActualHeight);
        private static double DoFrameworkElement_ActualHeight(FrameworkElement self)
        {
            return self.ActualHeight;
        }

        internal static double FrameworkElement_ActualHeight(FrameworkElement self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoFrameworkElement_ActualHeight(self);
            return (double)SyncAgent.SyncInvokeSmallTimeout(self, doFrameworkElement_ActualHeight, self);
        }

        delegate string DelegateFrameworkElement_Name(FrameworkElement self);

        private static DelegateFrameworkElement_Name doFrameworkElement_Name
            = new DelegateFrameworkElement_Name(DoFrameworkElement_Name);
        private static string DoFrameworkElement_Name(FrameworkElement self)
        {
            return self.Name;
        }

        internal static string FrameworkElement_Name(FrameworkElement self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoFrameworkElement_Name(self);
            return (string)SyncAgent.SyncInvokeSmallTimeout(self, doFrameworkElement_Name, self);
        }

        delegate DependencyObject DelegateFrameworkElement_Parent(FrameworkElement self);

        private static DelegateFrameworkElement_Parent doFrameworkElement_Parent
            = new DelegateFrameworkElement_Parent(DoFrameworkElement_Parent);
        private static DependencyObject DoFrameworkElement_Parent(FrameworkElement self)
        {
            return self.Parent;
        }

        /// <summary>
        /// UIElement_GetRectInApp treats a null result here as the mark of a root popup.
        /// </summary>
        internal static DependencyObject FrameworkElement_Parent(FrameworkElement self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoFrameworkElement_Parent(self);
            return (DependencyObject)SyncAgent.SyncInvokeSmallTimeout(self, doFrameworkElement_Parent, self);
        }

        delegate UIElement DelegatePopup_Child(Popup self);

        private static DelegatePopup_Child doPopup_Child
            = new DelegatePopup_Child(DoPopup_Child);
        private static UIElement DoPopup_Child(Popup self)
        {
            return self.Child;
        }

        /// <summary>
        /// Gives the element whose coordinate space replaces a top-level popup in
        /// UIElement_GetRectInApp.
        /// </summary>
        internal static UIElement Popup_Child(Popup self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoPopup_Child(self);
            return (UIElement)SyncAgent.SyncInvokeSmallTimeout(self, doPopup_Child, self);
        }

        delegate bool DelegateControl_IsEnabled(Control self);

        private static DelegateControl_IsEnabled doControl_IsEnabled
            = new DelegateControl_IsEnabled(DoControl_IsEnabled);
        private static bool DoControl_IsEnabled(Control self)
        {
            return self.IsEnabled;
        }

        internal static bool Control_IsEnabled(Control self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoControl_IsEnabled(self);
            return (bool)SyncAgent.SyncInvokeSmallTimeout(self, doControl_IsEnabled, self);
        }

        delegate bool DelegateControl_Focus(Control self);

        private static DelegateControl_Focus doControl_Focus
            = new DelegateControl_Focus(DoControl_Focus);
        private static bool DoControl_Focus(Control self)
        {
            return self.Focus();
        }

        /// <summary>
        /// Returns the result of Focus, which UIElement_SetFocused ignores.
        /// </summary>
        internal static bool Control_Focus(Control self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoControl_Focus(self);
            return (bool)SyncAgent.SyncInvokeSmallTimeout(self, doControl_Focus, self);
        }

        delegate object DelegateContentControl_Content(ContentControl self);

        private static DelegateContentControl_Content doContentControl_Content
            = new DelegateContentControl_Content(DoContentControl_Content);
        private static object DoContentControl_Content(ContentControl self)
        {
            return self.Content;
        }

        /// <summary>
        /// No cast is needed because the content is already typed object; it can be any value,
        /// including a non-UI object.
        /// </summary>
        internal static object ContentControl_Content(ContentControl self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoContentControl_Content(self);
            return SyncAgent.SyncInvokeSmallTimeout(self, doContentControl_Content, self);
        }

        delegate System.Windows.DataTemplate DelegateContentControl_ContentTemplate(ContentControl self);

        private static DelegateContentControl_ContentTemplate doContentControl_ContentTemplate
            = new DelegateContentControl_ContentTemplate(DoContentControl_ContentTemplate);
        private static System.Windows.DataTemplate DoContentControl_ContentTemplate(ContentControl self)
        {
            return self.ContentTemplate;
        }

        internal static System.Windows.DataTemplate ContentControl_ContentTemplate(ContentControl self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoContentControl_ContentTemplate(self);
            return (System.Windows.DataTemplate)SyncAgent.SyncInvokeSmallTimeout(self, doContentControl_ContentTemplate, self);
        }

        delegate object DelegateContentPresenter_Content(ContentPresenter self);

        private static DelegateContentPresenter_Content doContentPresenter_Content
            = new DelegateContentPresenter_Content(DoContentPresenter_Content);
        private static object DoContentPresenter_Content(ContentPresenter self)
        {
            return self.Content;
        }

        /// <summary>
        /// Feeds the recursive lookup in Object_TryGetDirectText.
        /// </summary>
        internal static object ContentPresenter_Content(ContentPresenter self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoContentPresenter_Content(self);
            return SyncAgent.SyncInvokeSmallTimeout(self, doContentPresenter_Content, self);
        }

        delegate string DelegateTextBlock_Text(TextBlock self);

        private static DelegateTextBlock_Text doTextBlock_Text
            = new DelegateTextBlock_Text(DoTextBlock_Text);
        private static string DoTextBlock_Text(TextBlock self)
        {
            return self.Text;
        }

        /// <summary>
        /// Shared by UIElement_GetFullText and Object_TryGetDirectText.
        /// </summary>
        internal static string TextBlock_Text(TextBlock self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoTextBlock_Text(self);
            return (string)SyncAgent.SyncInvokeSmallTimeout(self, doTextBlock_Text, self);
        }

        delegate string DelegateGlyphs_UnicodeString(Glyphs self);

        private static DelegateGlyphs_UnicodeString doGlyphs_UnicodeString
            = new DelegateGlyphs_UnicodeString(DoGlyphs_UnicodeString);
        private static string DoGlyphs_UnicodeString(Glyphs self)
        {
            return self.UnicodeString;
        }

        internal static string Glyphs_UnicodeString(Glyphs self)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoGlyphs_UnicodeString(self);
            return (string)SyncAgent.SyncInvokeSmallTimeout(self, doGlyphs_UnicodeString, self);
        }

        delegate Point DelegateGeneralTransform_Transform(GeneralTransform self, Point point);

        private static DelegateGeneralTransform_Transform doGeneralTransform_Transform
            = new DelegateGeneralTransform_Transform(DoGeneralTransform_Transform);
        private static Point DoGeneralTransform_Transform(GeneralTransform self, Point point)
        {
            return self.Transform(point);
        }

        /// <summary>
        /// Maps a single point instead of a rectangle.
        /// </summary>
        internal static Point GeneralTransform_Transform(GeneralTransform self, Point point)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoGeneralTransform_Transform(self, point);
            return (Point)SyncAgent.SyncInvokeSmallTimeout(self, doGeneralTransform_Transform, self, point);
        }

        delegate Rect DelegateGeneralTransform_TransformBounds(GeneralTransform self, Rect rect);

        private static DelegateGeneralTransform_TransformBounds doGeneralTransform_TransformBounds
            = new DelegateGeneralTransform_TransformBounds(DoGeneralTransform_TransformBounds);
        private static Rect DoGeneralTransform_TransformBounds(GeneralTransform self, Rect rect)
        {
            return self.TransformBounds(rect);
        }

        /// <summary>
        /// TransformBounds returns the axis-aligned box around the transformed rectangle, so a
        /// rotated element reports a larger box than its own size.
        /// </summary>
        internal static Rect GeneralTransform_TransformBounds(GeneralTransform self, Rect rect)
        {
            if (!SyncAgent.NeedSyncInvoke(self))
                return DoGeneralTransform_TransformBounds(self, rect);
            return (Rect)SyncAgent.SyncInvokeSmallTimeout(self, doGeneralTransform_TransformBounds, self, rect);
        }
        #endregion
    }
}
