/*
 * Lets a native list be indexed and enumerated from managed code. SetNativePtr reads the length
 * through the subclass's SetupLength. The indexer builds the cache array on first use and each
 * element through CreateIthElement on first access. Dispose calls DisposeChild to free the list
 * handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityAOT
{
    /// <summary>
    /// A read-only list over a native list handle. Each element is created on first access and
    /// kept; Dispose frees only the list handle, since elements free their own.
    /// </summary>
    public abstract class WrappedCachedList<T> : IWrappedObject, IEnumerable<T>, IDisposable
    {
        protected IntPtr m_Self = IntPtr.Zero;
        private T[] m_Cache;
        private uint m_Length;

        public uint Length { get { return m_Length; } protected set { m_Length = value; } }

        protected WrappedCachedList()
        {
        }

        protected WrappedCachedList(IntPtr self)
        {
            SetNativePtr(self);
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
            // Dropping the cache and length on every new pointer keeps elements of a previous list
            // from being served; a zero pointer leaves an empty list.
            m_Cache = null;
            Length = 0;
            if (self != IntPtr.Zero)
            {
                SetupLength();
            }
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        public T this[int i]
        {
            get
            {
                // For Length 3, indexes 0 to 2 pass, while -1 or 3 throws.
                if (i < 0 || i >= Length)
                {
                    throw new ArgumentOutOfRangeException("i");
                }
                if (m_Cache == null)
                {
                    m_Cache = new T[Length];
                }
                // A null slot means the element is not built yet, so it is created here and stored
                // for later reads.
                if (m_Cache[i] == null)
                {
                    m_Cache[i] = CreateIthElement(i);
                }
                return m_Cache[i];
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Length; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            DisposeChild();
        }

        protected abstract T CreateIthElement(int i);
        protected abstract void SetupLength();
        protected abstract void DisposeChild();
    }
}
