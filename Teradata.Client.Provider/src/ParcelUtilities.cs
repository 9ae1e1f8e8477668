#if MONO
using System.Data.TeraClient;
#endif

namespace Teradata.Client.Provider
{
	internal class ParcelUtilities
	{
        public static readonly uint SPACE_FOR_LAST_PARCEL = 12;
        public static readonly uint SPACE_FOR_PARCEL = 8;

        /// <summary>
		/// Looks through each parameter to see if the param is a lob.
		/// </summary>
		/// <param name="teraTypes">Collection of terattypes</param>
		/// <returns></returns>
		public static bool LobExistsInParameterRow(TeraTypeBase[] teraTypes)
		{
			foreach (TeraTypeBase teraType in teraTypes)
			{
				if (teraType.IsDeferredLob || teraType.IsInLinedLob)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Resets each parameter in the row.
		/// </summary>
		/// <param name="teraTypes"></param>
		public static void RestoreParameters(TeraTypeBase[] teraTypes)
		{
			foreach(TeraTypeBase teraType in teraTypes)
			{
				teraType.Reset();
			}
		}


		/// <summary>
		/// if the each TeraType in teraTyeps is Redriveable, this allows for the TeraTypes to be redriven.
		/// </summary>
		/// <param name="teraTypes"></param>
		/// <returns></returns>
		public static bool RequestIsRedriveable(TeraTypeBase[] teraTypes)
		{
			bool teraTypesAreRedriveable = true; 
			foreach(TeraTypeBase teraType in teraTypes)
			{
				if(! teraType.IsRedriveable)
				{
					teraTypesAreRedriveable = false;
					break;
				}
			}

			return teraTypesAreRedriveable;
		}

        /// <summary>
        /// Create a maximum parameter row space (for each parameter row)for use in slob optimization
        /// </summary>
        /// <param name="numberOfTeraTypeRowsToProcess"></param>
        /// <param name="numberOfParametersInRow"></param>
        /// <returns></returns>
        public static uint CalculateParameterRowSpace(uint numberOfTeraTypeRowsToProcess, uint numberOfParametersInRow, uint minParameterRowSpace, uint maxBufferSpace)
		{
			uint paramRowSpace = maxBufferSpace / numberOfTeraTypeRowsToProcess;

			// Don't let the row space be smaller than the minimum allowed!
			paramRowSpace = paramRowSpace < minParameterRowSpace ? minParameterRowSpace : paramRowSpace; 
			paramRowSpace -= OverheadForMultiIndicData(numberOfParametersInRow);

			return paramRowSpace;
		}

		/// <summary>
		/// Calculate max length of start request parcels in advance before creating request parcels.
		/// </summary>
		/// <param name="numberOfParamPerRow"></param>
		/// <param name="commandTextSize"></param>
		/// <param name="includeMultipartIndicData"></param>
		/// <returns></returns>
		public static uint CalculateMaxByteLengthOfStartRequestParcels(uint numberOfParamPerRow, uint commandTextSize, bool includeMultipartIndicData)
		{
			uint lengthOfOptionsPayload = numberOfParamPerRow * 22;
                                        
            uint lengthOfStatementInfoParcel = new Parcel(ParcelHeader.Alternate, ParcelFlavor.StatementInfo, lengthOfOptionsPayload).Length;
            uint lengthOfStatementInfoEndParcel = new Parcel(ParcelHeader.Alternate, ParcelFlavor.StatementInfoEnd, 0).Length;
            uint lengthOfMultiRequestParcel = new Parcel(ParcelHeader.Alternate, ParcelFlavor.MultipartRequest, commandTextSize).Length;

            uint lengthOfOptionParcel = new Parcel(ParcelHeader.Alternate, ParcelFlavor.Options, 22).Length;
            uint maxLengthMulitIndicParcel = 0;

			if (includeMultipartIndicData)
			{
				maxLengthMulitIndicParcel = OverheadForMultiIndicData( numberOfParamPerRow )
					+ new Parcel(ParcelHeader.Alternate, ParcelFlavor.EndMultipartIndicData, 0).Length;
			}         
            uint testSize = lengthOfOptionParcel + lengthOfMultiRequestParcel + lengthOfStatementInfoParcel
                + lengthOfStatementInfoEndParcel + maxLengthMulitIndicParcel + SPACE_FOR_LAST_PARCEL + 52;

			return testSize;
		}


        /// <summary>
        /// This method returns the amount of space required for an overhead of a single parcel.  This is used
        /// to calculate the MIP:D parcel overhead.  The amount of overhead is the length of an empty
        /// MultipartIndicData parcel plus the length of the null indicator bits.
        /// </summary>
        /// <param name="numberOfParamPerRow">The number of parameters per row to calcuate the overhead. </param>
        /// <returns>The max length of a single parcel.</returns>
        public static uint OverheadForMultiIndicData(uint numberOfParamPerRow)
        {
            return new Parcel(ParcelHeader.Alternate, ParcelFlavor.MultipartIndicData, 0).Length +
                PclMultipartIndicData.CalculateNullIndicatorBits(numberOfParamPerRow);
        }
    }
}
