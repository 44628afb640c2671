/*
 * Describes an error report for JSON; the DataContract and DataMember attributes make
 * DataContractJsonSerializer write exactly these four properties.
 */
using System.Runtime.Serialization;

namespace Core.Dto
{
    [DataContract]
    public class EasyException
    {
        [DataMember]
        public string App { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string OsVersion { get; set; }
        [DataMember]
        public string StackTrace { get; set; }
    }
}
