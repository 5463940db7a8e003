namespace YIMEngine
{
	public enum ChatType
	{
		/// <summary>
		/// Unknow is zero, so a default chat type is unknown.
		/// </summary>
		Unknow,				//未知
		PrivateChat,		//私聊，或者某个区域聊天
		RoomChat,			//群聊，或者其他聊天平道
	}

    //组事件类型
    public enum GroupEvent
    {
        Agree,           //同意
        Refuse,           //拒绝
    };

    //组类型
    public enum GroupType
    {
        Group,      //普通群
        ChatRoom    //聊天室
    };
    //举报处理结果
    public enum AccusationDealResult
    {
        ACCUSATIONRESULT_IGNORE = 0,               //忽略
        ACCUSATIONRESULT_WARNING = 1,              //警告
        ACCUSATIONRESULT_FROBIDDEN_SPEAK = 2,      //不允许发言
    };

    //地区级别
    public enum DistrictLevel
    {
        /// <summary>
        /// Levels get finer as the number rises, from 1 country to 5 street; 0 is unknown.
        /// </summary>
        DISTRICT_UNKNOW = 0,    //未知级别
        DISTRICT_COUNTRY = 1,   //国家地区
        DISTRICT_PROVINCE = 2,  //省分
        DISTRICT_CITY = 3,      //城市
        DISTRICT_COUNTY = 4,    //县
        DISTRICT_STREET = 5,    //街道
    }

    //文件类型
    public enum FileType
    {
        FileType_Other = 0,     //其他
        FileType_Audio = 1,     //音频
        FileType_Image = 2,     //图片
        FileType_Video = 3,     //视频
    }
}
