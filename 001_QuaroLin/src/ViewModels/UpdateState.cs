namespace QuaroLin.ViewModels
{
    /// <summary>
    /// What the version tab shows about updates: nothing, a new version to install, or an update just installed.
    /// </summary>
    public enum UpdateState
    {
        None,
        NeedToUpdate,
        UpdatedNow,
    }
}
