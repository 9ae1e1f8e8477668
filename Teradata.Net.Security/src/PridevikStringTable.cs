#region Using

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

#endregion

namespace Teradata.Net.Security
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    internal class PridevikStringTable
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal PridevikStringTable()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Teradata.Net.Security.PridevikStringTable", typeof(PridevikStringTable).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string PRIDEVIK_ERR_CANT_GET_OIDDER => ResourceManager.GetString("PRIDEVIK_ERR_CANT_GET_OIDDER", resourceCulture);

        internal static string PRIDEVIK_ERR_CANT_GET_OIDDER_NUM => ResourceManager.GetString("PRIDEVIK_ERR_CANT_GET_OIDDER_NUM", resourceCulture);

        internal static string PRIDEVIK_ERR_CFG_NO_AVAIL_MEC => ResourceManager.GetString("PRIDEVIK_ERR_CFG_NO_AVAIL_MEC", resourceCulture);

        internal static string PRIDEVIK_ERR_CFG_NO_AVAIL_MEC_NUM => ResourceManager.GetString("PRIDEVIK_ERR_CFG_NO_AVAIL_MEC_NUM", resourceCulture);

        internal static string PRIDEVIK_ERR_OIDDER_BAD_VALUE => ResourceManager.GetString("PRIDEVIK_ERR_OIDDER_BAD_VALUE", resourceCulture);

        internal static string PRIDEVIK_ERR_OIDDER_BAD_VALUE_NUM => ResourceManager.GetString("PRIDEVIK_ERR_OIDDER_BAD_VALUE_NUM", resourceCulture);
    }
}
