namespace Teradata.Client.Provider
{
    /// <summary>
    ///     Get method to extract non subclassed primitive data types of TdDecimal, TdDate, TdTime, TdTimestamp,
    ///     TimestampWithTimeZone, TimeWithTimeZone, TdNumber from IDataReader ordinal fetches.
    /// </summary>
    /// <typeparam name="T">parameter class type</typeparam>
    internal interface IGetFieldValue<T>
    {
        /// <summary>
        ///     Gets the enhanced type of primitive data type
        /// </summary>
        /// <param name="columnIndex">index of column</param>
        /// <returns>Teradata types</returns>
        T GetFieldValue(uint columnIndex);
    }
}
