using TcpTunnelManager.Translations;

namespace TcpTunnelManager.Core.Formats
{
    /// <summary>
    /// One entity found in a source file; ImporterMetadata is what its importer needs to find it again.
    /// </summary>
    public class EntityData
    {
        public string Name;
        public ENTITY_TYPE Type;
        public bool Unsupported;
        public object ImporterMetadata;

        public static string TypeToString(ENTITY_TYPE type)
        {
            return TranslationSource.Instance["EntityType_" + (int)type];
        }

        /// <summary>
        /// Extension, with its dot, of the file an entity of this type is imported into.
        /// </summary>
        public static string FileExtOfType(ENTITY_TYPE type)
        {
            switch (type)
            {
                case ENTITY_TYPE.ENTITY_ALIGNMENT: return ".eje";
                case ENTITY_TYPE.ENTITY_VERTICAL_ALIGNMENT: return ".ras";
                case ENTITY_TYPE.ENTITY_TEMPLATES: return ".tnl";
                case ENTITY_TYPE.ENTITY_ADVANCED_CONFIG: return ".adv";
                case ENTITY_TYPE.COORDINATE_OFFSET: return ".asg";
                default: return string.Empty;
            }
        }
    }
}
