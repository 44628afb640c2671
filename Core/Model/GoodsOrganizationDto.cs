/*
 * Links a goods to an organization setting. MinimumDeposit is nullable, so an absent value stays
 * null instead of reading as 0.
 */
using System;

namespace Core.Model
{
    public class GoodsOrganizationDto
    {
        #region GoodsOrganization
        public int GoodsId { get; set; }
        public string GoodsCode { get; set; }
        public string GoodsItemIdStr { get; set; }
        public Double? MinimumDeposit { get; set; }
        #endregion
    }
}
