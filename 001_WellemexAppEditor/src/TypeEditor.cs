namespace Wellemex.App.Editor
{
    /// <summary>
    /// Kinds of editor the application hosts.
    /// </summary>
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

    /// <summary>
    /// BlockStart and BlockEnd bracket a batch of changes.
    /// </summary>
    public enum ChangeAction
    {
        Started,
        Added,
        Modified,
        Deleted,
        BlockStart,
        BlockEnd
    }

    /// <summary>
    /// Hold is a separate state from Down.
    /// </summary>
    public enum ButtonState
    {
        None,
        Down,
        Up,
        Hold
    }
}
