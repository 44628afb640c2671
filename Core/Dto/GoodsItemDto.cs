/*
 * Pairs a goods item id with its display name; no logic.
 */
namespace Core.Dto
{
    public class GoodsItemDto
    {
        public int GoodsItemId { get; set; }
        public string GoodsItemName { get; set; }
    }
}
