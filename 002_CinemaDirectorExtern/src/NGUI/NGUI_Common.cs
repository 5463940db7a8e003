using UnityEngine;
using Common;

namespace NGUI
{
	///-----------------------------------------------------------------
	/// <summary>
	/// 支持自动扩容的数组
	/// </summary>
	public class BetterList_DrawCall<T> where T : struct
	{
		/// <summary>
		/// Bytes per element, used only to add to Utils.TotalAllocated.
		/// </summary>
		public static readonly int DataSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));

		public T[] buffer;
		public int size = 0;

		/// <summary>
		/// Direct buffer access is faster than going through 'Insert' and 'Add'.
		/// </summary>

		public T this[int i]
		{
			get { return buffer[i]; }
			set { buffer[i] = value; }
		}

		/// <summary>
		/// Expand the size of the array when necessary.
		///</summary>
		void AllocateMore() {
			// Doubles the length with a minimum of 32, e.g. 32 becomes 64 and a null buffer
			// becomes 32.
			T[] newList = buffer != null ? new T[Mathf.Max(buffer.Length << 1, 32)] : new T[32];
			// Only ever added to here; this class never subtracts what it drops.
			Utils.TotalAllocated += (newList.Length * DataSize);
			if (buffer != null && size > 0) {
				buffer.CopyTo(newList, 0);
			}
			buffer = newList;
		}

		/// <summary>
		/// Shrink the buffer to the number of used items.
		/// </summary>

		void Trim() {
			if (size > 0) {
				if (size < buffer.Length) {
					T[] nb = new T[size];
					Utils.TotalAllocated += (size * DataSize);
					for (int i = 0; i < size; ++i) {
						nb[i] = buffer[i];
					}
					buffer = nb;
				}
			} else {
				// With nothing stored the buffer becomes null, so ToArray returns null rather than
				// an empty array.
				buffer = null;
			}
		}

		/// <summary>
		/// Clear the array by resetting its size to zero. Note that the array is not actually cleared.
		/// </summary>

		public void Clear() { size = 0; }

		/// <summary>
		/// Add the specified item to the end of the array.
		/// </summary>

		public void Add(T item) {
			if (buffer == null || size == buffer.Length) AllocateMore();
			buffer[size++] = item;
		}

		/// <summary>
		/// Reserve one slot at the end of the array and return its index.
		/// </summary>

		public int Add() {
			if (buffer == null || size == buffer.Length) AllocateMore();
			return size++;
		}

		/// <summary>
		/// Returns the buffer directly aftering trimming it.
		/// </summary>

		public T[] ToArray() {
			Trim();
			return buffer;
		}
	}

	///-----------------------------------------------------------------
	public static class Utils
	{
		/// <summary>
		/// Running byte counter of allocations, in bytes.
		/// </summary>
		public static long TotalAllocated = 0;
	}
}
