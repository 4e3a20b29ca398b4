/*
 * Serializable sale data that keeps its dates as strings, which IAPSale parses into start and end
 * times.
 */
using System;

[Serializable]
public class IAPSaleInfo {
    public string saleType;
    public string startDate;
    public string endDate;
    public float priceDrop;
    public string[] iapIds;
}
