using System.Windows;
using System.Windows.Interop;

namespace FensaRex.TestComplete.AgAgent.Core
{
	/// <summary>
	/// Provides access to and implemets functionality of the <see cref="System.Windows.Application"/> class. 
  /// Synchronously calls its methods if current thread is invalid.
	/// </summary>
	internal class ApplicationAgent
	{
    /// <summary>
    /// The delegate is cached in a static field so each cross-thread call reuses one instance
    /// instead of allocating a new one.
    /// </summary>
    private delegate UIElement DelegateApplication_RootVisual(Application self);
    private static DelegateApplication_RootVisual doApplication_RootVisual = new DelegateApplication_RootVisual(DoApplication_RootVisual);
    private static UIElement DoApplication_RootVisual(Application self)
    {
      return self.RootVisual;
    }
		/// <summary>
		/// Provedes access to the <see cref="Application.RootVisual"/>.
		/// </summary>
		/// <param name="self"><see cref="Application"/> that RootVisual is being obtained form.</param>
		/// <returns>Root visual.</returns>
    internal static UIElement Application_RootVisual(Application self)
    {
      // When the caller is already on the thread that owns the application, the property is read
      // directly; otherwise the read is marshalled through SyncAgent.
      if (!SyncAgent.NeedSyncInvoke(self))
      {
        return DoApplication_RootVisual(self);
      }
      return (UIElement)SyncAgent.SyncInvokeSmallTimeout(self, doApplication_RootVisual, new object[] { self });
    }

    private delegate double DelegateApplication_Host_Content_ZoomFactor(Application self);
    private static DelegateApplication_Host_Content_ZoomFactor doApplication_Host_Content_ZoomFactor = new DelegateApplication_Host_Content_ZoomFactor(DoApplication_Host_Content_ZoomFactor);
    /// <summary>
    /// Returns 1 when the application has no host or the host has no content, so callers can always
    /// multiply by the result.
    /// </summary>
    private static double DoApplication_Host_Content_ZoomFactor(Application self)
    {
      double result = 1;
      SilverlightHost host = self.Host;
      if (host != null)
      {
        Content content = host.Content;
        if (content != null)
        {
          result = content.ZoomFactor;
        }
      }
      return result;
    }
		/// <summary>
		/// Provedes access to the <see cref="Application.Host.Content.ZoomFactor"/>.
		/// </summary>
		/// <param name="self"><see cref="Application"/> that Host.Content.ZoomFactor property is being obtained form.</param>
		/// <returns>Host.Content.ZoomFactor property value.</returns>
    internal static double Application_Host_Content_ZoomFactor(Application self)
    {
      if (!SyncAgent.NeedSyncInvoke(self))
      {
        return DoApplication_Host_Content_ZoomFactor(self);
      }
      // The boxed double returned by the synchronous invoke must be unboxed with a cast to double,
      // not converted.
      return (double)SyncAgent.SyncInvokeSmallTimeout(self, doApplication_Host_Content_ZoomFactor, new object[] { self });
    }
	}
}
