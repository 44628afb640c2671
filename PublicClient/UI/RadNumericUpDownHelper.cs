/*
 * Extension methods that set a RadNumericUpDown's step and number of decimal places from an
 * instrument, and read its value back as a price, as text or as a volume.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls;
using Entity;

namespace PublicClient.UI
{
    public static class RadNumericUpDownHelper
    {
        public static void SetConstraint(this RadNumericUpDown rnud,InstrumentBaseInfo instrument)
        {
            // With no instrument only the decimal places are reset to 0, and LargeChange and
            // SmallChange keep their previous values.
            if (instrument == null)
            {
                rnud.NumberDecimalDigits = 0;
            }
            else
            {
                rnud.LargeChange = instrument.TickSize;
                rnud.SmallChange = instrument.TickSize;
                rnud.NumberDecimalDigits = instrument.Precision;
            }
        }

        public static double GetPrice(this RadNumericUpDown rnud)
        {
            // A null value reads as 0, and any other value is rounded to the number of decimals
            // shown, so 12.3456 with 2 digits gives 12.35.
            return Math.Round(rnud.Value.GetValueOrDefault(), rnud.NumberDecimalDigits);
        }
        public static string GetPriceStr(this RadNumericUpDown rnud)
        {
            return rnud.ContentText;
        }
        public static int GetVolume(this RadNumericUpDown rnud)
        {
            // The cast truncates toward zero, so 3.9 gives 3, and a null value gives 0.
            return (int)rnud.Value.GetValueOrDefault();
        }
    }
}
