// TdAsyncResult (Common/TdAsyncResult.cs) lives in Teradata.Client.Provider.Common and is used
// unqualified throughout the provider.
global using Teradata.Client.Provider.Common;
