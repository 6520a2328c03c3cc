namespace TcpTunnelManager.Core.Formats
{
    /// <summary>
    /// Kinds of entity an import format lists. The importers name them in their own words: the
    /// project's names (ENTITY_*), the LandXML importer's and the TXL importer's share one value
    /// for the same thing.
    /// </summary>
    public enum ENTITY_TYPE
    {
        UNKNOWN = 0,

        ENTITY_ALIGNMENT = 1,
        HORZ_ALIGN = ENTITY_ALIGNMENT,
        ALIGNMENT = ENTITY_ALIGNMENT,

        ENTITY_VERTICAL_ALIGNMENT = 2,
        VERT_ALIGN = ENTITY_VERTICAL_ALIGNMENT,
        PROFILE = ENTITY_VERTICAL_ALIGNMENT,

        ENTITY_TEMPLATES = 3,
        SECTIONS = ENTITY_TEMPLATES,

        ENTITY_ADVANCED_CONFIG = 4,
        COORDINATE_OFFSET = 5,
        TUNNEL = 6,
        TUNNEL_HW = 7,
        SURF = 8,
        SURF_FACTORY = 9,
        HORIZONTAL_GEOMETRY = 10,
        VERTICAL_GEOMETRY = 11,
    }
}
