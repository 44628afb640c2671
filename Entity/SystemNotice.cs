/*
 * Notice record whose Time is kept as text.
 */
namespace Entity
{
    /// <summary>
    /// 系统公告
    /// </summary>
    public class SystemNotice
    {
        public string Title { get; set; }
        public string Time { get; set; }
        public string Content { get; set; }
    }
}
