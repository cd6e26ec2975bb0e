using System.Collections;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core
{
  /// <summary>
  /// Wraps the IEnumerator object to make it Scripting compatible.
  /// </summary>
  [ScriptableType]
  public class EnumeratorWrapper : ObjectWrapper
  {
    /// <summary>
    /// Creates the wrapper object.
    /// </summary>
    /// <param name="toWrap">The source object to be wrapped.</param>
    private EnumeratorWrapper(IEnumerator toWrap)
      : base(toWrap)
    {
    }

    /// <summary>
    /// Create a Scripting compatible wrapper for the specified object.
    /// </summary>
    /// <param name="toWrap">The source object to be wrapped.</param>
    /// <returns>The created wrapper.</returns>
    internal static EnumeratorWrapper Wrap(IEnumerator toWrap)
    {
      // A null enumerator yields a null wrapper, so script callers get null instead of a wrapper
      // around nothing.
      if (toWrap == null)
      {
        return null;
      }
      else
      {
        return new EnumeratorWrapper(toWrap);
      }
    }

    /// <summary>
    /// Gets the current element in the object collection.
    /// </summary>
    /// <returns>A wrapper for the current element in the object collection.</returns>
    public ObjectWrapper GetCurrent()
    {
      IEnumerator wrapped = (IEnumerator)this.Unwrap();
      // The current element is wrapped again so the script side only ever receives scriptable
      // wrappers.
      return ObjectWrapper.Wrap(wrapped.Current);
    }

    /// <summary>
    /// Advances the enumerator to the next element of the collection.
    /// </summary>
    /// <returns>True if the enumerator was successfully advanced to the next element (it is not references an item beyond the end of the collection); otherwise, false.</returns>
    public bool MoveNext()
    {
      IEnumerator wrapped = (IEnumerator)this.Unwrap();
      return wrapped.MoveNext();
    }

    /// <summary>
    /// Sets the enumerator to its initial position, which is before the first element in the collection.
    /// </summary>
    public void Reset()
    {
      IEnumerator wrapped = (IEnumerator)this.Unwrap();
      wrapped.Reset();
    }

    /// <summary>
    /// Advances the enumerator to the next element of the collection and returns wrapper for the current element in the collection also.
    /// </summary>
    /// <returns>A wrapper for the new current element after advancing it one element in the collection, or null if the end of the collection was reached.</returns>
    public ObjectWrapper MoveNextQuick()
    {
      // MoveNextQuick merges MoveNext and GetCurrent into one call, halving round trips from
      // script; null means the end was reached, although a null element also comes back as null.
      if (!this.MoveNext())
      {
        return null;
      }
      return this.GetCurrent();
    }
  }
}
