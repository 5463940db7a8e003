// Stands in for the NGUI library: BetterList<T>, NGUI's growable array with a public buffer and size.
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public BetterList() { }
	public BetterList(int capacity) { buffer = new T[capacity > 0 ? capacity : 0]; }

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	void AllocateMore()
	{
		T[] newList = (buffer != null) ? new T[System.Math.Max(buffer.Length << 1, 32)] : new T[32];
		if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
		buffer = newList;
	}

	public void Clear() { size = 0; }

	public void Release() { size = 0; buffer = null; }

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) AllocateMore();
		buffer[size++] = item;
	}

	public bool Contains(T item) { return IndexOf(item) >= 0; }

	public int IndexOf(T item)
	{
		if (buffer == null) return -1;
		EqualityComparer<T> eq = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i) if (eq.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Remove(T item)
	{
		int index = IndexOf(item);
		if (index < 0) return false;
		RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		--size;
		for (int i = index; i < size; ++i) buffer[i] = buffer[i + 1];
		buffer[size] = default(T);
	}

	public T[] ToArray()
	{
		T[] result = new T[size];
		if (size > 0) System.Array.Copy(buffer, result, size);
		return result;
	}
}
