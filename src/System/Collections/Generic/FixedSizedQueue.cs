/*
 * Wraps a Queue that drops its oldest items whenever its count exceeds Limit, both after each
 * Enqueue and when Limit is lowered. The other members pass straight through to the inner queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Collections.Generic
{
  [Serializable()]
	public class FixedSizedQueue< T >
	{
	  private Queue< T > q;

		public FixedSizedQueue( int size )
		{
			this.Limit              = size;
			this.q                  = new Queue< T>( this.Limit);
		}

    /// <summary>
    /// The limit becomes the initial item count, so the next Enqueue drops the oldest item.
    /// </summary>
    public FixedSizedQueue (IEnumerable< T > collection)
    {
			this.q                  = new Queue< T >( collection );
      this.Limit              = this.q.Count;
    }

		private int m_Limit;

		public int Limit
		{
			get { return this.m_Limit; }
			set
			{
				// Lowering the limit dequeues the oldest items until the count fits; raising it
				// keeps all items.
				if (value < this.m_Limit)
				{
					lock (this)
					{
						while (this.q.Count > value)
						{
							this.q.Dequeue();  
						}
					}
				}
				this.m_Limit = value;
			}
		}

		public int Count
		{
			get { return this.q.Count; }
		}

		public void Enqueue( T obj )
		{
			// Example: with limit 3 holding a, b, c, enqueuing d leaves b, c, d.
			this.q.Enqueue( obj );

		  lock (this)
		  {
		    while ( this.q.Count > this.Limit )
		    {
		      this.q.Dequeue();
		    }
		  }
		}

		// cover Queue<T> methods here...
		public T Dequeue()
		{
			return this.q.Dequeue();
		}

		public void CopyTo( T[]array, int idx )
		{
			this.q.CopyTo( array, idx );
		}

		public void Clear()
		{
			this.q.Clear();
		}

		public bool Contains( T item )
		{
			return this.q.Contains( item );
		}

		/// <summary>
		/// Returns the queue's struct enumerator, so foreach works over this type directly.
		/// </summary>
		public Queue< T >.Enumerator GetEnumerator()
		{
			return this.q.GetEnumerator();
		}

		public T Peek()
		{
			return this.q.Peek();
		}

		public T[] ToArray()
		{
			return this.q.ToArray();
		}

		public void TrimExcess()
		{
			this.q.TrimExcess();
		}

		public override bool Equals( object queue )
		{
			FixedSizedQueue< T > other = queue as FixedSizedQueue< T >;
			return other != null && this.q.Equals( other.q );
		}


		public override int GetHashCode()
		{
			return this.q.GetHashCode();
		}
	}
}
