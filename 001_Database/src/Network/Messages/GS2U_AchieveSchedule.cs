/*
 * Decodes one server-to-client achievement progress message. Create builds an empty instance and
 * calls Deserialize, which reads the achievement id, reward entry id, completion total and
 * completed entry index in that fixed order.
 */
using System.Net.Sockets;
using System.IO;
namespace Network.Messages
{
    // MSG_GS2U_AchieveSchedule REQ
    public class GS2U_AchieveSchedule : BaseMessage
    {
	    public const MessageType ID = MessageType.MSG_GS2U_AchieveSchedule;
        
        public ushort		m_achieveID;	//成就id
        
        public byte		m_scheduleRewardID;	//成就项进度是哪项奖励的id
        
        public uint		m_scheduleCompleteNum;	//成就项目标完成总数
        
        public byte		m_scheduleCompleteID;	//第几个成就项进度完成
        
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AchieveSchedule _temp_gs2u_achieveschedule = new GS2U_AchieveSchedule();
            _temp_gs2u_achieveschedule.Deserialize(s);
            return _temp_gs2u_achieveschedule;
        }

        public override MessageType GetId()
        {
            return GS2U_AchieveSchedule.ID;
        }
        

		//				MSG_GS2U_AchieveSchedule REQ
		//				量化成就项目标完成度
		//
		public override int Deserialize(System.IO.BinaryReader reader)
        {
			long start_position = reader.BaseStream.Position;
			m_achieveID = MessageSerializer.Read_UInt16(reader);
			m_scheduleRewardID = MessageSerializer.Read_Byte(reader);
			m_scheduleCompleteNum = MessageSerializer.Read_UInt32(reader);
			m_scheduleCompleteID = MessageSerializer.Read_Byte(reader);
            // The byte count comes from stream positions, so it follows whatever widths the Read
            // helpers use; Position throws on a BaseStream that cannot seek.
            return (int)(reader.BaseStream.Position - start_position);
        }
    };
};
