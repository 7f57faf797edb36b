/*
 * Finds an environment in a Solid Edge environments collection by exact, case-sensitive name,
 * returning the first match or null when none matches.
 */
using SolidEdgeFramework_VALRETIA;
using SolidEdgePart_VALRETIA;
using SolidEdgeConstants_VALRETIA;
using SolidEdgeFrameworkSupport_VALRETIA;

using VALRETIA.Framework.Text;
using VALRETIA.SolidEdge;

namespace VALRETIA.SETool_CamModeler
{
    static class EnvironmentExtensions
    {
        internal static SolidEdgeFramework_VALRETIA.Environment LookupByName(this SolidEdgeFramework_VALRETIA.Environments environments, string Name)
        {
            // The collection is indexed from 1 to Count inclusive.
            for (int i = 1; i <= environments.Count; ++i)
            {
                SolidEdgeFramework_VALRETIA.Environment environment = environments.Item(i);
                if (environment.Name.Equals(Name))
                {
                    return environment;
                }
            }
            return null;
        }

    }

}
