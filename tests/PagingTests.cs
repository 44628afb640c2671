using System.Collections.Generic;
using System.Linq;
using Common.DataConverter;
using Common.Enum;
using Common.Struct;
using ServiceController.Helper;
using Xunit;

namespace AlsaRix.Tests
{
    public class PagingTests
    {
        private static byte[] Flag(EnumErrorCode error, EnumSendFlag flag)
        {
            return ProxyDataConverter.HostTToNetBytes(new ProtoBody_SendFlag1 { errorCode = (int)error, sendFlag = (byte)flag });
        }

        [Fact]
        public void ListDataReceiveHelper_collects_pages_between_begin_and_end_and_reports_errors_at_once()
        {
            var helper = new ListDataReceiveHelper<ProtoBody_ProductCategory>();
            var results = new List<KeyValuePair<EnumErrorCode, List<ProtoBody_ProductCategory>>>();
            helper.OnResult += (code, list) => results.Add(new KeyValuePair<EnumErrorCode, List<ProtoBody_ProductCategory>>(code, list == null ? null : list.ToList()));

            helper.ReceiveWithSendFlag1(Flag(EnumErrorCode.ERR_NOERROR, EnumSendFlag.Begin));
            var items = new List<ProtoBody_ProductCategory> { new ProtoBody_ProductCategory { catId = 1 }, new ProtoBody_ProductCategory { catId = 2 } };
            helper.ReceiveWithSendFlag1(Flag(EnumErrorCode.ERR_NOERROR, EnumSendFlag.Content).Concat(ProxyDataConverter.HostListTToNetBytes(items)).ToArray());
            helper.ReceiveWithSendFlag1(Flag(EnumErrorCode.ERR_NOERROR, EnumSendFlag.End));
            helper.ReceiveWithSendFlag1(Flag(EnumErrorCode.ERR_COMMONERR, EnumSendFlag.Begin));

            Assert.Equal(2, results.Count);
            Assert.Equal(new[] { 1, 2 }, results[0].Value.Select(c => c.catId));
            Assert.Equal(EnumErrorCode.ERR_COMMONERR, results[1].Key);
            Assert.Null(results[1].Value);
        }
    }
}
