using System.Text;
using UnityEngine;

namespace Albenor.UI
{
    /// <summary>
    /// Text helpers of the screens.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// A time in seconds, rounded up to whole seconds, in the units asked for, joined by ':'.
        /// The largest unit shown takes what the larger ones would hold, the others have two digits:
        /// 3725 s gives "1:02:05" with hours, minutes and seconds, "3725" with seconds alone.
        /// </summary>
        public static string GetTimeStr(float time, bool showDay, bool showHour, bool showMinute, bool showSecond)
        {
            int left = time > 0f ? Mathf.CeilToInt(time) : 0;
            int[] sizes = { 86400, 3600, 60, 1 };
            bool[] shown = { showDay, showHour, showMinute, showSecond };
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sizes.Length; i++)
            {
                if (!shown[i])
                {
                    continue;
                }
                int count = left / sizes[i];
                left -= count * sizes[i];
                if (sb.Length > 0)
                {
                    sb.Append(':');
                    sb.Append(count.ToString("00"));
                }
                else
                {
                    sb.Append(count);
                }
            }
            return sb.ToString();
        }
    }
}
