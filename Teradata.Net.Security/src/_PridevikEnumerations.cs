/*
 * Defines severity codes from Success, 0, to Error, 3, and facility codes 0 to 5 for where a
 * condition arose.
 */
namespace Teradata.Net.Security
{
    public enum PridevikSeverityCode
    {
        Success = 0,
        Information = 1,
        Warning = 2,
        Error = 3
    }


    public enum PridevikFacilityCode
    {
        LoadPridevik = 0,
        Pridevik = 1,
        Gss = 2,
        Mechanism = 3,
        Algorithm = 4,
        DotNet = 5

    }
}
