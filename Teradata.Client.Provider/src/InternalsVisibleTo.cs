// The assemblies that use the provider's internal classes: the stand-in database server (stubs/StandInServer),
// which speaks the wire protocol with the provider's own header, parcel and type classes, and the tests.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("StandInServer")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Security.Tests")]
