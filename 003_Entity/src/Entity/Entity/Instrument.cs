/*
 * Holds one tradable instrument's id, short code, full name and market id, and converts them to
 * and from the ProtoBody_Instrument struct; both directions copy the same four fields, and
 * InstrumentInfo is never part of the struct.
 */
using Common.Struct;
using Common.Util;

namespace Entity
{
    public class Instrument
    {
        //商品交易品种
        public int InstrumentId { get; set; }

        //商品交易品种简称
        public string InstrumentCode { get; set; }

        //商品交易品种全称
        public string InstrumentName { get; set; }

        //商品交易品种对应市场id
        public int MarketId { get; set; }

        public InstrumentInfo InstrumentInfo { get; set; }

        public Instrument()
        { }

        public Instrument(ProtoBody_Instrument obj)
        {
            InstrumentId = obj.instrumentId;
            InstrumentCode = obj.instrumentCode;
            InstrumentName = obj.instrumentName;
            MarketId = obj.marketId;
            // The struct carries no instrument details, so each converted instrument starts with a
            // fresh, empty InstrumentInfo.
            InstrumentInfo = new InstrumentInfo();
        }

        public ProtoBody_Instrument ToStruct()
        {
            return new ProtoBody_Instrument()
            {
                instrumentId = InstrumentId,
                instrumentCode = InstrumentCode,
                instrumentName = InstrumentName,
                marketId = (ushort)MarketId,
            };
        }


        public void UpdateInstrumentInfo(InstrumentInfo instrumentInfo)
        {
        }
    }
}
