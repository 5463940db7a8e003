using System;
using System.Collections.Generic;

namespace Common.Collections.Generic
{
	/// <summary>
	/// Dictionary that is walked without a foreach: an iterator from Begin(), callbacks that get
	/// an argument passed through (so they need not capture one), an iteration that can stop
	/// early with a result, and a copy of the values into a caller's array.
	/// </summary>
	public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
	{
		public Iterator Begin()
		{
			return new Iterator(GetEnumerator());
		}

		public void ForEach(Action<TKey, TValue> func)
		{
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				func(pair.Key, pair.Value);
			}
		}

		public void ForEach<TArg>(TArg arg, Action<TArg, TKey, TValue> func)
		{
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				func(arg, pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Calls func on each entry until it answers Break, and returns the result given with
		/// that Break; defaultResult when no call breaks.
		/// </summary>
		public TResult DoIteration<TArg, TResult>(TArg arg, Func<TArg, TKey, TValue, KeyValuePair<CollectionsIterationOp, TResult>> func, TResult defaultResult)
		{
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				KeyValuePair<CollectionsIterationOp, TResult> ret = func(arg, pair.Key, pair.Value);
				if (ret.Key == CollectionsIterationOp.Break)
				{
					return ret.Value;
				}
			}
			return defaultResult;
		}

		public void CopyValuesTo(TValue[] array, int index)
		{
			Values.CopyTo(array, index);
		}

		/// <summary>
		/// Walks the entries; true while it stands on one.
		/// </summary>
		public struct Iterator
		{
			private Enumerator m_enumerator;
			private bool m_valid;

			internal Iterator(Enumerator enumerator)
			{
				m_enumerator = enumerator;
				m_valid = m_enumerator.MoveNext();
			}

			public TValue Value
			{
				get { return m_enumerator.Current.Value; }
			}

			public void Next()
			{
				m_valid = m_valid && m_enumerator.MoveNext();
			}

			public static implicit operator bool(Iterator it)
			{
				return it.m_valid;
			}
		}
	}
}
