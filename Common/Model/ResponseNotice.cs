/*
 * Notice list response holding notice records with title, content, availability window, read flag
 * and a delete marker; unlike the other responses it does not derive from ResponseBase, so it has
 * no header.
 */
using System.Collections.Generic;

namespace Common.Model
{
    public class ResponseNotice
    {
        public List<Notice> data { get; set; }
    }
    public class Notice
    {
        public int NoticeId { get; set; }
        public int OrganizationId { get; set; }
        public string NoticeTitle { get; set; }
        public string NotiiceContent { get; set; }
        /// <summary>
        /// The availability bounds are doubles rather than date types, so they hold a raw number.
        /// </summary>
        public double AvaliableStartTime { get; set; }
        public double AvaliableEndTime { get; set; }
        public bool IsRead { get; set; }
        public int isDelete { get; set; }
    }
}
