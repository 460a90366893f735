namespace ExpoM_ELF_Utility.Properties
{
    /// <summary>
    /// Strongly typed access to the images in Resources.resx (the battery icons).
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("ExpoM_ELF_Utility.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap bat_100 { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("bat_100"); } }
        internal static System.Drawing.Bitmap bat_75 { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("bat_75"); } }
        internal static System.Drawing.Bitmap bat_50 { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("bat_50"); } }
        internal static System.Drawing.Bitmap bat_low { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("bat_low"); } }
    }
}
