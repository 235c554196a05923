/*
 * Hands out the bitmaps embedded under Resources.resx, fetched by name through one shared resource
 * manager.
 */
using System.Drawing;
using System.Resources;

namespace JalriVan.Properties
{
    /// <summary>
    /// The images of Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager =
            new ResourceManager("JalriVan.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap VELSATO_Left_SharpSetup
        {
            // GetObject yields null for an unknown name, so a renamed resource gives a null image
            // here.
            get { return (Bitmap)resourceManager.GetObject("VELSATO_Left_SharpSetup"); }
        }
    }
}
