/*
 * Keeps one shared, replaceable FontManager that holds the quote list font settings and the quote
 * detail font settings. Init passes the reset of out-of-range sizes on to each of these two
 * objects in turn.
 */
namespace IxreTo.Core
{
    /// <summary>
    /// 报价列表与报价详情的字体大小设置(保存在UserFont.dll)
    /// </summary>
    public class FontManager
    {
        public static FontManager Instance { get; set; } = new FontManager();

        public QuoteListFont QuoteListFont { get; set; } = new QuoteListFont();

        public QuoteDetailFont QuoteDetailFont { get; set; } = new QuoteDetailFont();

        /// <summary>
        /// 超出范围的字体大小恢复默认
        /// </summary>
        public void Init()
        {
            QuoteListFont.Init();
            QuoteDetailFont.Init();
        }
    }
}
