namespace TcpTunnelManager.Translations.Properties
{
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx, the texts TranslationSource serves.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("TcpTunnelManager.Translations.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
    }
}
