using System;
using System.Net;
using System.Linq;
using System.Text;

namespace Teradata.Net.Security
{
    /// <summary>
    /// Provides the ability to read and write integer and double precision values in network byte order.  The 
    /// .NET BitConverter.GetBytes and System.IO.BinaryWriter.Write overloads are incapable of storing values in 
    /// network byte order.  The GetNetworkBytes and To... functions of this class depend on the 
    /// IPAddress.HostToNetworkOrder and IPAddress.NetworkToHostOrder functions for proper functioning on separate platforms.
    /// </summary>
    /// <remarks>
    /// A Description of the precision of these functions can be found at the .NET Framework function 
    /// IPAddress.NetworkToHostOrder Function.
    /// </remarks>
    public static class NetworkBitConverter
    {
        /// <summary>
        /// Returns the 16-bit signed integer passed as a byte array in network byte order accounting for machine architecture.
        /// </summary>
        /// <param name="value">The 16-bit signed integer to be converted</param>
        /// <returns>Corresponding byte value in network byte order.</returns>
        public static byte[] GetNetworkBytes(Int16 value)
        {
            // On a little-endian host the bytes are swapped first. Example: 0x0102 becomes bytes {
            // 0x01, 0x02 }, most significant byte first.
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));
        }
       /// <summary>
        /// Returns the 32-bit signed integer passed as a byte array in network byte order accounting for machine architecture.
        /// </summary>
        /// <param name="value">The 32-bit signed integer to be converted</param>
        /// <returns>Corresponding byte value in network byte order.</returns>
       public static byte[] GetNetworkBytes(Int32 value)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));
        }
        /// <summary>
        /// Returns the 64-bit signed integer passed as a byte array in network byte order accounting for machine architecture.
        /// </summary>
        /// <param name="value">The 64-bit signed integer to be converted</param>
        /// <returns>Corresponding byte value in network byte order.</returns>
        public static byte[] GetNetworkBytes(Int64 value)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));
        }

        /// <summary>
        /// Returns the 16-bit unsigned integer passed as a byte array in network byte order accounting for machine architecture.
        /// </summary>
        /// <param name="value">The 16-bit unsigned integer to be converted</param>
        /// <returns>Corresponding byte value in network byte order.</returns>
        [CLSCompliant(false)]
        public static byte[] GetNetworkBytes(UInt16 value)
        {
            // The cast to a signed type keeps the bit pattern in an unchecked context. Example:
            // 0xFFFF becomes -1 and encodes as { 0xFF, 0xFF }.
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder( (Int16) value));
        }
       /// <summary>
        /// Returns the 32-bit unsigned integer passed as a byte array in network byte order accounting for machine architecture.
        /// </summary>
        /// <param name="value">The 32-bit unsigned integer to be converted</param>
        /// <returns>Corresponding byte value in network byte order.</returns>
        [CLSCompliant(false)]
        public static byte[] GetNetworkBytes(UInt32 value)
        {
            // The unsigned value is reinterpreted as signed so the signed overload can be used.
            // The bytes produced are unchanged.
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder((Int32)value));
        }
        /// <summary>
        /// Returns the 64-bit unsigned integer passed as a byte array in network byte order accounting for machine architecture.
        /// </summary>
        /// <param name="value">The 64-bit unsigned integer to be converted</param>
        /// <returns>Corresponding byte value in network byte order.</returns>
        [CLSCompliant(false)]
        public static byte[] GetNetworkBytes(UInt64 value)
        {
            // The unsigned value is reinterpreted as signed so the signed overload can be used.
            // The bytes produced are unchanged.
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder((Int64)value));
        }

        /// <summary>
        /// Returns a 16-bit value in network byte order from a byte array accounting for machine architecture. 
        /// </summary>
        /// <param name="value">The byte array containing the 16-bit value.</param>
        /// <param name="startIndex">The starting location of this value in the byte array.</param>
        /// <returns>The 16-bit signed integer value in network byte order read from the byte array.</returns>
        public static Int16 ToInt16(byte[] value, int startIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // Requires two bytes from startIndex. For an array shorter than 2, Length - 2 is
            // negative, so every index throws.
            if (startIndex < 0 || startIndex > (value.Length - 2))
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            // BitConverter reads in host order, and NetworkToHostOrder then swaps on a
            // little-endian host. Example: { 0x01, 0x02 } reads as 0x0102.
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt16(value, startIndex));
        }
        /// <summary>
        /// Returns a 32-bit value in network byte order from a byte array accounting for machine architecture. 
        /// </summary>
        /// <param name="value">The byte array containing the 32-bit value.</param>
        /// <param name="startIndex">The starting location of this value in the byte array.</param>
        /// <returns>The 32-bit signed integer value in network byte order read from the byte array.</returns>
        public static Int32 ToInt32(byte[] value, int startIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // Requires four bytes from startIndex. Example: for a 4-byte array, only index 0 is
            // accepted.
            if (startIndex < 0 || startIndex > (value.Length - 4))
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(value, startIndex));
        }
        /// <summary>
        /// Returns a 64-bit value in network byte order from a byte array accounting for machine architecture. 
        /// </summary>
        /// <param name="value">The byte array containing the 64-bit value.</param>
        /// <param name="startIndex">The starting location of this value in the byte array.</param>
        /// <returns>The 64-bit signed integer value in network byte order read from the byte array.</returns>
        public static Int64 ToInt64(byte[] value, int startIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException ("value");
            }
            // Requires eight bytes from startIndex. For an array shorter than 8, every index
            // throws.
            if (startIndex < 0 || startIndex > (value.Length - 8))
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt64(value, startIndex));
        }

        /// <summary>
        /// Returns a 16-bit value in network byte order from a byte array accounting for machine architecture. 
        /// </summary>
        /// <param name="value">The byte array containing the 16-bit value.</param>
        /// <param name="startIndex">The starting location of this value in the byte array.</param>
        /// <returns>The 16-bit unsigned integer value in network byte order read from the byte array.</returns>
        [CLSCompliant(false)]
        public static UInt16 ToUInt16(byte[] value, int startIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (startIndex < 0 || startIndex > (value.Length - 2))
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            // Read as signed, then cast back, which keeps the bits. Example: { 0xFF, 0xFF } gives
            // 65535.
            return (UInt16) IPAddress.NetworkToHostOrder(BitConverter.ToInt16(value, startIndex));
        }
        /// <summary>
        /// Returns a 32-bit value in network byte order from a byte array accounting for machine architecture. 
        /// </summary>
        /// <param name="value">The byte array containing the 32-bit value.</param>
        /// <param name="startIndex">The starting location of this value in the byte array.</param>
        /// <returns>The 32-bit unsigned integer value in network byte order read from the byte array.</returns>
        [CLSCompliant(false)]
        public static UInt32 ToUInt32(byte[] value, int startIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (startIndex < 0 || startIndex > (value.Length - 4))
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            // Read as signed, then cast back, which keeps the bits. Values at or above 2^31 come
            // back intact.
            return (UInt32) IPAddress.NetworkToHostOrder(BitConverter.ToInt32(value, startIndex));
        }
        /// <summary>
        /// Returns a 64-bit value in network byte order from a byte array accounting for machine architecture. 
        /// </summary>
        /// <param name="value">The byte array containing the 64-bit value.</param>
        /// <param name="startIndex">The starting location of this value in the byte array.</param>
        /// <returns>The 64-bit unsigned integer value in network byte order read from the byte array.</returns>
        [CLSCompliant(false)]
        public static UInt64 ToUInt64(byte[] value, int startIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException ("value");
            }
            if (startIndex < 0 || startIndex > (value.Length - 8))
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            // Read as signed, then cast back, which keeps the bits. Values at or above 2^63 come
            // back intact.
            return (UInt64) IPAddress.NetworkToHostOrder(BitConverter.ToInt64(value, startIndex));
        }
    }
}
