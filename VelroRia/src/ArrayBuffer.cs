/*
 * Fixed-capacity ring buffer of value types that queues single elements or array slices and
 * returns them oldest first. rpoint marks the oldest element and count the number stored; the
 * write position is derived from them, so every push and pop only moves these two fields. Array
 * transfers that cross the end of the storage are split into two copies by recursion.
 */
using System;

namespace VelroRia{
	public class ArrayBuffer<T> where T:struct
	{
		#region variable
		int rpoint=0;
		int count=0;
		int size;
		T[] buf=null;
		#endregion
		#region constructor
		public ArrayBuffer(int size)
		{
			this.Size = size;
		}
		#endregion
		#region properties
		/// <summary>
		/// Setting Size allocates a fresh empty array but keeps rpoint and count; negative values
		/// become 0, which leaves no storage.
		/// </summary>
		public int Size {get{return size;} set{ size=Math.Max(value,0); buf=size>0?new T[size]:null;} }
		public int Count {get{return count;}}
		public int Space {get{return size-count;}}
		/// <summary>
		/// Slot just past the newest element, wrapping modulo size.
		/// </summary>
		int wpoint {get{return (rpoint+count)%size;}}
		#endregion
		#region private
		int wpointstep() {
			int rv=wpoint;
			count++;
			return rv;
		}
		int rpointstep() {
			count--;
			// Returns the index of the oldest element and advances rpoint, wrapping to 0 after the
			// last slot.
			if (rpoint+1>=size) {
				rpoint=0;
				return size-1;
			}
			rpoint++;
			return rpoint-1;
		}
		#endregion
		#region method
		public void Clear() {
			rpoint=0;
			count=0;
		}
		public void Push(T[] source, int index, int lenght) {
			if (lenght>Space) { throw new InvalidOperationException("Not enough space in ArrayBuffer"); }
			// Copies only up to the next boundary: the array end if the free region wraps, else
			// rpoint. E.g. size 8, rpoint 6, count 0, pushing 4: two land at 6 and 7, then the
			// recursive call writes two at 0 and 1.
			int steps=(wpoint>=rpoint)?Math.Min(size-wpoint, lenght):Math.Min(rpoint-wpoint, lenght);
			Array.Copy(source, index, buf, wpoint, steps);
			count+=steps;
			if (steps<lenght) { Push(source, index+steps, lenght-steps); }
		}
		public void Push(T element) {
			if (Space<=0) { throw new InvalidOperationException("Not enough space in ArrayBuffer"); }
			buf[wpointstep()]=element;
		}
		public int PopTo(ref T[] destination, int index, int lenght) {
			if (count<=0) { return 0; }
			int steps=Math.Min(lenght, count);
			steps=(rpoint>=wpoint)?Math.Min(size-rpoint, steps):Math.Min(wpoint-rpoint, steps);
			Array.Copy(buf, rpoint, destination, index, steps);
			count-=steps;
			rpoint=(rpoint+steps)%size;
			// Recurses for the wrapped part, and stops once the buffer is empty even if fewer than
			// lenght were copied.
			if (steps<lenght && count>0) {
				return steps+PopTo(ref destination, index+steps, lenght-steps);
			}
			else {
				return steps;
			}
		}
		public T Pop() {
			if (count<=0) { throw new InvalidOperationException("The ArrayBuffer is empty"); }
			return buf[rpointstep()];
		}
		public T Peak() {
			if (count<=0) { throw new InvalidOperationException("The ArrayBuffer is empty"); }
			return buf[rpoint];
		}
		#endregion
	}
}
