/*
 * Keeps the last Size values in a fixed array, overwriting the oldest once it is full; first is
 * the slot the next Push writes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace StockAnalysis.Tools
{
	public class FixedQueue<T> : IEnumerable<T>
	{
		private readonly T[] stack;

		private readonly int lastIndex;

		private int first;

		public FixedQueue(int size)
		{
			this.stack = new T[size];
			this.lastIndex = size - 1;
		}

		public bool Initiated { get; set; }

		public int Size
		{
			get { return this.lastIndex + 1; }
		}

		public void Push(T value)
		{
			this.stack[this.first] = value;

			if (this.first == this.lastIndex)
			{
				this.Initiated = true;
				this.first = 0;
			}
			else
			{
				this.first++;
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			// Yields storage order, not push order, including slots not yet written, so it suits
			// order-free sums and averages.
			return this.stack.AsEnumerable().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
