/*
 * One tick with time, price, volume and a brush; PriceStr formats Price through a format string
 * fixed at construction, so "F2" turns 3.1 into "3.10".
 */
using System;
using System.Windows.Media;

namespace Entity
{
    public class TickSequence : PropertyChangedBase
    {
        private string _priceFormat;
        
        public DateTime Time { get; set; }
        public double Price { get; set; }
        public int Volume { get; set; }

        public string PriceStr
        {
            get { return Price.ToString(_priceFormat); }
        }
        
        public Brush PriceColor { get; set; }
        public TickSequence(string pricFormat)
        {
            _priceFormat = pricFormat;
        }
    }
}
