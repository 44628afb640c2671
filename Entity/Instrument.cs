/*
 * Defines three shared colour brushes and a plain instrument record. ColorHelper holds one static
 * brush per colour. Instrument copies its id, code, name and market id from a ProtoBody_Instrument
 * message.
 */
using System.Windows.Media;
using System.Windows;

using Common.Enum;
using Common.Struct;
using Common.Util;
using Common.Model;

namespace Entity
{
    public static class ColorHelper
    {
        /// <summary>
        /// All three colours are fully opaque (alpha 255), and each field is a single static
        /// instance, so every reader gets the same brush object.
        /// </summary>
        public static readonly SolidColorBrush Green = new SolidColorBrush(Color.FromArgb(255, 34, 255, 34));
        public static readonly SolidColorBrush Red = new SolidColorBrush(Color.FromArgb(255, 255, 34, 34));
        public static readonly SolidColorBrush Yellow = new SolidColorBrush(Color.FromArgb(255, 255, 255, 34));

    }
    public class Instrument
    {
        public int InstrumentId { get; set; }

        public string InstrumentCode { get; set; }

        public string InstrumentName { get; set; }

        public int MarketId { get; set; }

        public InstrumentInfo InstrumentInfo { get; set; }

        public Instrument()
        {

        }

        public Instrument(ProtoBody_Instrument obj)
        {
            InstrumentId = obj.instrumentId;
            InstrumentCode = obj.instrumentCode;
            InstrumentName = obj.instrumentName;
            MarketId = obj.marketId;
            // InstrumentInfo starts as a new empty object instead of coming from the message, so
            // it is never null after this constructor; the parameterless constructor leaves it
            // null.
            InstrumentInfo = new InstrumentInfo();
        }

        public void UpdateInstrumentInfo(InstrumentInfo instrumentInfo)
        {

        }
    }
}
