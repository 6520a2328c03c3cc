/*
 * Enums that the wrappers read by casting raw native memory or native results, so each member's
 * implicit value (counting from zero) depends on its order.
 */
namespace Wellemex.Wrappers.Alignments
{
    public enum DIMENSION_FIELD
    {
        kPk,

        kRadius,

        kParameter,

        kType
    }
}

namespace Wellemex.Wrappers.Alignments
{
    public enum DIMENSION_POSITION
    {
        kBefore,

        kInline,

        kAfter
    }
}

namespace Wellemex.Wrappers.Alignments
{
    public enum DIMENSION_SIZE
    {
        kShort,

        kLong,

        kSingularPoint
    }
}

namespace Wellemex.Wrappers.Alignments
{
    /// <summary>
    /// FastAlignmentAnalyzer.Type also casts a native result to this enum.
    /// </summary>
    public enum SEGMENT_TYPE
    {
        STRAIGHT_LINE,

        ARC_CURVE,

        CLOTHOID_CURVE,

        INVALID
    }
}
