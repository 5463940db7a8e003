/*
 * Helpers for Unity code: caches that refresh a value at most once per frame or when a decision
 * callback says so, null-tolerant list and dictionary edits, and an insertion-ordered dictionary.
 * DictionaryOptimised_NormalType keeps a Dictionary for lookups beside a key List for order and
 * index access, and its Add and Remove keep the two in step. Its subclasses add a Trim that also
 * drops destroyed Unity objects, and a get-or-create lookup. Most helpers do nothing when handed a
 * null list or dictionary.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Common.CommonHelper
{
	public class ContainerUtils {

		public class CacheDataByFrame<T> where T : new()
		{
			public delegate T GetDataMethod();
			private GetDataMethod getMethod;
			private Action<T> setMethod;

			private T m_cacheData;
			/// <summary>
			/// -1 never equals Time.frameCount, so the first Get call refreshes even right after
			/// the constructor has fetched.
			/// </summary>
			private int m_frameCounter = -1;
			
			public CacheDataByFrame(GetDataMethod getFunc, Action<T> setFunc = null)
			{
				getMethod = getFunc;
				setMethod = setFunc;
				if (getMethod != null) {
					m_cacheData = getMethod();
					if (setMethod != null) {
						setMethod(m_cacheData);
					}
				}
			}

			/// <summary>
			/// Fetches with getMethod and then passes the value to setMethod, at most once per
			/// frame; later calls in the same frame return the cached value.
			/// </summary>
			public T GetCacheData_FullMethod()
			{
				if (m_frameCounter != Time.frameCount) {
					m_frameCounter = Time.frameCount;
					if (getMethod != null) {
						m_cacheData = getMethod();
					}
					if (setMethod != null) {
						setMethod(m_cacheData);
					}
				}
				return m_cacheData;
			}

			public T GetCacheData_GetMethod()
			{
				if (m_frameCounter != Time.frameCount) {
					m_frameCounter = Time.frameCount;
					if (getMethod != null) {
						m_cacheData = getMethod();
					}
				}
				return m_cacheData;
			}

			/// <summary>
			/// Does not fetch; it only pushes the held value to setMethod once per frame.
			/// </summary>
			public T GetCacheData_SetMethod()
			{
				if (m_frameCounter != Time.frameCount) {
					m_frameCounter = Time.frameCount;
					if (setMethod != null) {
						setMethod(m_cacheData);
					}
				}
				return m_cacheData;
			}

			/// <summary>
			/// After Release, calls in the same frame return default, and a later frame fetches
			/// again through the getter variants.
			/// </summary>
			public void Release()
			{
				if (m_cacheData != null) {
					m_cacheData = default(T);
				}
			}
		}

		public class CacheDataByCommand<T> where T : UnityEngine.Object
		{
			public delegate T CacheDataByCommandMethod ();
			public delegate bool CacheDataDecision ();

			private CacheDataByCommandMethod m_getMethod;
			private CacheDataDecision m_decision;

			private bool m_cached;
			private T m_cacheData;
			
			public CacheDataByCommand(CacheDataByCommandMethod getFunc, CacheDataDecision decisionFunc)
			{
				m_getMethod = getFunc;
				m_decision = decisionFunc;
				if (m_getMethod != null) {
					m_cacheData = m_getMethod();
				}
			}

			/// <summary>
			/// The decision callback reports whether the cached value is still good, and false
			/// forces a new fetch. Without a decision callback, the value is fetched once more on
			/// the first call and then kept.
			/// </summary>
			public T GetCacheData()
			{
				if (m_decision != null) {
					m_cached = m_decision(); 
				}
				if (!m_cached) {
					m_cached = true;
					if (m_getMethod != null) {
						m_cacheData = m_getMethod();
					}
				}
				return m_cacheData;
			}

			public void Release()
			{
				if (m_cacheData != null) {
					m_cacheData = default(T);
				}
			}
		}

		/// <summary>
		/// Returns true only when the key is new. An existing key has its value overwritten and
		/// returns false, and a null dictionary also returns false.
		/// </summary>
		public static bool DictionaryAdd<K,V>(Dictionary<K,V> tagDict, K key, V value){
			if (tagDict != null) {
				V v;
				if (!tagDict.TryGetValue (key, out v)) {
					tagDict.Add (key, value);
					return true;
				}else{
					tagDict [key] = value;
			}
			}
			return false;
		}

		public static void ListReplace<T> (List<T> tagList, T oldData, T newData, bool doAdd = false)
		{
			if (tagList != null) {
				var i = tagList.IndexOf (oldData);
				if (i != -1) {
					tagList [i] = newData;
				} else {
					if (doAdd) {
						tagList.Add (newData);
					}
				}
			}
		}

		/// <summary>
		/// Looks up newData itself, so the first element equal to it is replaced by it; this
		/// changes the list only when Equals matches distinct objects.
		/// </summary>
		public static void ListReplace<T> (List<T> tagList, T newData, bool doAdd = false)
		{
			if (tagList != null) {
				var i = tagList.IndexOf (newData);
				if (i != -1) {
					tagList [i] = newData;
				} else {
					if (doAdd) {
						tagList.Add (newData);
					}
				}
			}
		}
		
		/// <summary>
		/// Removes the first oldData, then appends newData only if it is absent, so the new value
		/// goes at the end, not at oldData's place.
		/// </summary>
		public static void ListReplaceUnique<T>(List<T> tagList, T oldData, T newData, bool doAdd = false)
		{
			if (tagList != null) {
				int i = tagList.IndexOf (oldData);
				if ( i!= -1) {
					tagList.RemoveAt (i);
				}
				ListAddUnique (tagList, newData);
			}
		}

		public static void ListAddUnique<T>(List<T> tagList, T newData)
		{
			if (tagList != null) {
				if (!tagList.Contains (newData)) {
					tagList.Add (newData);
				}
			}			
		}

		public static void ListAddToTagIndex<T>(List<T> tagList, Int32 index, T newData, T defaultData) {
			if (tagList != null) {
				// Pads with defaultData up to the index: with 2 items and index 4, two defaults
				// fill slots 2 and 3, and newData goes at 4.
				if (index > (tagList.Count - 1)) {
					for (int i=0, len = index - tagList.Count; i<len; i++) {
						tagList.Add (defaultData);
					}
					tagList.Add (newData);
				} else {
					tagList [index] = newData;
				}
			}
		}

		public static void ListInsertToTagIndex<T>(List<T> tagList, Int32 index, T newData, T defaultData) {
			if (tagList != null) {
				// An index inside the list inserts newData and shifts later items instead of
				// overwriting them; an index equal to Count just appends.
				if (index >= tagList.Count) {
					for (int i=0, len = index - tagList.Count; i<len; i++) {
						tagList.Add (defaultData);
					}
					tagList.Add (newData);
				} else {
					tagList.Insert (index, newData);
				}
			}
		}

		public static void DoForeach<T>(T[] tagArray, Action<T> foreachFunc = null)
		{
			if (tagArray != null) {
				for (int i=0, imax=tagArray.Length; i<imax; i++) {
					var val = tagArray [i];
					if (foreachFunc != null && val!= null) {
						foreachFunc (val);
					}
				}
			}
		}

		public static void DoForeachIteratively<T>(T[] tagArray, Action<T, Int32> foreachFunc = null)
		{
			if (tagArray != null) {
				for (int i=0, imax=tagArray.Length; i<imax; i++) {
					var val = tagArray [i];
					if (foreachFunc != null && val!= null) {
						foreachFunc (val, i);
					}
				}
			}
		}

		public static T[] GetEnumTypeToArray<T>()
		{
			// T must be an enum type, because Enum.GetValues throws otherwise.
			var enumValues = Enum.GetValues (typeof(T));
			if (enumValues != null) {
				T[] enumArray = new T[enumValues.Length];
				for (int i=0; i< enumValues.Length; i++) {
					enumArray [i] = (T)enumValues.GetValue (i);
				}
				return enumArray;
			}
			return null;
		}

		/// <summary>
		/// A Dictionary whose keys also sit in a List in insertion order, which gives ordered
		/// iteration, index access and sorting; Add, Remove, RemoveAt and Clear update both.
		/// </summary>
		public class DictionaryOptimised_NormalType<TKey, TValue> : IDisposable
		{
			protected Dictionary<TKey, TValue> m_keyValue;
			protected List<TKey> m_keys;
			int _index = -1;
			
			public DictionaryOptimised_NormalType()
			{
				m_keyValue = new Dictionary<TKey, TValue>();
				m_keys = new List<TKey>();
			}
			

			/// <summary>
			/// A new key is appended to the order, while an existing key keeps its place and only
			/// its value changes. Returns true only for a new key.
			/// </summary>
			public Boolean Add(TKey key, TValue value){
				ListAddUnique (m_keys, key);
				return DictionaryAdd (m_keyValue, key, value);
			}
			
			public Boolean Remove(TKey key){
				if (m_keys.Contains (key)) {
					m_keyValue.Remove (key);
					m_keys.Remove (key);
					return true;
				}
				return false;
			}
			
			public Boolean Remove(Func<TKey, TValue, bool> compare)
			{
				bool removed = false;
				int imax = m_keys.Count;
				if (imax > 0 && compare != null) {
					// Walks backwards so RemoveAt does not shift keys not yet visited.
					for (int i=imax-1; i>=0; --i) {
						var key = m_keys[i];
						var val = m_keyValue[key];
						if (compare(key, val))
						{
							removed = true;
							RemoveAt(i);
						}
					}
				}
				return removed;
			}
			
			public void RemoveAt(Int32 index){
				if (index >= 0 && index < m_keys.Count) {
					m_keyValue.Remove (m_keys [index]);
					m_keys.RemoveAt (index);
				}
			}
			
			public void Clear(){
				if (m_keyValue != null) {
					m_keyValue.Clear ();
				}
				if (m_keys != null) {
					m_keys.Clear ();
				}
			}

			public TValue this [TKey key]{
				get {
					// Throws for a missing key, as Dictionary does; the setter goes through Add.
					return m_keyValue [key];
				}
				set {
					Add (key, value);
				}
			}
			
			public Int32 Count {
				get {
					if (m_keys != null) {
						return m_keys.Count;
					} else {
						return -1;
					}
				}
			}
			
			/// <summary>
			/// Returns the live list; editing it or values directly lets the two fall out of step.
			/// </summary>
			public List<TKey> keys {
				get {
					return m_keys;
				}
			}
			public Dictionary<TKey, TValue> values {
				get {
					return m_keyValue;
				}
			}

			public void ForEach(Action<TKey, TValue> action)
			{
				if (m_keys != null) {
					for (int i=0, imax=m_keys.Count; i<imax; i++) {
						TKey key = m_keys[i];
						TValue val;
						if(TryGetValue(key, out val)) {
							if (action != null) {
								action(key, val);
							}
						}
					}
				}
			}
			
			/// <summary>
			/// Stops at the first pair for which foreachFunc returns true.
			/// </summary>
			public void ForEach(Func<TKey, TValue, bool> foreachFunc)
			{
				if (m_keys != null) {
					for (int i=0, imax=m_keys.Count; i<imax; i++) {
						TKey key = m_keys[i];
						TValue val;
						if (TryGetValue(key, out val)) {
							if (foreachFunc != null)
							{
								if (foreachFunc(key, val))
									break;
							}
						}
					}
				}
			}
			
			public void ForEachIterator(Action<TKey, TValue, Int32> action)
			{
				if (m_keys != null) {
					for (int i=0, imax=m_keys.Count; i<imax; i++) {
						TKey key = m_keys[i];
						TValue val;
						if(this.TryGetValue(key, out val)) {
							if (action != null) {
								action(key, val, i);
							}
						}
					}
				}
			}

			public Boolean TryGetKey(Int32 index, ref TKey key)
			{
				if (index >= 0 && m_keys.Count > index) {
					key = m_keys [index];
					return true;
				}
				return false;
			}

			public Boolean TryGetValue(TKey key, out TValue value)
			{
				return m_keyValue.TryGetValue(key, out value);
			}

			public Boolean TryGetElement (Int32 index, ref TValue value) {
				if (m_keys != null && index >= 0 && m_keys.Count > index)
					return (TryGetValue (m_keys [index], out value));
				else
					return false;
			}

			public int GetKeyIndex (Func<TKey, TKey, bool> compareKey, TKey inputKey)
			{
				if (m_keys != null) {
					for (int i = 0; i < m_keys.Count; i++) {
						if (compareKey != null && compareKey (m_keys [i], inputKey)) {
							return i;
						}
					}
				}
				return -1;
			}
			
			public Boolean ContainsKey(TKey key)
			{
				bool b = false;
				// A linear search of the key list, not a hash lookup.
				if (m_keys.Contains (key)) {
					b = true;
				}
				return b;
			}
			
			public Boolean ContainsValue(TValue value)
			{
				bool b = false;
				if (m_keyValue.ContainsValue (value)) {
					b = true;
				}
				return b;
			}

			public void Trim()
			{
				if (m_keys != null) {
					for (int i=m_keys.Count-1; i>=0; --i) {
						TValue val;
						val = default(TValue);
						// For a value-type TValue the null test never holds, so only keys without
						// an entry are dropped.
						if (!m_keyValue.TryGetValue(m_keys[i], out val) || val == null) {
							RemoveAt(i);
						}
					}
				}
			}

			public void Sort(Comparison<TKey> comparison)
			{
				if (comparison != null) {
					m_keys.Sort (comparison);
				}
			}
			
			#region IDisposable impl
			/// <summary>
			/// foreach finds these members by pattern. GetEnumerator rewinds and returns this
			/// instance, so two loops over one instance at once share a cursor. Dispose, run when
			/// foreach ends, rewinds again.
			/// </summary>
			public DictionaryOptimised_NormalType<TKey, TValue> GetEnumerator()
			{
				Reset ();
				return this;
			}
			public KeyValuePair<TKey, TValue> Current {
			    get 
				{
					TKey key = m_keys[_index];
					return new KeyValuePair<TKey, TValue>( key, this[key] );
				}
			}
			public Boolean MoveNext() {
				return (++_index < m_keys.Count);
			}
			public void Reset() {
				this._index = -1;
			}
			public void Dispose() {
				this._index = -1;
			}
			#endregion
		}

		public class DictionaryOptimised<TKey, TValue> : DictionaryOptimised_NormalType<TKey, TValue> where TValue : UnityEngine.Object
		{
			public DictionaryOptimised() : base()
			{
				m_keyValue = new Dictionary<TKey, TValue>();
				m_keys = new List<TKey>();
			}
			
			/// <summary>
			/// The base Trim is not virtual, so this one runs only through a reference of this
			/// class. The cast comparison uses Unity's equality, which treats a destroyed object as
			/// null.
			/// </summary>
			public void Trim()
			{
				if (m_keys != null) {
					for (int i=m_keys.Count-1; i>=0; --i) {
						TValue val;
						val = default(TValue);
						if (!m_keyValue.TryGetValue(m_keys[i], out val) || (val == null) || (val as UnityEngine.Object) == null ) {
							RemoveAt(i);
						}
					}
				}
			}
		}

		public class DictionaryOptimised_NewType<TKey, TValue> : DictionaryOptimised_NormalType<TKey, TValue> where TValue : new()
		{
			public DictionaryOptimised_NewType() : base()
			{
				m_keyValue = new Dictionary<TKey, TValue>();
				m_keys = new List<TKey>();
			}

			/// <summary>
			/// Get-or-create: a missing key gets a new TValue, which is added and returned through
			/// value.
			/// </summary>
			public void LazyCheckValue (TKey key, out TValue value)
			{
				if (!m_keyValue.TryGetValue (key, out value)) {
					value = Activator.CreateInstance<TValue> ();
					Add (key, value);
				}
			}
			
			public void ForEach_NewType(Action<TKey, TValue> action)
			{
				if (m_keys != null) {
					for (int i=0, imax=m_keys.Count; i<imax; i++) {
						TKey key = m_keys[i];
						TValue val;
						if(TryGetValue(key, out val)) {
							if (action != null) {
								action(key, val);
							}
						}
					}
				}
			}
		}
	}
}
