/*
 * Scriptable wrapper that exposes a UIElement's properties to script callers. Each public method
 * unwraps the stored object, casts it to UIElement and delegates to the matching UIElementAgent
 * helper. Position and size come from the rectangle in application coordinates with the host zoom
 * applied, rounded to whole pixels. Methods that take an AgOptionsContext pass its options down to
 * the tree queries.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using FensaRex.TestComplete.AgAgent.Core;
using FensaRex.TestComplete.AgAgent.UI.CustomControls;

namespace FensaRex.TestComplete.AgAgent.UI
{
    [ScriptableType]
    public class UIElementWrapper : ObjectWrapper
    {
        /// <summary>
        /// Private, so instances come only from Wrap, which maps null to null instead of wrapping
        /// it.
        /// </summary>
        private UIElementWrapper(UIElement toWrap)
            : base(toWrap)
        {
        }

        internal static UIElementWrapper Wrap(UIElement toWrap)
        {
            if (toWrap == null)
                return null;
            return new UIElementWrapper(toWrap);
        }

        #region UIElement
        /// <summary>
        /// The parent may be any DependencyObject, so it is wrapped through the general
        /// ObjectWrapper.Wrap rather than as a UIElement; optionsContext must not be null, because
        /// GetOptions is called on it directly.
        /// </summary>
        public ObjectWrapper GetParent(Core.AgAgent.AgOptionsContext optionsContext)
        {
            return ObjectWrapper.Wrap(UIElementAgent.UIElement_GetParent(this.Unwrap() as UIElement, optionsContext.GetOptions()));
        }

        /// <summary>
        /// Each of the four geometry getters recomputes the whole rectangle; Convert.ToInt32 rounds
        /// halves to the even neighbour, so 22.5 gives 22 and 23.5 gives 24.
        /// </summary>
        public int GetLeftInApp()
        {
            double left = UIElementAgent.UIElement_GetRectInApp((this.Unwrap() as UIElement), true).Left;
            return Convert.ToInt32(left);
        }

        public int GetTopInApp()
        {
            double top = UIElementAgent.UIElement_GetRectInApp((this.Unwrap() as UIElement), true).Top;
            return Convert.ToInt32(top);
        }

        /// <summary>
        /// Width and height are zoomed too, so at a zoom of 1.5 an element 100 units wide reports
        /// 150.
        /// </summary>
        public int GetWidth()
        {
            double width = UIElementAgent.UIElement_GetRectInApp((this.Unwrap() as UIElement), true).Width;
            return Convert.ToInt32(width);
        }

        public int GetHeight()
        {
            double height = UIElementAgent.UIElement_GetRectInApp((this.Unwrap() as UIElement), true).Height;
            return Convert.ToInt32(height);
        }

        public bool GetVisible()
        {
            return UIElementAgent.UIElement_GetVisible(this.Unwrap() as UIElement);
        }

        public bool GetEnabled()
        {
            return UIElementAgent.UIElement_GetEnabled(this.Unwrap() as UIElement);
        }

        public bool GetFocused(Core.AgAgent.AgOptionsContext optionsContext)
        {
            return UIElementAgent.UIElement_GetFocused(this.Unwrap() as UIElement, optionsContext.GetOptions());
        }

        /// <summary>
        /// Only Control instances take focus; for other elements this does nothing, and the outcome
        /// of Focus is not returned.
        /// </summary>
        public void SetFocused()
        {
            UIElementAgent.UIElement_SetFocused(this.Unwrap() as UIElement);
        }

        public int GetNamingPattern(bool canUseName, bool allowSiblingsWithSameName, Core.AgAgent.AgOptionsContext optionsContext)
        {
            return UIElementAgent.UIElement_GetNamingPattern(this.Unwrap() as UIElement, canUseName, allowSiblingsWithSameName, optionsContext.GetOptions());
        }

        public string GetName()
        {
            return UIElementAgent.UIElement_GetName(this.Unwrap() as UIElement);
        }

        public string GetFullText()
        {
            return UIElementAgent.UIElement_GetFullText(this.Unwrap() as UIElement);
        }

        /// <summary>
        /// Returns at most the first 64 characters of the full text, whereas GetFullText returns it
        /// untrimmed.
        /// </summary>
        public string GetText()
        {
            return UIElementAgent.UIElement_GetText(this.Unwrap() as UIElement);
        }

        public int GetIndex(Core.AgAgent.AgOptionsContext optionsContext)
        {
            return UIElementAgent.UIElement_GetIndex(this.Unwrap() as UIElement, optionsContext.GetOptions());
        }

        public bool HitTestInApp(int leftInApp, int topInApp, Core.AgAgent.AgOptionsContext optionsContext)
        {
            return UIElementAgent.UIElement_HitTestInApp(this.Unwrap() as UIElement, leftInApp, topInApp, optionsContext.GetOptions());
        }

        /// <summary>
        /// The peer is wrapped as a general object because it is not a UIElement.
        /// </summary>
        public ObjectWrapper GetOrCreateAutomationPeer()
        {
            return ObjectWrapper.Wrap(UIElementAgent.UIElement_GetOrCreateAutomationPeer(this.Unwrap() as UIElement));
        }

        public bool GetExistsByRoot()
        {
            return UIElementAgent.UIElement_GetExistsByRoot(this.Unwrap() as UIElement);
        }
        #endregion
    }
}
