/*
 * A timed sale that lowers the price of a set of in-app purchase ids by a fraction. It is built
 * from backend sale info or from saved state. Its title and description are localized by sale
 * type. The saved state holds the type, the price drop, the id count and then each id, and
 * ReadState reads them back in that same order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IAPSale : TimedEvent {
    private string _saleType;
    private float _priceDrop;
    private HashSet<string> _iapIds;

    public IAPSale(IAPSaleInfo info) : base(string.Empty) {
        _saleType = info.saleType;
        _startTime = Utils.ParseDate(info.startDate);
        _endTime = Utils.ParseDate(info.endDate);
        _priceDrop = info.priceDrop;
        _iapIds = new HashSet<string>(info.iapIds);
    }

    public IAPSale(StateReader reader) : base(string.Empty) {
        ReadState(reader);
    }

    public override string GetDescription() {
        return Utils.GetLocalized(string.Format("IAPSale.{0}.Description", _saleType), priceDropPercent);
    }

    public override string GetTitle() {
        return Utils.GetLocalized(string.Format("IAPSale.{0}", _saleType));
    }

    public override bool Matches(TimedEvent other) {
        if (other is IAPSale) {
            IAPSale candidate = other as IAPSale;
            // Sales match when price drop, start time and id sequence agree, while sale type and
            // end time are ignored. SequenceEqual compares the ids in each set's enumeration
            // order.
            return _priceDrop == candidate._priceDrop &&
                _iapIds.SequenceEqual(candidate._iapIds) &&
                _startTime == candidate._startTime;
        } else {
            return false;
        }
    }

    public bool IsOnSale(string iapId) {
        return _iapIds.Contains(iapId);
    }

    public override void WriteState(ES2Writer writer) {
        base.WriteState(writer);
        writer.Write(_saleType);
        writer.Write(_priceDrop);
        writer.Write(_iapIds.Count);
        Utils.ForEach(_iapIds, id => writer.Write(id));
    }

    public override void ReadState(StateReader reader) {
        base.ReadState(reader);
        _saleType = reader.Read<string>();
        _priceDrop = reader.Read<float>();
        _iapIds = new HashSet<string>();
        // The count read first sets how many ids follow, and a count of 0 leaves the set empty.
        for (int i = reader.Read<int>(); i > 0; i--) {
            _iapIds.Add(reader.Read<string>());
        }
    }

    public float priceDrop {
        get { return _priceDrop; }
    }

    public int priceDropPercent {
        // For example, a price drop of 0.25 gives 25 and 0.333 rounds to 33.
        get { return Mathf.RoundToInt(_priceDrop * 100f); }
    }
}
