/*
 * Builds the request messages of a session protocol from parcels: each subclass adds its parcels
 * in BuildMessage, and the base class then sizes and writes them. The expected order is
 * BuildMessage, then MaxMessageSize, then WriteParcels, because MaxMessageSize sets
 * ControlDataLength and WriteParcels reads it to decide whether to reserve bytes. Parcels are
 * written in the order they were added. A control data parcel is only recognized when it was the
 * last one added. WriteParcels records the writer's final position as MessageLength.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// Base for all request messages; it holds the parcel list and the class, kind, request number
	/// and header shared by every subclass.
	/// </summary>
	internal abstract class WpMessage
	{
		/// <summary>
		/// Counter shared by every message instance; it is only advanced through Interlocked.
		/// </summary>
		private static int s_objectId = 0;

		/// <summary>
		/// Zero means no id has been handed out yet; the real id comes from the shared counter on
		/// first read.
		/// </summary>
		private int _objectId = 0;
		private List<IParcelWrite> _parcels;
		private uint _messageLength;
		private WpMessageClass _messageClass;
		private WpMessageKind _messageKind;
		private uint _requestNumber;
		private ParcelHeader _headerType;
		/// <summary>
		/// Set by MaxMessageSize from the trailing control data parcel, or 0 when there is none.
		/// </summary>
		private uint _controlDataLength;

		/// <summary>
		/// Ids follow the order in which messages are first read, not the order they were created:
		/// the first message whose id is read gets 1, the next gets 2.
		/// </summary>
		internal int ObjectId
		{
			get
			{
				if (_objectId == 0)
				{
					_objectId = Interlocked.Increment(ref s_objectId);
				}
				return _objectId;
			}
		}

		public WpMessage(WpMessageClass messageClass, WpMessageKind messageKind, ParcelHeader header, uint requestNumber)
		{
			_messageClass = messageClass;
			_messageKind = messageKind;
			_requestNumber = requestNumber;
			_headerType = header;

			_parcels = new List<IParcelWrite>();
		}

		/// <summary>
		/// Used by messages without a request number, which then carry 0.
		/// </summary>
		public WpMessage(WpMessageClass messageClass, WpMessageKind messageKind, ParcelHeader header)
			: this(messageClass, messageKind, header, 0)
		{
		}

		/// <summary>
		/// Each call appends parcels to the list, so it should run once per message instance.
		/// </summary>
		public abstract void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx);

		/// <summary>
		/// A null parcel is rejected with a traced ArgumentNullException before it can reach the
		/// list.
		/// </summary>
		protected void AddParcel(IParcelWrite pcl)
		{
			AssertNull(pcl, "pcl");
			_parcels.Add(pcl);
		}

		protected static void AssertNull(object obj, string name)
		{
			if (obj == null)
			{
				throw UtlTrace.TraceException(new ArgumentNullException(name));
			}
		}

		/// <summary>
		/// Only looks at the last parcel: an empty list, or a list ending in any other parcel,
		/// yields null even if a control data parcel appears earlier.
		/// </summary>
		protected PclControlData GetControlDataParcel()
		{
			PclControlData controlDataParcel = null;

			if ((_parcels != null) && (_parcels.Count >= 1) &&
				((_parcels[_parcels.Count - 1]) is PclControlData))
			{
				controlDataParcel = (PclControlData)(_parcels[_parcels.Count - 1]);
			}

			return controlDataParcel;
		}

		/// <summary>
		/// Defaults to 8, which allows the message to be fragmented; WpReconnectMessage overrides
		/// it with 1.
		/// </summary>
		public virtual byte LanHeaderByteVar
		{
			get
			{
				return 8; // A message can be fragmented by default.
			}
		}

		public uint MessageLength
		{
			get
			{
				return _messageLength;
			}
			protected set
			{
				_messageLength = value;
			}
		}

		public uint RequestNumber
		{
			get
			{
				return _requestNumber;
			}
		}

		public WpMessageClass MessageClass
		{
			get
			{
				return _messageClass;
			}
		}

		public WpMessageKind MessageKind
		{
			get
			{
				return _messageKind;
			}
		}

		public uint ControlDataLength
		{
			get
			{
				return _controlDataLength;
			}
			set
			{
				_controlDataLength = value;
			}
		}

		protected ParcelHeader ParcelHeader
		{
			get
			{
				return _headerType;
			}
		}

		/// <summary>
		/// Adds a fixed 62 bytes to each parcel's maximum length; for example, parcels of at most
		/// 100 and 40 bytes give 202. As a side effect it stores the control data parcel's maximum
		/// length in ControlDataLength, and that parcel's length is also counted in the sum.
		/// </summary>
		public virtual uint MaxMessageSize(ParcelWriter writer)
		{
			uint size = 62;


			ControlDataLength = GetControlDataParcel()?.GetMaxLength(writer) ?? 0;

			int nSize = _parcels.Count;

			for (int i = 0; i < nSize; i++)
			{
				size += _parcels[i].GetMaxLength(writer);
			}
			return size;
		}

		public virtual void WriteParcels(ParcelWriter writer)
		{
			// Nothing is reserved when there is no trailing control data parcel, or when
			// MaxMessageSize was not called first.
			if (ControlDataLength > 0)
			{
				// Need to reserve ControlData bytes first.
				writer.ReserveBytes((int)ControlDataLength);
			}

			// write parcels
			foreach (IParcelWrite currParcel in _parcels)
			{
				// If it is control data parcel
				if (currParcel is PclControlData)
				{
					// make sure there is no reserved bytes else PclControlData will fail
					writer.UnReserveAllBytes();
				}
				// Each parcel writes at the writer's current position, so list order is wire
				// order.
				currParcel.Write(writer);
			}

			// This is the writer's absolute position, so it also counts anything written before
			// this method ran.
			MessageLength = writer.Position;
		}
	}

	/// <summary>
	/// Sends an assign parcel, followed by an SSO request with trip count 0 only when
	/// authentication data was given.
	/// </summary>
	internal class WpAssignMessage : WpMessage
	{
		private readonly string _userId;
		private readonly byte[] _authData;
		private readonly byte _authMech;
		private readonly bool _eonResponseMode;


		public WpAssignMessage(ParcelHeader headerType, string userId, byte[] authData, byte authMech, bool eonResponseMode) :
			base(WpMessageClass.ReqClass, WpMessageKind.MsgAssign, headerType)
		{
			_userId = userId;
			_authData = authData;
			_authMech = authMech;
			_eonResponseMode = eonResponseMode;
		}

		/// <summary>
		/// Lets a subclass send the same parcels under a different message class and kind.
		/// </summary>
		public WpAssignMessage(ParcelHeader headerType, string userId, byte[] authData, byte authMech, bool eonResponseMode,
			WpMessageClass copClassRequest, WpMessageKind copKindAssign) :
			base(copClassRequest, copKindAssign, headerType)
		{
			_userId = userId;
			_authData = authData;
			_authMech = authMech;
			_eonResponseMode = eonResponseMode;
		}

		/// <summary>
		/// Leaves the auth data null, so BuildMessage adds only the assign parcel.
		/// </summary>
		public WpAssignMessage(ParcelHeader headerType, string userId) :
			base(WpMessageClass.ReqClass, WpMessageKind.MsgAssign, headerType)
		{
			_userId = userId;
		}

		public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx)
		{
			AddParcel(new PclAssign(_userId, _eonResponseMode));


			if (_authData != null)
			{
				AddParcel(new PclSsoRequest(ParcelHeader, 0, _authData, _authMech));
			}
		}
	}

	/// <summary>
	/// Sends the same parcels as an assign message under the reassign message kind.
	/// </summary>
	internal sealed class WpReassignMessage : WpAssignMessage
	{
		public WpReassignMessage(ParcelHeader headerType, string userId, byte[] authData,
												byte authMech, bool eonResponseMode) :
			base(headerType, userId, authData, authMech, eonResponseMode, WpMessageClass.ReqClass, WpMessageKind.MsgReAssign)
		{
		}
	}

	/// <summary>
	/// Sends a client config parcel listing the client's supported features, then a config parcel.
	/// </summary>
	internal sealed class WpConfigMessage : WpMessage
	{
		/// <summary>
		/// Read once for the whole process, since it is static readonly.
		/// </summary>
		private static readonly string _clientVersion = UtlVersion.TTUVersion;

		private readonly byte[] _pridevikVersion;
		private readonly Recovery _recovery;
		private readonly bool _negotiatingMechanisms;

		public WpConfigMessage(ParcelHeader headerType, byte[] pridevikVersion, Recovery recoveryOption, bool negotiatingMechanisms) :
			base(WpMessageClass.ReqClass, WpMessageKind.MsgConfig, headerType)
		{
			_pridevikVersion = pridevikVersion;
			_recovery = recoveryOption;
			_negotiatingMechanisms = negotiatingMechanisms;
		}

		public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx)
		{
			PclClientConfig clientConfigPcl = new PclClientConfig();

			// Add features
			clientConfigPcl.AddFeature(new PclFeaturePridevik(_pridevikVersion));
			clientConfigPcl.AddFeature(new PclFeatureClientVersion(_clientVersion));
			clientConfigPcl.AddFeature(new PclFeatureControlData());
			clientConfigPcl.AddFeature(new PclFeatureSecurityPolicy());
			clientConfigPcl.AddFeature(new PclFeatureEnhancedStatementStatus()); // indicates support for Enhanced Statement Status in the protocol

			// Both recovery features are advertised for every recovery setting except Off.
			if (_recovery != Recovery.Off)
			{
				clientConfigPcl.AddFeature(new PclFeatureRecoverableNetworkProtocol());
				clientConfigPcl.AddFeature(new PclFeatureRedrive()); // MSR V2 usage feature
			}

			if (_negotiatingMechanisms)
			{
				clientConfigPcl.AddFeature(new PclFeatureNegotiatingMechanism());
			}

			clientConfigPcl.AddFeature(new PclFeatureIdentityProvider());
			clientConfigPcl.AddFeature(new PclFeatureTls());

			// The client config parcel is added before the config parcel, so it is written first.
			AddParcel(clientConfigPcl);
			AddParcel(new PclConfig());
		}
	}

	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	internal sealed class WpAuthMethodsMessage : WpMessage
	{
		public WpAuthMethodsMessage(ParcelHeader headerType) :
			base(WpMessageClass.ReqClass, WpMessageKind.MsgAuthMethods, headerType)
		{
		}

		public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx)
		{
			AddParcel(new PclSsoAuthRequest());
		}
	}

	/// <summary>
	/// Wraps a single SSO request parcel that carries the caller's trip count.
	/// </summary>
	internal sealed class WpSsoMessage : WpMessage
	{
		private readonly PclSsoRequest _ssoRequestParcel;
		public WpSsoMessage(ParcelHeader headerType, ushort tripCount, byte[] authData, byte authMech) :
			base(WpMessageClass.ReqClass, WpMessageKind.MsgSso, headerType)
		{
			// Built once in the constructor, so each call to BuildMessage adds this same parcel
			// instance.
			_ssoRequestParcel = new PclSsoRequest(ParcelHeader, tripCount, authData, authMech);
		}

		public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx)
		{
			AddParcel(_ssoRequestParcel);
		}
	}

	/// <summary>
	/// Sends the logon, session options and connect parcels, then logon data and client attributes
	/// only when the database features in the session context allow them.
	/// </summary>
	internal sealed class WpConnectMessage : WpMessage
	{
		private readonly string _logonStr;
		private readonly WpLanHeader.WpTxMode _txMode;
		private readonly string _logonSource;
		private readonly ClientAttributeSource _clientAttributeSource;
		private readonly bool _eonResponseMode;
		private readonly Recovery _connectionStringRecovery;

		public WpConnectMessage(ParcelHeader headerType, string logonString, WpLanHeader.WpTxMode txMode, bool eonResponseMode,
			ClientAttributeSource clientAttributeSource, Recovery recovery) :
			base(WpMessageClass.ReqClass, WpMessageKind.MsgConnect, headerType)
		{
			_logonStr = logonString;
			_logonSource = clientAttributeSource.LogonSourceString();
			_txMode = txMode;
			_eonResponseMode = eonResponseMode;
			_clientAttributeSource = clientAttributeSource;
			_connectionStringRecovery = recovery;
		}

		public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx)
		{
			AddParcel(new PclLogon(_logonStr, _eonResponseMode));

			// The value stays 'N' whenever the database lacks the redrive feature, whatever the
			// connection string says. When it has the feature: Redrive gives 'Y', Default gives 0,
			// and Off or any other setting keeps 'N'.
			byte recoveryOption = 0x4E; //This is 'N' for set recovery off

			if (sessionCtx[WpSessionContext.DbsFeatures.Redrive])
			{
				if (_connectionStringRecovery == Recovery.Redrive)
				{
					recoveryOption = 0x59; //This is 'Y' to set recovery on
				}
				else if (_connectionStringRecovery == Recovery.Default) //connection string did not specify recovery, client will use the default setting
				{
					recoveryOption = 0; //if pcl option is not present the recovery option will be set to the default
				}
			}

			// Because this is true, the AND below reduces to the UseLocalCatalog session option.
			bool localCatalog = true;  // connecting sessions are using local catalogs

			AddParcel(new PclSessionOptions(_txMode, sessionCtx[WpSessionContext.DbsFeatures.EnhancedStatementStatus], recoveryOption,
				sessionCtx[WpSessionContext.DbsFeatures.VirtualSystemDictionary], sessionCtx[WpSessionContext.SessionOptions.UseLocalCatalog] & localCatalog));

			AddParcel(new PclConnect());

			if (sessionCtx[WpSessionContext.DbsFeatures.LogonSource])
			{
				AddParcel(new PclLogonData(_logonSource));
			}

			// Attributes are added in a fixed order: the common set, the Unity-only set when the
			// database reports it, and finally an empty terminator attribute, which must come
			// last.
			if (sessionCtx[WpSessionContext.DbsFeatures.ClientAttributes])
			{
				bool isUnity;

				isUnity = sessionCtx[WpSessionContext.DbsFeatures.UnityClientAttributes];

				PclClientAttribute pclClientAttribute = new PclClientAttribute();

				AddClientAttributesFeature(pclClientAttribute, isUnity);

				if (isUnity)
				{
					AddUnityClientAttributes(pclClientAttribute);
				}

				pclClientAttribute.AddFeature(new PclFeatureNonstringClientAttribute(
											  PclFeatureNonstringClientAttribute.AttributeId.Terminator, Array.Empty<byte>()));

				AddParcel(pclClientAttribute);
			}
		}

		/// <summary>
		/// The Unity and non-Unity paths differ only in the data source value sent: the client host
		/// name for Unity, the data source info otherwise. The other eight attributes are the same
		/// on both paths.
		/// </summary>
		private void AddClientAttributesFeature(PclClientAttribute pclClientAttribute, bool bUnity)
		{
			if (bUnity)
			{
				pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
									 PclFeatureStringClientAttribute.AttributeId.TeradataDataSourceInfo, _clientAttributeSource.ClientTdHostName));
			}
			else
			{
				pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
													PclFeatureStringClientAttribute.AttributeId.TeradataDataSourceInfo, _clientAttributeSource.TeradataDataSourceInfo));
			}

			pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
												PclFeatureStringClientAttribute.AttributeId.ProcessId, _clientAttributeSource.ProcessId));

			pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
											  PclFeatureStringClientAttribute.AttributeId.UserName, _clientAttributeSource.UserName));

			pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
											  PclFeatureStringClientAttribute.AttributeId.ProgramName, _clientAttributeSource.ProgramName));

			pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
											  PclFeatureStringClientAttribute.AttributeId.OperatingSystem, _clientAttributeSource.OperatingSystem));

			pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
										  PclFeatureStringClientAttribute.AttributeId.ClientInterfaceKind, _clientAttributeSource.ClientInterfaceKind));

			pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
										  PclFeatureStringClientAttribute.AttributeId.ClientInterfaceVersion, _clientAttributeSource.ClientInterfaceVersion));

			pclClientAttribute.AddFeature(new PclFeatureNonstringClientAttribute(
										  PclFeatureNonstringClientAttribute.AttributeId.KnownConfidentialityType, _clientAttributeSource.ConfidentialityType));

			pclClientAttribute.AddFeature(new PclFeatureStringClientAttribute(
										  PclFeatureStringClientAttribute.AttributeId.ClientAttributesExtended, _clientAttributeSource.ClientAttributesExtended));
		}

		/// <summary>
		/// Adds client and server address and port pairs, plus the suffixed name, on top of the
		/// common attributes.
		/// </summary>
		private void AddUnityClientAttributes(PclClientAttribute pclClientAttributeParcel)
		{
			pclClientAttributeParcel.AddFeature(new PclFeatureStringClientAttribute(
												PclFeatureStringClientAttribute.AttributeId.ClientIPAddress, _clientAttributeSource.ClientIPAddress));

			pclClientAttributeParcel.AddFeature(new PclFeatureNonstringClientAttribute(
												PclFeatureNonstringClientAttribute.AttributeId.ClientPortNumber, _clientAttributeSource.ClientPortNumber));

			pclClientAttributeParcel.AddFeature(new PclFeatureStringClientAttribute(
												PclFeatureStringClientAttribute.AttributeId.ServerIPAddress, _clientAttributeSource.ServerIPAddress));

			pclClientAttributeParcel.AddFeature(new PclFeatureNonstringClientAttribute(
												PclFeatureNonstringClientAttribute.AttributeId.ServerPortNumber, _clientAttributeSource.ServerPortNumber));

			pclClientAttributeParcel.AddFeature(new PclFeatureStringClientAttribute(
												PclFeatureStringClientAttribute.AttributeId.ClientCOPSuffixedName, _clientAttributeSource.ClientSuffixedCopName));
		}
	}

	/// <summary>
	/// Sends only a logon parcel, under the request number supplied by the caller instead of the
	/// default 0.
	/// </summary>
	internal sealed class WpReconnectMessage : WpMessage
	{
		private readonly string _logonStr;
		private readonly bool _eonResponseMode;

		public WpReconnectMessage(ParcelHeader headerType, string logonString, bool eonResponseMode, uint requestNumber) :
			base(WpMessageClass.ReqClass, WpMessageKind.MsgReConnect, headerType, requestNumber)
		{
			_logonStr = logonString;
			_eonResponseMode = eonResponseMode;
		}

		/// <summary>
		/// Returns 1 instead of the base value of 8.
		/// </summary>
		public override byte LanHeaderByteVar
		{
			get
			{
				return 0x01;
			}
		}

		public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx)
		{
			AddParcel(new PclLogon(_logonStr, _eonResponseMode));
		}
	}

	/// <summary>
	/// Sends a single logoff parcel built from this message's parcel header.
	/// </summary>
	internal sealed class WpLogoffMessage : WpMessage
	{
		public WpLogoffMessage(ParcelHeader headerType) :
			base(WpMessageClass.ReqClass, WpMessageKind.MsgLogoff, headerType)
		{
		}

		public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx)
		{
			AddParcel(new PclLogoff(ParcelHeader));
		}
	}
}
