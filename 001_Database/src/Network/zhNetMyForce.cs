/*
 * A request with no fields asks for force values. The ack returns two UInt64 values, m_maxAll then
 * m_maxNotPet, read in that order. The request's Serialize writes nothing and returns 0.
 */
using System;
using System.IO;

namespace Network
{
	namespace Messages
	{
        #region 重算战力
        public class U2GS_HisoryForce_Request : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_U2GS_HisoryForce_Request;

            public override MessageType GetId()
            {
                return MessageType.MSG_U2GS_HisoryForce_Request;
            }

            public override int Serialize(BinaryWriter writer)
            {
                long startPos = writer.BaseStream.Position;


                return (int)(writer.BaseStream.Position - startPos);
            }
        }

        /// <summary>
        /// Both values default to 0 and keep that value only until Deserialize fills them.
        /// </summary>
        public class GS2U_HisoryForce_Ack : BaseMessage
        {
            public new const MessageType ID = MessageType.MSG_GS2U_HisoryForce_Ack;

            public UInt64 m_maxAll = 0;
            public UInt64 m_maxNotPet = 0;


            public static BaseMessage Create(BinaryReader s)
            {
                GS2U_HisoryForce_Ack ret = new GS2U_HisoryForce_Ack();
                ret.Deserialize(s);
                return ret;
            }

            public override MessageType GetId()
            {
                return MessageType.MSG_GS2U_HisoryForce_Ack;
            }

            public override int Deserialize(BinaryReader reader)
            {
                long startPos = reader.BaseStream.Position;
                // m_maxAll is read before m_maxNotPet. Both are UInt64, so swapping these lines
                // would exchange the values without any error.
                m_maxAll = MessageSerializer.Read_UInt64(reader);
                m_maxNotPet = MessageSerializer.Read_UInt64(reader);

                return (int)(reader.BaseStream.Position - startPos);
            }
        }
        #endregion
    }
}
