/*
 * Builds a pay record for one video from a ContentBuy response. It takes the first data item whose
 * type is "0" and converts its period unit, its period and the response's server time string.
 * Prices are kept as the text the response gave, except VipPrice, which is converted with
 * ToString.
 */
using System;
using System.Linq;
using System.Globalization;
using ValleTra;
using static ValleTra.DordatorVideo;

public class PsPayInfo
{
    private const string TAG = "PsPayInfo";

    /// <summary>影片标识符</summary>
    public long QpId;
    /// <summary>购买档余标识符</summary>
    public string Code;
    /// <summary>周期时间长度</summary>
    public float Period;
    /// <summary>周期时间单位</summary>
    public PayPeriodUnit PeriodUnit;
    /// <summary>正常购买价格，单位：元</summary>
    public string Price;
    /// <summary>VIP价格，单位：元</summary>
    public string VipPrice;
    /// <summary>半价价格，单位：元</summary>
    public string HalfPrice;
    /// <summary>原价价格，单位：元</summary>
    public string OriginPrice;
    /// <summary>折扣价格，单位：元</summary>
    public string DiscountPrice;
    /// <summary>服务器当前时间</summary>
    public DateTime ServerTime;

    public DateTime CachedTime { get; private set; }

    /// <summary>
    /// Returns null, with an error logged, when the response or its data is missing or when no item
    /// has type "0". CachedTime records the local time of creation.
    /// </summary>
    public static PsPayInfo Create(long qpId, ContentBuy contentBuy)
    {
        if (contentBuy == null || contentBuy.data == null)
        {
            DordatorLog.LogError(TAG, "contentBuy is null or contentBuy.data is null");
            return null;
        }

        contentBuyItem item = contentBuy.data.FirstOrDefault(xItem => xItem.type == "0");

        if (item == null)
        {
            DordatorLog.LogError(TAG, "no data.type equals '0'");
            return null;
        }

        PsPayInfo payInfo = new PsPayInfo()
        {
            QpId = qpId,
            Code = item.code,
            PeriodUnit = ParsePeriodUnit(item.periodUnit),
            Price = item.price,
            HalfPrice = item.halfPrice,
            OriginPrice = item.originPrice,
            DiscountPrice = item.discountPrice,
            VipPrice = item.vipPrice.ToString(),
            ServerTime = ParseServerTime(contentBuy.serverTime),
            CachedTime = DateTime.Now
        };
        // Period is set after the initializer because TryParse needs an out target; unparsable
        // text leaves it at 0.
        Single.TryParse(item.period, out payInfo.Period);

        return payInfo;
    }

    /// <summary>
    /// Maps "1" to Day, "2" to Month and "3" to Hour; anything else, null included, gives Invalid.
    /// </summary>
    private static PayPeriodUnit ParsePeriodUnit(string periodUnit)
    {
        PayPeriodUnit ret;
        if ("1".Equals(periodUnit))
        {
            ret = PayPeriodUnit.Day;
        }
        else if ("2".Equals(periodUnit))
        {
            ret = PayPeriodUnit.Month;
        }
        else if ("3".Equals(periodUnit))
        {
            ret = PayPeriodUnit.Hour;
        }
        else
        {
            ret = PayPeriodUnit.Invalid;
        }
        return ret;
    }

    private static DateTime ParseServerTime(string serverTime)
    {
        DateTime ret;
        // Null, or text that does not match yyyy-MM-dd HH:mm:ss exactly, leaves ret at
        // default(DateTime), which is DateTime.MinValue.
        bool flag = DateTime.TryParseExact(serverTime, "yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out ret);
        return ret;
    }
}
