using System.Collections.Generic;

/// <summary>
/// Items taken out lowest priority first.
/// </summary>
public class PriorityQueue<T>
{
	private List<int> priorities = new List<int>();
	private List<T> items = new List<T>();

	public int Count{ get { return items.Count; } }

	public void Add(int priority, T item)
	{
		priorities.Add(priority);
		items.Add(item);
	}

	public T RemoveMin()
	{
		int min = 0;
		for (int i = 1; i < priorities.Count; i++)
		{
			if (priorities[i] < priorities[min])
			{
				min = i;
			}
		}
		T item = items[min];
		priorities.RemoveAt(min);
		items.RemoveAt(min);
		return item;
	}
}
