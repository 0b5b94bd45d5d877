/*
 * Serves files under ~/App_Resource/ from manifest resources of assemblies in the bin folder, and
 * passes every other path to the previously registered provider. The second path segment names the
 * assembly file and the third names the resource: ~/App_Resource/Lib.dll/Ns.Page.aspx loads
 * bin/Lib.dll and opens resource Ns.Page.aspx.
 */
using System;
using System.Collections.Generic;
using System.Web.Hosting;
using System.IO;
using System.Web.Configuration;
using System.Web;

namespace WelviRa.TimeControlledLinkCollection.PluginLoader
{
    public class AssemblyResourceProvider : VirtualPathProvider
    {
        public AssemblyResourceProvider()
        {
        }

        bool IsAppResourcePath(String virtualPath)
        {
            String checkPath = VirtualPathUtility.ToAppRelative(virtualPath);
            // The comparison ignores case, so ~/app_resource/ matches too.
            return checkPath.StartsWith("~/App_Resource/", StringComparison.InvariantCultureIgnoreCase);
        }

        public override Boolean FileExists(String virtualPath)
        {
            // Any App_Resource path reports as existing even if the assembly or resource is
            // absent; a missing one shows up only when the file is opened.
            return (IsAppResourcePath(virtualPath)) || base.FileExists(virtualPath);
        }

        public override VirtualFile GetFile(String virtualPath)
        {
            if (IsAppResourcePath(virtualPath))
            {
                return new AssemblyResourceVirtualFile(virtualPath);
            }
            else
            {
                return base.GetFile(virtualPath);
            }
        }

        public override System.Web.Caching.CacheDependency GetCacheDependency(string virtualPath, System.Collections.IEnumerable virtualPathDependencies, DateTime utcStart)
        {
            if (IsAppResourcePath(virtualPath))
            {
                // Returns no cache dependency, since there is no file on disk whose changes could
                // be watched.
                return null;
            }
            else
            {
                return base.GetCacheDependency(virtualPath, virtualPathDependencies, utcStart);
            }
        }

    }

    class AssemblyResourceVirtualFile : VirtualFile
    {
        private string path;

        public AssemblyResourceVirtualFile(string virtualPath)
            : base(virtualPath)
        {
            // The path is kept app-relative so that the split in Open gets ~ as its first part.
            path = VirtualPathUtility.ToAppRelative(virtualPath);
        }

        public override Stream Open()
        {
            // ~/app_resource/assemblyname/resourcename
            // 0      1           2            3

            String[] parts = path.Split(new char[]{'/'});
            
            // Paths with fewer than four parts raise an index exception here, and parts after the
            // fourth are ignored.
            String assemblyPart = parts[2];
            
            String resourcePart = parts[3];

            String binDirectory = Path.GetFullPath(HttpRuntime.BinDirectory);
            // The trailing separator makes the prefix check below reject sibling folders whose
            // names merely start with the bin folder's name.
            if (!binDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                binDirectory += Path.DirectorySeparatorChar;
            }

            // Relative segments are resolved first, so a name like ..\x.dll lands outside bin and
            // is refused.
            assemblyPart = Path.GetFullPath(Path.Combine(binDirectory, assemblyPart));

            if (!assemblyPart.StartsWith(binDirectory, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var assembly = System.Reflection.Assembly.LoadFile(assemblyPart);

            if (assembly != null)
            {
                // Returns null when the assembly holds no resource by that name.
                return assembly.GetManifestResourceStream(resourcePart);
            }
            return null;

        }

    }
}
