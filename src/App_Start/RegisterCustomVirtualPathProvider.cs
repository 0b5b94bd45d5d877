/*
 * Registers AssemblyResourceProvider with the hosting environment; this must run before any
 * ~/App_Resource/ path is requested.
 */
using System.Web;
using System.Web.Hosting;

[assembly: PreApplicationStartMethod(typeof(WelviRa.TimeControlledLinkCollection.App_Start.RegisterCustomVirtualPathProvider), "Start")]

namespace WelviRa.TimeControlledLinkCollection.App_Start
{
    public static class RegisterCustomVirtualPathProvider
    {
        public static void Start()
        {
            HostingEnvironment.RegisterVirtualPathProvider(new PluginLoader.AssemblyResourceProvider());
        }
    }
}
