/*
 * The two outcomes a check can report for one item.
 */
namespace Rendatix.AppDevKit.UpdateCheck.Models
{
    public enum UpdateCheckResultType
    {
        UpdateExists,
        UpdateDoesnotExist,
    }
}
