namespace QuaroLin.Models.WindowMessage
{
    /// <summary>
    /// What a window message from another process asks of the running program (carried in wParam).
    /// </summary>
    public enum ProcessOperation
    {
        OpenSettingDialog = 1,
        Kill = 2,
    }
}
