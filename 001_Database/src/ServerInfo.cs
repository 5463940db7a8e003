/*
 * Typed server entry with an enum status and a label list, plus conversion to the string-based
 * LSInfo used by the list parser. Its displayName follows the same rule as LSInfo's: after
 * ParseNotice, the text up to and including the first underscore is dropped.
 */
using System.Collections.Generic;

///基本数据结构
public class ServerInfo
{
    //服务器编号
    public int id;
    //服务器版本
    public string version;
    //服务器名称
    public string name;
    //服务器状态
    public TServerState status;
    //运营标签
    public List<TServerLabel> labaels;
    //服务器IP
    public string ip;
    //服务器端口
    public int port;
    /// <summary>
    /// Joined with ',' by lsInfo and CompareTo, so it must be non-null there, and the order of keys
    /// affects equality.
    /// </summary>
    public List<string> white_key;
    public string openTime;
    public long releaseData;
    public bool censorMark;
    public string serverid { get { return id.ToString(); } }
    public string displayName
    {
        get
        {
            ///模拟normal登录服玩家删除为方便玩家辨识，暂时屏蔽服务器备注
            string matainName = Database.Cfgserverstrings.ParseNotice(name);
            int index = matainName.IndexOf('_');
            if (index >= 0)
            {
                return matainName.Substring(index + 1);
            }
            return matainName;
        }
    }
    /// <summary>
    /// Builds a new LSInfo on every read. status becomes the enum's name via ToString, not the
    /// numeric string SpellLoginServerState builds. status_original and the labels are not carried
    /// over.
    /// </summary>
    public GameLauncher.ServerListLauncher.LSInfo lsInfo
    {
        get
        {
            return new GameLauncher.ServerListLauncher.LSInfo
            {
                ip = ip,
                port = port.ToString(),
                name = name,
                openTime = openTime,
                serverid = serverid.ToString(),
                status = status.ToString(),
                version = version,
                white_key = string.Join(",", white_key.ToArray()),
                releaseData = releaseData,
                censorMark = censorMark, 
            };
        }
    }
    //比较是否相同
    public static bool CompareTo(ServerInfo l, ServerInfo r)
    {
        // Compares the same fields as LSInfo.CompareTo, with the white keys compared as joined
        // strings. A null on either side gives false.
        if (l != null && r != null)
        {
            if (
           l.serverid == r.serverid &&
           l.version == r.version &&
           l.name == r.name &&
           l.status == r.status &&
           l.ip == r.ip &&
           l.port == r.port &&
           string.Join(",", l.white_key.ToArray()) == string.Join(",", r.white_key.ToArray()))
            {
                return true;
            }
        }
        return false;
    }
    public bool CheckLable(TServerLabel label)
    {
        // A null or empty label list gives false for any label.
        if (labaels == null || labaels.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < labaels.Count; i++)
        {
            if (labaels[i] == label)
            {
                return true;
            }
        }
        return false;
    }
}
