/*
 * Builds one parcel whose body is a sequence of self-defining feature items. Features are queued
 * with AddFeature and written in the order they were added, between the parcel's BeginWrite and
 * EndWrite. GetMaxLength sizes the same layout as a header for an empty body plus each feature's
 * maximum length.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Diagnostics.CodeAnalysis;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    internal class PclClientAttribute : IParcelWrite
    {
        public enum ClientAttributeFeature : ushort
        {
            HostName = 0x0007,
            ProcessThreadID = 0x0008,
            UserName = 0x0009,
            ProgramName = 0x000A,
            OpSysName = 0x000B,
            ClientInterfaceName = 0x001C,
            ClientInterfaceVersion = 0x001D,
            ClientAttributesEx = 0x001E,
            ClientIPAddress = 0x001F,
            ClientPortNumber = 0x0020,
            ServerIPAddress = 0x0021,
            ServerPortNumber = 0x0022,
            ClientSuffixedCopName = 0x002D,
            ConfidentialityType = 0x003a,  // 58
            Terminator = 0x7FFF,
        }

        List<PclSelfDefining> _features;
        /// <summary>
        /// Parcel flavor written in the header. It is fixed at construction and defaults to
        /// ClientAttribute; a derived parcel can pass its own flavor through the protected
        /// constructor.
        /// </summary>
        readonly ParcelFlavor _flavor;

        // empty constructor used for custom clients
        internal PclClientAttribute()
            : this(ParcelFlavor.ClientAttribute)
        {
        }

        // For another parcel that is a list of self-defining items (PclClientConfig).
        protected PclClientAttribute(ParcelFlavor flavor)
        {
            _flavor = flavor;
            _features = new List<PclSelfDefining>(0);
        }

        public void AddFeature(PclSelfDefining feature)
        {
            _features.Add(feature);
        }

        public UInt32 Write(ParcelWriter writer)
        {
            UInt32 length = 0;

            // The body length is given as 0 here. BeginWrite and EndWrite bracket the feature
            // writes, and the returned total is the features' lengths plus EndWrite's result.
            Parcel parcel = new Parcel(ParcelHeader.Standard, _flavor, 0);

            parcel.BeginWrite(writer);

            foreach (var clientAttr in _features)
            {
                length += clientAttr.Write(writer);
            }

            length += parcel.EndWrite(writer);

            return length;
        }

        /// <summary>
        /// Gives an upper bound, since it adds each feature's maximum rather than its actual size
        /// to the empty-body header length; with no features only the header length is returned.
        /// </summary>
        public UInt32 GetMaxLength(ParcelWriter writer)
        {
            UInt32 totalLength = Parcel.GetLength(ParcelHeader.Standard, 0);

            foreach (PclSelfDefining feature in _features)
            {
                totalLength += feature.GetMaxLength(writer);
            }

            return totalLength;
        }
    }
}
