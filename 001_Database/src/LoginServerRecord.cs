/*
 * Records a player's most recent server and role, and converts the record to an '&'-separated
 * string and back. The string holds server ID, role ID, level, race, sex, career, head and role
 * count, then each role ID, with every field followed by '&'.
 */
using System;
using System.Collections.Generic;

///玩家最近登录的服务器及角色纪录
public class LoginServerRecord
{
    public int m_serverid;
    public ulong m_latestRoleID;
    public int m_latestRoleLevel;
    public int m_latestRoleRace;
    public int m_latestRoleSex;
    public int m_latestRoleCarrer;
    public int m_latestRoleHead;
    public List<ulong> m_rolesID = new List<ulong>();

    ///转换为以'&'分隔的字符串
    public static string ToString(LoginServerRecord rd)
    {
        string retStr = "";
        // A null record or a server ID of 0 gives "", which FromString turns back into null. For
        // example, server 5, role 9, level 30, race 1, sex 0, career 2, head 3 and roles [9, 11]
        // give "5&9&30&1&0&2&3&2&9&11&".
        if (rd != null && rd.m_serverid != 0)
        {
            retStr += rd.m_serverid + "&";
            retStr += rd.m_latestRoleID + "&";
            retStr += rd.m_latestRoleLevel + "&";
            retStr += rd.m_latestRoleRace + "&";
            retStr += rd.m_latestRoleSex + "&";
            retStr += rd.m_latestRoleCarrer + "&";
            retStr += rd.m_latestRoleHead + "&";
            retStr += rd.m_rolesID.Count + "&";
            for (int i = 0; i < rd.m_rolesID.Count; i++)
            {
                retStr += rd.m_rolesID[i] + "&";
            }
        }
        return retStr;
    }

    ///从以'&'分隔的字符串读取
    public static LoginServerRecord FromString(string str)
    {
        LoginServerRecord record = null;
        if (!string.IsNullOrEmpty(str))
        {
            // RemoveEmptyEntries drops the trailing '&'. Fewer than eight parts yield null, and
            // unparsable fields stay 0.
            string[] parts = str.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 8)
            {
                record = new LoginServerRecord();
                int.TryParse(parts[0], out record.m_serverid);
                ulong.TryParse(parts[1], out record.m_latestRoleID);
                int.TryParse(parts[2], out record.m_latestRoleLevel);
                int.TryParse(parts[3], out record.m_latestRoleRace);
                int.TryParse(parts[4], out record.m_latestRoleSex);
                int.TryParse(parts[5], out record.m_latestRoleCarrer);
                int.TryParse(parts[6], out record.m_latestRoleHead);

                int roleCount = 0;
                int.TryParse(parts[7], out roleCount);
                // Reads at most roleCount IDs and ignores positions past the last part, so a count
                // larger than the IDs present keeps only those IDs. Unparsable IDs are skipped.
                int end = roleCount + 8;
                for (int i = 8; i < end; i++)
                {
                    if (i < parts.Length)
                    {
                        ulong roleID = 0;
                        if (ulong.TryParse(parts[i], out roleID))
                        {
                            record.m_rolesID.Add(roleID);
                        }
                    }
                }
            }
        }
        return record;
    }
}
