/*
 * Wraps each system message pushed by the system dispatcher in a SystemMessage entity and raises
 * OnSysMessage with it; the entity is built even when nobody has subscribed.
 */
using Common.Enum;
using Common.Model;
using Common.Struct;
using Entity;
using System;

namespace BLL
{
    public class BLLInfomation
    {
        public event Action<SystemMessage> OnSysMessage;

        public BLLInfomation()
        {
            BLLFactory.ProxyDispatcher.SystemDispatcher.OnSysMessage += new Action<ProtoBody_SysMessage>(OnSysMessageResult);
        }

        private void OnSysMessageResult(ProtoBody_SysMessage msg)
        {
            var entity = new SystemMessage(msg);
            if (this.OnSysMessage != null)
            {
                this.OnSysMessage(entity);
            }
        }
    }

}
