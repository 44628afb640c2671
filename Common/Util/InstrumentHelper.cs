/*
 * Converts futures contract codes between two forms. The short form ends in a month letter and a
 * single year digit. The long form has a space, a two-digit year and a two-digit month. The decade
 * digit comes from the system clock when converting to the long form and is dropped when
 * converting back.
 */
using System;

namespace Common.Util
{
    /// <summary>
    /// 合约工具类
    /// </summary>
    public static class InstrumentHelper
    {
        public static string SPCodeToNCName(string SpCode)
        {
            string ncName = "";
            // Codes shorter than four characters return an empty string.
            if (SpCode.Length < 4)
            {
                return ncName;
            }
            string varName = SpCode.Substring(0, SpCode.Length - 2);
            ncName += varName;
            ncName += " ";
            string monthCode = SpCode.Substring(SpCode.Length - 2, 1);
            string yearCode = SpCode.Substring(SpCode.Length - 1, 1);
            string systemYear = System.DateTime.Now.Year.ToString();
            string systemYear2 = systemYear.Substring(systemYear.Length - 2, 1);

            // If the current year's tens digit is 2, CLZ5 becomes CL plus a space, then 25 from
            // the decade digit and the year digit, then 12 for Z: CL 2512.
            ncName = ncName + systemYear2 + yearCode;
            if (monthCode != null)
            {
                // Month letters F, G, H, J, K, M, N, Q, U, V, X and Z map to 01 through 12; any
                // other letter appends nothing, leaving the name without a month.
                switch (monthCode)
                {
                    case "F":
                        ncName += "01";

                        break;
                    case "G":
                        ncName += "02";

                        break;
                    case "H":
                        ncName += "03";

                        break;
                    case "J":
                        ncName += "04";

                        break;
                    case "K":
                        ncName += "05";

                        break;
                    case "M":
                        ncName += "06";

                        break;
                    case "N":
                        ncName += "07";

                        break;
                    case "Q":
                        ncName += "08";

                        break;
                    case "U":
                        ncName += "09";

                        break;
                    case "V":
                        ncName += "10";

                        break;
                    case "X":
                        ncName += "11";

                        break;
                    case "Z":
                        ncName += "12";

                        break;
                }

            }


            return ncName;
        }

        public static string NCNameToSPCode(string NCName)
        {
            // Names shorter than six characters return an empty string.
            if (NCName.Length < 6)
            {
                return "";
            }
            string spCode = "";
            // The last five characters, a space plus four digits, are cut off to leave the prefix;
            // CL 2512 keeps CL, takes 5 as the year digit and 12 as the month, and becomes CLZ5.
            spCode += NCName.Substring(0, NCName.Length - 5);

            string yearCode = NCName.Substring(NCName.Length - 3, 1);
            string monthCode = NCName.Substring(NCName.Length - 2, 2);
            // An unrecognized month pair adds no letter, so the year digit follows the prefix
            // directly.
            switch (monthCode)
            {
                case "01":
                    spCode += "F";

                    break;
                case "02":
                    spCode += "G";

                    break;
                case "03":
                    spCode += "H";

                    break;
                case "04":
                    spCode += "J";

                    break;
                case "05":
                    spCode += "K";

                    break;
                case "06":
                    spCode += "M";

                    break;
                case "07":
                    spCode += "N";

                    break;
                case "08":
                    spCode += "Q";

                    break;
                case "09":
                    spCode += "U";

                    break;
                case "10":
                    spCode += "V";

                    break;
                case "11":
                    spCode += "X";

                    break;
                case "12":
                    spCode += "Z";

                    break;
            }

            spCode += yearCode;

            return spCode;
        }
    }
}
