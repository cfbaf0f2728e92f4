using System.Collections.Concurrent;

namespace Utilities
{
	/// <summary>
	/// A queue that holds at most Size items; enqueuing past that drops the oldest.
	/// </summary>
	public class FixedSizedQueue<T> : ConcurrentQueue<T>
	{
		private readonly object syncObject = new object();
		public readonly int Size;

		public FixedSizedQueue(int size)
		{
			Size = size;
		}

		public new void Enqueue(T obj)
		{
			base.Enqueue(obj);
			lock (syncObject)
			{
				while (Count > Size)
					TryDequeue(out _);
			}
		}
	}
}
