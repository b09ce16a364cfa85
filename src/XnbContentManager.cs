using System;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace artbook_fna
{
    /// <summary>
    /// Loads prebuilt .xnb files from RootDirectory under the working directory. An asset name may
    /// end in ".xnb" and may use backslashes, as the pages write them.
    /// </summary>
    public class XnbContentManager : ContentManager
    {
        public XnbContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
        }

        protected override Stream OpenStream(string assetName)
        {
            if (assetName.EndsWith(".xnb", StringComparison.OrdinalIgnoreCase))
            {
                assetName = assetName.Substring(0, assetName.Length - 4);
            }
            string path = Path.Combine(RootDirectory, assetName + ".xnb").Replace('\\', '/');
            return File.OpenRead(path);
        }
    }
}
