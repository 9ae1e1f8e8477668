/*
 * Holds a replaceable byte array that converts implicitly to byte[], so callers can pass it
 * straight to byte-array APIs.
 */
using System;
namespace Teradata.Client.Provider
{
	internal class Buffer
	{
		private byte[] _buffer;

		public int Length => _buffer.Length;

		public Buffer(uint size)
		{
			_buffer = new byte[size];
		}

		public static implicit operator byte[](Buffer buffer)
		{
			return buffer._buffer;
		}

		public void Resize(int size)
		{
			_buffer = new byte[size];
		}

		/// <summary>
		/// Only the first count bytes survive. If count exceeds the old or new length, BlockCopy
		/// throws.
		/// </summary>
		public void Resize(int size, int count)
		{
			byte[] array = new byte[size];
			System.Buffer.BlockCopy(_buffer, 0, array, 0, count);
			_buffer = array;
		}

		public void Copy(byte[] src, int srcOffset, int dstOffset, int count)
		{
			System.Buffer.BlockCopy(src, srcOffset, _buffer, dstOffset, count);
		}
	}
}
