/*
 * Exposes UI Automation pattern objects to the agent through UIAFakeProvider, a wrapper whose
 * public members each forward to one pattern interface of the wrapped object.
 * UIAutomationAgent.AutomationPeer_GetPattern parses a pattern name, asks the peer for that
 * pattern, and wraps the result when UIAFakeProvider.Supports lists it; SafeProviderFromProvider
 * wraps any object without checking. PeerFromProvider maps a raw provider back to its peer through
 * one static helper peer that exists to reach a protected base method. The wrapper holds no state
 * beyond the wrapped object and casts it again on every call, so nothing is cached between calls.
 */
using System;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Text;
using FensaRex.TestComplete.AgAgent.Core;

namespace FensaRex.TestComplete.AgAgent.UI
{
    public class UIAFakeProvider
    {
        /// <summary>
        /// The pattern object, set once at construction; it may implement several of the interfaces
        /// below, and each member needs only its own one.
        /// </summary>
        private object source;
        internal UIAFakeProvider(object source)
        {
            this.source = source;
        }
        /// <summary>
        /// True for the 18 patterns whose interfaces have forwarding members below;
        /// AutomationPeer_GetPattern uses it to decide which results get wrapped.
        /// </summary>
        internal static bool Supports(PatternInterface patternInterface)
        {
            return 
                   (PatternInterface.Invoke == patternInterface) ||
                   (PatternInterface.Selection == patternInterface) ||
                   (PatternInterface.Value == patternInterface) ||
                   (PatternInterface.RangeValue == patternInterface) ||
                   (PatternInterface.Scroll == patternInterface) ||
                   (PatternInterface.ScrollItem == patternInterface) ||
                   (PatternInterface.ExpandCollapse == patternInterface) ||
                   (PatternInterface.Grid == patternInterface) ||
                   (PatternInterface.GridItem == patternInterface) ||
                   (PatternInterface.MultipleView == patternInterface) ||
                   (PatternInterface.Window == patternInterface) ||
                   (PatternInterface.SelectionItem == patternInterface) ||
                   (PatternInterface.Dock == patternInterface) ||
                   (PatternInterface.Table == patternInterface) ||
                   (PatternInterface.TableItem == patternInterface) ||
                   (PatternInterface.Toggle == patternInterface) ||
                   (PatternInterface.Transform == patternInterface) ||
                   (PatternInterface.Text == patternInterface);
        }
        /// <summary>
        /// Gives back the wrapped object unchanged, for callers that need the original pattern
        /// instance.
        /// </summary>
        public object GetSource() { return source;}
        /// <summary>
        /// Each forwarding member casts source with as to the interface named in its prefix. If
        /// source does not implement that interface, the cast gives null and the call throws
        /// NullReferenceException, so callers must use only members of the pattern the object was
        /// obtained for.
        /// </summary>
        public void IInvokeProvider_Invoke() {(source as IInvokeProvider).Invoke();}
        /// <summary>
        /// Selection members report the container's current selection and its rules; the returned
        /// providers are raw, not wrapped, and can be wrapped through
        /// UIAutomationAgent.SafeProviderFromProvider.
        /// </summary>
        public IRawElementProviderSimple[] ISelectionProvider_GetSelection() {return (source as ISelectionProvider).GetSelection();}
        public bool ISelectionProvider_CanSelectMultiple { get{return (source as ISelectionProvider).CanSelectMultiple;}}
        public bool ISelectionProvider_IsSelectionRequired { get{return (source as ISelectionProvider).IsSelectionRequired;}}
        /// <summary>
        /// The interface-name prefix keeps same-named members apart: IValueProvider and
        /// IRangeValueProvider both have SetValue, IsReadOnly and Value, which could not share one
        /// name on this class with differing types.
        /// </summary>
        public void IValueProvider_SetValue(string value) {(source as IValueProvider).SetValue(value);}
        public bool IValueProvider_IsReadOnly { get{return (source as IValueProvider).IsReadOnly;}}
        public string IValueProvider_Value { get{return (source as IValueProvider).Value;}}
        /// <summary>
        /// Range values are doubles, and SetValue is passed through as is, so any check of the
        /// value against Minimum and Maximum is left to the wrapped provider.
        /// </summary>
        public void IRangeValueProvider_SetValue(double value) {(source as IRangeValueProvider).SetValue(value);}
        public bool IRangeValueProvider_IsReadOnly { get{return (source as IRangeValueProvider).IsReadOnly;}}
        public double IRangeValueProvider_LargeChange { get{return (source as IRangeValueProvider).LargeChange;}}
        public double IRangeValueProvider_Maximum { get{return (source as IRangeValueProvider).Maximum;}}
        public double IRangeValueProvider_Minimum { get{return (source as IRangeValueProvider).Minimum;}}
        public double IRangeValueProvider_SmallChange { get{return (source as IRangeValueProvider).SmallChange;}}
        public double IRangeValueProvider_Value { get{return (source as IRangeValueProvider).Value;}}
        /// <summary>
        /// Scroll takes one ScrollAmount per axis and SetScrollPercent one percentage per axis; the
        /// percent and view-size properties are read fresh from the provider on each access.
        /// </summary>
        public void IScrollProvider_Scroll(ScrollAmount horizontalAmount,ScrollAmount verticalAmount) {(source as IScrollProvider).Scroll(horizontalAmount, verticalAmount);}
        public void IScrollProvider_SetScrollPercent(double horizontalPercent,double verticalPercent) {(source as IScrollProvider).SetScrollPercent(horizontalPercent, verticalPercent);}
        public bool IScrollProvider_HorizontallyScrollable { get{return (source as IScrollProvider).HorizontallyScrollable;}}
        public double IScrollProvider_HorizontalScrollPercent { get{return (source as IScrollProvider).HorizontalScrollPercent;}}
        public double IScrollProvider_HorizontalViewSize { get{return (source as IScrollProvider).HorizontalViewSize;}}
        public bool IScrollProvider_VerticallyScrollable { get{return (source as IScrollProvider).VerticallyScrollable;}}
        public double IScrollProvider_VerticalScrollPercent { get{return (source as IScrollProvider).VerticalScrollPercent;}}
        public double IScrollProvider_VerticalViewSize { get{return (source as IScrollProvider).VerticalViewSize;}}
        /// <summary>
        /// Acts on an item inside a scrolling container, whereas the IScrollProvider members above
        /// act on the container itself.
        /// </summary>
        public void IScrollItemProvider_ScrollIntoView() {(source as IScrollItemProvider).ScrollIntoView();}
        /// <summary>
        /// Expand and Collapse change the state and ExpandCollapseState reads it back, so a test
        /// can call one and then check the other.
        /// </summary>
        public void IExpandCollapseProvider_Collapse() {(source as IExpandCollapseProvider).Collapse();}
        public void IExpandCollapseProvider_Expand() {(source as IExpandCollapseProvider).Expand();}
        public ExpandCollapseState IExpandCollapseProvider_ExpandCollapseState { get{return (source as IExpandCollapseProvider).ExpandCollapseState;}}
        /// <summary>
        /// Grid members give the grid's size and fetch a cell by row and column; indices go
        /// straight to the provider without any range check here.
        /// </summary>
        public int IGridProvider_ColumnCount { get{return (source as IGridProvider).ColumnCount;}}
        public int IGridProvider_RowCount { get{return (source as IGridProvider).RowCount;}}
        public IRawElementProviderSimple IGridProvider_GetItem(int row,int column) {return (source as IGridProvider).GetItem(row, column);}
        /// <summary>
        /// Grid item members give a cell's position, its span, and a raw provider for the grid that
        /// contains it.
        /// </summary>
        public int IGridItemProvider_Column { get{return (source as IGridItemProvider).Column;}}
        public int IGridItemProvider_ColumnSpan { get{return (source as IGridItemProvider).ColumnSpan;}}
        public IRawElementProviderSimple IGridItemProvider_ContainingGrid { get{return (source as IGridItemProvider).ContainingGrid;}}
        public int IGridItemProvider_Row { get{return (source as IGridItemProvider).Row;}}
        public int IGridItemProvider_RowSpan { get{return (source as IGridItemProvider).RowSpan;}}
        /// <summary>
        /// View ids from GetSupportedViews are the values to pass to GetViewName and
        /// SetCurrentView.
        /// </summary>
        public int[] IMultipleViewProvider_GetSupportedViews() { return (source as IMultipleViewProvider).GetSupportedViews(); }
        public string IMultipleViewProvider_GetViewName(int viewId) { return (source as IMultipleViewProvider).GetViewName(viewId); }
        public void IMultipleViewProvider_SetCurrentView(int viewId) {(source as IMultipleViewProvider).SetCurrentView(viewId);}
        public int IMultipleViewProvider_CurrentView { get{return (source as IMultipleViewProvider).CurrentView;}}
        public void IWindowProvider_Close() {(source as IWindowProvider).Close();}
        public void IWindowProvider_SetVisualState(WindowVisualState state) {(source as IWindowProvider).SetVisualState(state);}
        /// <summary>
        /// The millisecond timeout and the boolean result are passed through unchanged.
        /// </summary>
        public bool IWindowProvider_WaitForInputIdle(int milliseconds) {return (source as IWindowProvider).WaitForInputIdle(milliseconds);}
        public WindowInteractionState IWindowProvider_InteractionState { get{return (source as IWindowProvider).InteractionState;}}
        public bool IWindowProvider_IsModal { get{return (source as IWindowProvider).IsModal;}}
        public bool IWindowProvider_IsTopmost { get{return (source as IWindowProvider).IsTopmost;}}
        public bool IWindowProvider_Maximizable { get{return (source as IWindowProvider).Maximizable;}}
        public bool IWindowProvider_Minimizable { get{return (source as IWindowProvider).Minimizable;}}
        public WindowVisualState IWindowProvider_VisualState { get{return (source as IWindowProvider).VisualState;}}
        /// <summary>
        /// Selection item members act on one item, while the ISelectionProvider members above
        /// describe the container it belongs to, which SelectionContainer returns.
        /// </summary>
        public void ISelectionItemProvider_AddToSelection() {(source as ISelectionItemProvider).AddToSelection();}
        public void ISelectionItemProvider_RemoveFromSelection() {(source as ISelectionItemProvider).RemoveFromSelection();}
        public void ISelectionItemProvider_Select() {(source as ISelectionItemProvider).Select();}
        public bool ISelectionItemProvider_IsSelected { get{return (source as ISelectionItemProvider).IsSelected;}}
        public IRawElementProviderSimple ISelectionItemProvider_SelectionContainer { get{return (source as ISelectionItemProvider).SelectionContainer;}}
        public void IDockProvider_SetDockPosition(DockPosition dockPosition) {(source as IDockProvider).SetDockPosition(dockPosition);}
        public DockPosition IDockProvider_DockPosition { get{return (source as IDockProvider).DockPosition;}}
        /// <summary>
        /// Table and table item members return raw header providers, not wrapped ones.
        /// </summary>
        public RowOrColumnMajor ITableProvider_RowOrColumnMajor { get{return (source as ITableProvider).RowOrColumnMajor;}}
        public IRawElementProviderSimple[] ITableProvider_GetColumnHeaders() {return (source as ITableProvider).GetColumnHeaders();}
        public IRawElementProviderSimple[] ITableProvider_GetRowHeaders() {return (source as ITableProvider).GetRowHeaders();}
        public IRawElementProviderSimple[] ITableItemProvider_GetColumnHeaderItems() {return (source as ITableItemProvider).GetColumnHeaderItems();}
        public IRawElementProviderSimple[] ITableItemProvider_GetRowHeaderItems() {return (source as ITableItemProvider).GetRowHeaderItems();}
        /// <summary>
        /// Toggle changes the state, and ToggleState reads it from the provider afresh on each
        /// access.
        /// </summary>
        public void IToggleProvider_Toggle() {(source as IToggleProvider).Toggle();}
        public ToggleState IToggleProvider_ToggleState { get{return (source as IToggleProvider).ToggleState;}}
        /// <summary>
        /// Distinct from ITextRangeProvider_Move below; the prefix keeps the two Move members from
        /// clashing.
        /// </summary>
        public void ITransformProvider_Move(double x, double y) {(source as ITransformProvider).Move(x, y);}
        public void ITransformProvider_Resize(double width, double height) {(source as ITransformProvider).Resize(width, height);}
        public void ITransformProvider_Rotate(double degrees) {(source as ITransformProvider).Rotate(degrees);}
        public bool ITransformProvider_CanMove { get{return (source as ITransformProvider).CanMove;}}
        public bool ITransformProvider_CanResize { get{return (source as ITransformProvider).CanResize;}}
        public bool ITransformProvider_CanRotate { get{return (source as ITransformProvider).CanRotate;}}
        /// <summary>
        /// Text members return raw ITextRangeProvider objects, not wrappers.
        /// </summary>
        public ITextRangeProvider[] ITextProvider_GetSelection() {return (source as ITextProvider).GetSelection();}
        public ITextRangeProvider[] ITextProvider_GetVisibleRanges() {return (source as ITextProvider).GetVisibleRanges();}
        public ITextRangeProvider ITextProvider_RangeFromChild(IRawElementProviderSimple childElement) {return (source as ITextProvider).RangeFromChild(childElement);}
        /// <summary>
        /// The screen point is passed to the provider unchanged.
        /// </summary>
        public ITextRangeProvider ITextProvider_RangeFromPoint(Point screenLocation) {return (source as ITextProvider).RangeFromPoint(screenLocation);}
        public ITextRangeProvider ITextProvider_DocumentRange { get{return (source as ITextProvider).DocumentRange;}}
        public SupportedTextSelection ITextProvider_SupportedTextSelection { get{return (source as ITextProvider).SupportedTextSelection;}}
        /// <summary>
        /// The ITextRangeProvider members apply only when the wrapped object is itself a text
        /// range. That comes about through SafeProviderFromProvider, because Supports lists no text
        /// range pattern.
        /// </summary>
        public void ITextRangeProvider_AddToSelection() {(source as ITextRangeProvider).AddToSelection();}
        public ITextRangeProvider ITextRangeProvider_Clone() {return (source as ITextRangeProvider).Clone();}
        public bool ITextRangeProvider_Compare(ITextRangeProvider range) {return (source as ITextRangeProvider).Compare(range);}
        /// <summary>
        /// The int result is whatever the provider reports for the order of the two endpoints.
        /// </summary>
        public int ITextRangeProvider_CompareEndpoints(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint) {return (source as ITextRangeProvider).CompareEndpoints(endpoint, targetRange, targetEndpoint);}
        public void ITextRangeProvider_ExpandToEnclosingUnit(TextUnit unit) {(source as ITextRangeProvider).ExpandToEnclosingUnit(unit);}
        public ITextRangeProvider ITextRangeProvider_FindAttribute(int attributeId, Object value, bool backward) {return (source as ITextRangeProvider).FindAttribute(attributeId, value, backward);}
        public ITextRangeProvider ITextRangeProvider_FindText(string text, bool backward, bool ignoreCase) {return (source as ITextRangeProvider).FindText(text, backward, ignoreCase);}
        public Object ITextRangeProvider_GetAttributeValue(int attributeId) {return (source as ITextRangeProvider).GetAttributeValue(attributeId);}
        public double[] ITextRangeProvider_GetBoundingRectangles() {return (source as ITextRangeProvider).GetBoundingRectangles();}
        public IRawElementProviderSimple[] ITextRangeProvider_GetChildren() {return (source as ITextRangeProvider).GetChildren();}
        public IRawElementProviderSimple ITextRangeProvider_GetEnclosingElement() {return (source as ITextRangeProvider).GetEnclosingElement();}
        /// <summary>
        /// maxLength is passed unchanged, so any limit handling happens in the provider.
        /// </summary>
        public string ITextRangeProvider_GetText(int maxLength) {return (source as ITextRangeProvider).GetText(maxLength);}
        /// <summary>
        /// Move and MoveEndpointByUnit return the count reported by the provider, which may differ
        /// from the count requested.
        /// </summary>
        public int ITextRangeProvider_Move(TextUnit unit, int count) {return (source as ITextRangeProvider).Move(unit, count);}
        public void ITextRangeProvider_MoveEndpointByRange(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint) {(source as ITextRangeProvider).MoveEndpointByRange(endpoint, targetRange, targetEndpoint);}
        public int ITextRangeProvider_MoveEndpointByUnit(TextPatternRangeEndpoint endpoint, TextUnit unit, int count) {return (source as ITextRangeProvider).MoveEndpointByUnit(endpoint, unit, count);}
        public void ITextRangeProvider_RemoveFromSelection() {(source as ITextRangeProvider).RemoveFromSelection();}
        public void ITextRangeProvider_ScrollIntoView(bool alignToTop) {(source as ITextRangeProvider).ScrollIntoView(alignToTop);}
        public void ITextRangeProvider_Select() {(source as ITextRangeProvider).Select();}
    }

    /// <summary>
    /// Static helpers that connect automation peers, their patterns and raw providers for the
    /// agent.
    /// </summary>
    class UIAutomationAgent
    {
        #region class FakeAutomationPeer
        /// <summary>
        /// Derives from FrameworkElementAutomationPeer so that the protected PeerFromProvider can
        /// be called; the new Popup serves only as the owner element the base constructor requires.
        /// </summary>
        class FakeAutomationPeer : FrameworkElementAutomationPeer
        {
            internal FakeAutomationPeer() : base(new System.Windows.Controls.Primitives.Popup()) {}
            internal AutomationPeer GetPeerFromProvider(IRawElementProviderSimple provider)
            {
                return base.PeerFromProvider(provider);
            }
        }
        #endregion

        /// <summary>
        /// One shared instance, created when UIAutomationAgent is first initialised, serves every
        /// PeerFromProvider call.
        /// </summary>
        static FakeAutomationPeer fakeAutomationPeer = new FakeAutomationPeer();

        internal static AutomationPeer PeerFromProvider(IRawElementProviderSimple provider)
        {
            return fakeAutomationPeer.GetPeerFromProvider(provider);
        }

        internal static object AutomationPeer_GetPattern(AutomationPeer self, string pattern)
        {
            // Parsing ignores case, so "invoke" and "Invoke" both give PatternInterface.Invoke; a
            // name that matches no member makes Enum.Parse throw.
            PatternInterface patternInterface = (PatternInterface)(Enum.Parse(typeof(PatternInterface), pattern, true));
            object res = self.GetPattern(patternInterface);

            // A peer that does not support the pattern gives null, which is returned as is.
            if (null == res)  return null;

            // Example: "scroll" parses to Scroll, which Supports lists, so the caller gets a
            // UIAFakeProvider around the peer's IScrollProvider; a pattern outside that list is
            // returned unwrapped.
            if (UIAFakeProvider.Supports(patternInterface))
                return new UIAFakeProvider(res);

            return res;
        }

        /// <summary>
        /// Wraps any object, null included, without checking it against Supports, so the forwarding
        /// members work only if the object implements the interface each one uses.
        /// </summary>
        internal static object SafeProviderFromProvider(object provider)
        {
            return new UIAFakeProvider(provider);
        }
    }
}
