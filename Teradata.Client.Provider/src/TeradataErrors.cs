/*
 * Names numeric error codes so they can be tested by meaning rather than by number.
 */
namespace Teradata.Client.Provider
{
  internal enum TeradataErrors
  {
    UserIdPasswordOrAccountIsInvalid = 8017,
    UserPasswordExpired = 3032,
    UserPasswordInvalid = 3003,
    /// <summary>
    /// Three overflow members carry distinct codes, so each gets its number in its name.
    /// </summary>
    ResponseBufferOverFlow3115 = 3115,
    ResponseBufferOverFlow3116 = 3116,
    ResponseBufferOverFlow3177 = 3177,
    SessionAborted = 3134,
    DatabaseDoesNotExist = 3802,
    EncryptionNotSupported = 8045,
    ConcreteSteps = 3714,
    UserGeneratedAbort = 3514,
    NetworkDisconnectDuringLobTransfer = 9705,
    MessageViolatedSecurityPolicy = 8056
  };
}
