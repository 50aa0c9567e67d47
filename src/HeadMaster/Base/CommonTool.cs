using System.Globalization;

namespace HeadMaster.Base
{
    /// <summary>
    /// 通用工具
    /// </summary>
    public static class CommonTool
    {
        /// <summary>
        /// 数值转中文单位文本: from 1亿 up the value is shown in 亿, from 1万 up in 万, below that
        /// as it is; at most two decimals, trailing zeros dropped (12345 → 1.23万, 250000000 → 2.5亿,
        /// 980 → 980, -15000 → -1.5万).
        /// </summary>
        public static string ValueToCStr(double value)
        {
            double abs = value < 0 ? -value : value;
            if (abs >= 100000000)
            {
                return (value / 100000000).ToString("0.##", CultureInfo.InvariantCulture) + "亿";
            }
            if (abs >= 10000)
            {
                return (value / 10000).ToString("0.##", CultureInfo.InvariantCulture) + "万";
            }
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
