/*
 * Holds the editor kinds and small state enums, where alias names share the value of an earlier
 * member.
 */
namespace Wellemex.App.Editor
{
    public enum TypeEditor
    {
        Profile,
        CrossSection,
        ProfileCloud,
        HorizontalAlignment,
        VerticalAlignment,
        QuickProfile,
        SuperElevation,
        PointCloudProfileAligner,
        TunnelCrossSection,
        // The names TypeEditorService switches on; the same editor kind keeps one value.
        LONGITUDINAL_PROFILE = Profile,
        /// <summary>
        /// Aliases are the same constant, so a switch cannot list both CrossSection and
        /// CROSS_SECTION as cases, and ToString may give either name.
        /// </summary>
        CROSS_SECTION = CrossSection,
        SECTION_CLOUD = ProfileCloud,
        BIM_HORIZONTAL_ALIGMENT = HorizontalAlignment,
        BIM_VERTICAL_ALIGMENT = VerticalAlignment,
        BIM_SUPERELEVATION = SuperElevation,
        /// <summary>
        /// Counting on from TunnelCrossSection (8), this is a new value, 9, and POINTS follows as
        /// 10.
        /// </summary>
        LONGITUDINAL_PROFILE_STANDALONE = TunnelCrossSection + 1,
        POINTS,
    }

    public enum HorizontalAlignmentType
    {
        Line,
        Curve,
        Clothoid
    }

    public enum LnsProfile
    {
        High,
        Low,
        Average
    }

    public enum ChangeAction
    {
        Started,
        Added,
        Modified,
        Deleted,
        BlockStart,
        BlockEnd
    }

    public enum ButtonState
    {
        None,
        Down,
        Up,
        Hold,
        // The edge states CanvasService's CadButton produces: a click ends with JustReleased.
        Released = None,
        /// <summary>
        /// Released equals None, so a released button and one never pressed carry the same value.
        /// </summary>
        JustPressed = Down,
        JustReleased = Up,
        StillPressed = Hold
    }
}
