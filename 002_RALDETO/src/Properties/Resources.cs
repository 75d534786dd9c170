/*
 * Gives typed access to the bitmaps stored in the assembly's Resources resources, loading each one
 * by name through one shared ResourceManager.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace RALDETO.Properties
{
    /// <summary>
    /// 画面の画像リソース（Resources.resx）
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first access and reused for every later lookup.
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("RALDETO.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap TS500上部タブ_件数モニタ
        {
            // GetObject returns null when the name is absent, and the cast then yields null;
            // InvariantCulture makes the lookup use the neutral resources.
            get { return (Bitmap)ResourceManager.GetObject("TS500上部タブ_件数モニタ", CultureInfo.InvariantCulture); }
        }

        internal static Bitmap TS500上部タブ_回線モニタ02
        {
            get { return (Bitmap)ResourceManager.GetObject("TS500上部タブ_回線モニタ02", CultureInfo.InvariantCulture); }
        }

        internal static Bitmap TS500上部タブ_回線モニタ03
        {
            get { return (Bitmap)ResourceManager.GetObject("TS500上部タブ_回線モニタ03", CultureInfo.InvariantCulture); }
        }

        internal static Bitmap TS500最上部帯
        {
            get { return (Bitmap)ResourceManager.GetObject("TS500最上部帯", CultureInfo.InvariantCulture); }
        }
    }
}
