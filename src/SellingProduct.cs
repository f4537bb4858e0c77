/*
 * Serializable sales record for one phone: publicity spend, discount, units sold, profit, and
 * counts by discount and week.
 */
using ToolBox.Serialization;

[System.Serializable]
public class SellingProduct
{
    public PhoneData phoneData;
    public int publicityExpense;
    public int discountDays;
    public long currentSoldCnt;
    public long totalProfit;
    public int soldDays;

    public float discount=1;
    public long[] totalSellCntByDiscount = new long[11];
    public int[] soldCntByWeek=new int[10];
}
