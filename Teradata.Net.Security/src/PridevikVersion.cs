/*
 * Exposes the executing assembly's version, read once when the type initializes.
 */
using System;
using System.Reflection;

namespace Teradata.Net.Security
{
    public static class PridevikVersion
    {
        public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;        
    }
}
