// Stand-in for NGUI's BetterList<T> (library not available here).
using System.Collections.Generic;

/// <summary>
/// NGUI's list: a buffer that grows and the number of items used in it.
/// </summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public int Count
	{
		get { return size; }
	}

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		if (buffer != null)
		{
			for (int i = 0; i < size; ++i)
				yield return buffer[i];
		}
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] newList = new T[buffer == null ? 32 : buffer.Length * 2];
			if (buffer != null)
				System.Array.Copy(buffer, newList, size);
			buffer = newList;
		}
		buffer[size++] = item;
	}

	/// <summary>
	/// Removes the last item and returns it.
	/// </summary>
	public T Pop()
	{
		if (buffer != null && size != 0)
		{
			T val = buffer[--size];
			buffer[size] = default(T);
			return val;
		}
		return default(T);
	}
}
