/*
 * Counting semaphore built on Monitor. Wait takes one unit, blocking until one is released or the
 * timeout (-1 meaning infinite) lapses. Release returns a unit unless the count is already at its
 * maximum.
 */
using System;
using System.Threading;
namespace Teradata.Client.Provider
{
	internal sealed class UtlSemaphore
	{
		private readonly uint _maximumCount;

		private uint _count;

		private int _cWaitingThreads;

		public UtlSemaphore(uint initialCount, uint maximumCount)
		{
			if (initialCount > maximumCount)
			{
				throw UtlTrace.TraceException(new ArgumentOutOfRangeException("initialCount"));
			}
			_maximumCount = maximumCount;
			_count = initialCount;
		}

		public bool Wait(int timeout)
		{
			if (timeout < 0 && timeout != -1)
			{
				throw UtlTrace.TraceException(new ArgumentOutOfRangeException("timeout"));
			}
			DateTime now = DateTime.Now;
			int originalTimeout = timeout;
			lock (this)
			{
				while (_count == 0)
				{
					if (originalTimeout != -1)
					{
						TimeSpan timeSpan = DateTime.Now.Subtract(now);
						if (timeSpan.TotalMilliseconds >= (double)originalTimeout)
						{
							return false;
						}
						// The remaining time shrinks after each wakeup. For example, a timeout of
						// 500 with 200 ms already elapsed waits at most 300 more.
						timeout = originalTimeout - (int)timeSpan.TotalMilliseconds;
					}
					Interlocked.Increment(ref _cWaitingThreads);
					if (!Monitor.Wait(this, timeout))
					{
						Interlocked.Decrement(ref _cWaitingThreads);
						return false;
					}
					Interlocked.Decrement(ref _cWaitingThreads);
				}
				_count--;
				return true;
			}
		}

		public bool Release()
		{
			lock (this)
			{
				if (_count < _maximumCount)
				{
					_count++;
					// Pulse is skipped when no thread waits. A woken thread rechecks _count in the
					// while loop before taking a unit.
					if (_cWaitingThreads > 0)
					{
						Monitor.Pulse(this);
					}
					return true;
				}
				return false;
			}
		}
	}
}
