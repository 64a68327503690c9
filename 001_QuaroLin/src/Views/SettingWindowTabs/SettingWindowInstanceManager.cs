/*
 * Holds one shared SettingWindow reference in static state so that other views can reach it.
 * VersionUserControl reads it in its constructor, so Set must run first for that read to return a
 * window.
 */
namespace QuaroLin.Views.SettingWindowTabs
{
    public class SettingWindowInstanceManager
    {
        static object LockObject { get; } = new object();

        static SettingWindow Window { get; set; }

        public static SettingWindow Get()
        {
            // The lock covers only reading or writing the reference, not what callers do with the
            // window afterwards.
            lock (LockObject)
            {
                return Window;
            }
        }

        public static void Set(SettingWindow window)
        {
            lock (LockObject)
            {
                Window = window;
            }
        }

		public static void Clear()
		{
			lock(LockObject)
			{
				Window = null;
			}
		}
	}
}
