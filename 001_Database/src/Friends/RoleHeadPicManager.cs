/*
 * Keeps a local disk cache of role head pictures and exchanges them with the game server over
 * network messages. Uploads send a begin request with the picture's MD5 and size, and the server's
 * ack triggers sending the bytes in chunks. Download requests are batched on a 2-second timer and
 * sent with the locally cached MD5. The server replies with the roles whose picture differs, and
 * those are downloaded one at a time, matched chunk by chunk through the MD5 kept in each role's
 * entry. Finished pictures are saved at full size and as a small JPG, and listeners are told
 * through onPicDownload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Security.Cryptography;
using Network;
using Network.Messages;
using Common;

namespace Friends
{
    /// <summary>
    /// Message handlers only exist between Initialize and Uninitialize; calls made outside that
    /// window still send requests, but no reply is handled.
    /// </summary>
    public class RoleHeadPicManager : Singleton<RoleHeadPicManager>
    {
        //角色图片信息
        internal class RoleHeadPicInfo
        {
            /// <summary>
            /// Key of this entry in dictRolePicInfo.
            /// </summary>
            public ulong roleId;
            /// <summary>
            /// Time.time of the last download begin request; SendDownloadReq uses it to skip a role
            /// asked for less than 3 seconds ago.
            /// </summary>
            public float lastReqTime;//上次的请求时间
            /// <summary>
            /// Index of the last chunk received; SendDownloadReq sets it to -1 before the first
            /// chunk arrives.
            /// </summary>
            public int currDownloadIndex;
            public int totalCount;
            /// <summary>
            /// MD5 that incoming chunks are matched against in GetRoleHeadPicInfo; SetMD5 refills
            /// this list in place rather than replacing it.
            /// </summary>
            public List<byte> md5;
            /// <summary>
            /// Chunks are appended here in arrival order and the list is cleared once the picture
            /// is written to disk.
            /// </summary>
            public List<byte> picData;//picture data
            public bool IsDownloading
            {
                get
                {
                    // True while chunks are still expected; for example, after SendDownloadReq
                    // sets totalCount 1 and index -1, -1 < 0 holds, so the role counts as
                    // downloading until its first chunk arrives.
                    return totalCount > 0 && currDownloadIndex < totalCount - 1;
                }
            }
            public bool IsDownloadOk
            {
                get
                {
                    // With totalCount 3, this is true only after the chunk with index 2 has been
                    // stored.
                    return totalCount > 0 && currDownloadIndex == totalCount - 1;
                }
            }
        }

        //图片下载完成回调
        public delegate void OnPicDownload(ulong id);
        /// <summary>
        /// Called with the role id after a picture is saved, or after cached files are removed on a
        /// face change or report.
        /// </summary>
        public OnPicDownload onPicDownload;

        //角色图片信息
        Dictionary<ulong, RoleHeadPicInfo> dictRolePicInfo = new Dictionary<ulong, RoleHeadPicInfo>();

        //请求上传或下载的列表
        List<RoleHeadPic> listWaitReq = new List<RoleHeadPic>();

        //立即请求下载的列表
        List<ulong> listWaitDownloadReq = new List<ulong>();

        /// <summary>
        /// Guards Initialize so that repeated calls do not register handlers twice.
        /// </summary>
        bool m_isInit = false;
        Network.NetMessageReg m_msgReg;
        /// <summary>
        /// Bytes waiting to be chunked when the server acks the upload begin request; they are kept
        /// until that ack arrives.
        /// </summary>
        byte[] waitUploadHeadPicData = null;

        public override void Initialize()
        {
            if (m_isInit)
            {
                return;
            }
            m_isInit = true;
            // Every reply handled by this class arrives through these bindings.
            RegistMsg();
        }

        public override void Uninitialize()
        {
            if (m_isInit)
            {
                m_isInit = false;
                UnRegistMsg();
                dictRolePicInfo.Clear();
                // Cancels a pending batched request; timerId 0 then lets the next ReqRoleHeadPic
                // start a new timer.
                TimerUtil.RemoveTimeOut(timerId);
                timerId = 0;
                isDownloading = false;
            }
        }
        void RegistMsg()
        {
            // Each message type is routed to the matching OnNetMessage overload.
            m_msgReg = new Network.NetMessageReg(
                NetMessageReg.Bind<Network.Messages.GS2U_IdentityPicUpload_Ack>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_IdentityPicDownloadData_Ack>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_IdentityPicDownloadData_Sync>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_IdentityPicDownloadError_Ack>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.U2GS2U_RequestRoleHeadPic>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.U2GS2U_IdentityEditFace>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_Report_Ack>(OnNetMessage)
            );
        }

        void UnRegistMsg()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
            }
            m_msgReg = null;
        }

        /// <summary>
        /// 上传头像图片
        /// </summary>
        public void UploadHeadPic(string path)
        {
            // Only the begin request is sent here; the file bytes are sent later in chunks from
            // the GS2U_IdentityPicUpload_Ack handler.
            waitUploadHeadPicData = null;

            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                waitUploadHeadPicData = new byte[fs.Length];
                fs.Read(waitUploadHeadPicData, 0, waitUploadHeadPicData.Length);
            }

            // The MD5 is taken over the file at the same path, so it describes the same bytes that
            // will be chunked.
            List<byte> listMd5 = MD5Utils.GetMD5Bytes(path);

            Network.Messages.U2GS_IdentityPicUploadBegin_Request msg = new Network.Messages.U2GS_IdentityPicUploadBegin_Request();
            msg.m_md5 = listMd5;
            msg.m_size = (uint)waitUploadHeadPicData.Length;
            // m_opType true and m_pos 0 are the values used for both upload paths in this class.
            msg.m_opType = true;
            msg.m_pos = 0;
            Network.Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// 获取角色的头像图片
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public Texture2D GetRoleHeadPic(ulong roleId, bool isSmall = true, bool needReq = true)
        {
            if (needReq)
            {
                // This only queues a check with the server; the result below comes from whatever
                // is already on disk, and a newer picture is announced later through
                // onPicDownload.
                ReqRoleHeadPic(roleId);
            }
            string path = GetHeadPicFilePath(roleId, isSmall);
            if (File.Exists(path))
            {
                // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded
                // image. Each call builds a new texture for the caller.
                Texture2D picture = new Texture2D(1, 1, TextureFormat.RGB24, false);
                picture.filterMode = FilterMode.Bilinear;
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    byte[] tmpByte = new byte[fs.Length];
                    fs.Read(tmpByte, 0, tmpByte.Length);
                    picture.LoadImage(tmpByte);
                }
                return picture;
            }
            return null;
        }

        /// <summary>
        /// 截图屏幕作为头像图片上传
        /// </summary>
        public void CutScreenAndUploadAsHeadPic()
        {
            waitUploadHeadPicData = null;

            // Captures a 256x256 region whose lower-left corner is at 10% of the screen width and
            // height. ReadPixels copies from the currently active render target.
            Texture2D picTexture = new Texture2D(256, 256, TextureFormat.RGB24, false);
            picTexture.ReadPixels(new Rect(ScreenTool.width * 0.1f, ScreenTool.height * 0.1f, picTexture.width, picTexture.height), 0, 0);
            picTexture.Apply();
            // The MD5 sent below is computed over these JPG bytes, which are the bytes later
            // chunked and uploaded.
            waitUploadHeadPicData = picTexture.EncodeToJPG(100);

            UnityEngine.Debug.LogError("裁剪屏幕上传作为头像：size=" + waitUploadHeadPicData.Length);

            System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
            Network.Messages.U2GS_IdentityPicUploadBegin_Request msg = new Network.Messages.U2GS_IdentityPicUploadBegin_Request();
            msg.m_md5 = new List<byte>(md5.ComputeHash(waitUploadHeadPicData));
            msg.m_size = (uint)waitUploadHeadPicData.Length;
            msg.m_opType = true;
            msg.m_pos = 0;
            Network.Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Creates an entry on first use, seeding its MD5 from the full-size cached file, then
        /// queues the role for the batched check.
        /// </summary>
        void ReqRoleHeadPic(ulong roleId)
        {
            RoleHeadPicInfo info;
            if (!dictRolePicInfo.ContainsKey(roleId))
            {
                info = new RoleHeadPicInfo();
                info.roleId = roleId;
                dictRolePicInfo.Add(info.roleId, info);

                string path = GetHeadPicFilePath(info.roleId);
                // The MD5 is taken from the full-size file (isSmall false), because the small file
                // is a re-encoded copy and would not match the server's hash.
                info.md5 = MD5Utils.GetMD5Bytes(path);
            }
            else
            {
                info = dictRolePicInfo[roleId];
            }

            RoleHeadPic picInfo = new RoleHeadPic();
            picInfo.m_roleID = info.roleId;
            // The request shares the entry's md5 list, so a later SetMD5 on this entry changes the
            // list this request refers to.
            picInfo.m_md5 = info.md5;
            listWaitReq.Add(picInfo);

            //2秒后发送
            if (timerId == 0 || (timerId > 0 && !TimerUtil.HasTimer(timerId)))
            {
                // A timer starts only when none is pending, so calls within the 2-second window
                // are batched into one message; for example, three calls within that window send
                // one request with three entries.
                timerId = TimerUtil.SetTimeOut(2, SendReqRoleHeadPic);
            }
        }

        int timerId = 0;

        bool isDownloading = false;
        ulong downloadingRoleId = 0;
        /// <summary>
        /// Sends every queued role in one message and empties the queue; it returns without sending
        /// if nothing is queued.
        /// </summary>
        void SendReqRoleHeadPic()
        {
            if (listWaitReq.Count == 0)
            {
                return;
            }
            Network.Messages.U2GS2U_RequestRoleHeadPic msg = new Network.Messages.U2GS2U_RequestRoleHeadPic();
            msg.m_heads = listWaitReq;
            Network.Networker.Instance.SendMessage(msg);
            listWaitReq.Clear();
        }

        /// <summary>
        /// Linear search that returns true if roleId appears anywhere in arr.
        /// </summary>
        bool IsInArray(ulong roleId, ulong[] arr)
        {
            for (int n = 0; n < arr.Length; n++)
            {
                if (arr[n] == roleId)
                {
                    return true;
                }
            }
            return false;
        }

        void OnNetMessage(Network.Messages.GS2U_IdentityPicUpload_Ack msg)
        {
            UnityEngine.Debug.LogError("on msg GS2U_IdentityPicUpload_Ack，msg=" + msg + ",waitUploadHeadPicData=" + (waitUploadHeadPicData == null ? "null" : waitUploadHeadPicData.Length.ToString()));
            if (msg == null)
            {
                return;
            }
            // The server marks the upload complete after it has received the chunks; until then,
            // the ack is the signal to start sending data.
            if (msg.m_isComplete)
            {
                waitUploadHeadPicData = null;
                UnityEngine.Debug.LogError("上传照片完成");

                Network.Messages.U2GS2U_IdentityEditFace msgReg = new Network.Messages.U2GS2U_IdentityEditFace();
                // Announces the uploaded picture's MD5 as the new face and then queues a check for
                // the own role, so the new picture is fetched into the local cache.
                msgReg.m_idi_face = msg.m_md5;
                Network.Networker.Instance.SendMessage(msgReg);

                // 更新我的外形MD5
                if ( null != PelnoTra.LPersistentData.props )
                {
                    ReqRoleHeadPic(PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
                }
            }
            else
            {
                if (waitUploadHeadPicData != null)
                {
                    // Chunk count rounds up; for example, 2500 bytes with a 1000-byte limit gives
                    // 3 chunks of 1000, 1000 and 500 bytes.
                    int count = (int)Math.Ceiling(waitUploadHeadPicData.Length / (double)PersonalityPanelLogic.picEveryMaxLength);

                    int pos = 0;
                    for (int i = 0; i < count; i++)
                    {
                        // The last chunk takes only the bytes that remain; a length of 0 or less
                        // ends the loop early.
                        int length = waitUploadHeadPicData.Length - pos <= PersonalityPanelLogic.picEveryMaxLength ? waitUploadHeadPicData.Length - pos : PersonalityPanelLogic.picEveryMaxLength;
                        if (length <= 0)
                        {
                            break;
                        }
                        Network.Messages.U2GS_IdentityPicUploadData_Request reqData = new Network.Messages.U2GS_IdentityPicUploadData_Request();
                        byte[] tempBuffer = new byte[length];
                        Array.Copy(waitUploadHeadPicData, pos, tempBuffer, 0, length);
                        reqData.m_data = new List<byte>(tempBuffer);
                        reqData.m_md5 = msg.m_md5;
                        // Each chunk carries the total count and its own index; the receiving side
                        // is expected to use them the same way this class uses index == count - 1
                        // to detect the end.
                        reqData.m_count = (byte)count;
                        reqData.m_index = (byte)i;

                        Network.Networker.Instance.SendMessage(reqData);
                        pos += PersonalityPanelLogic.picEveryMaxLength;
                    }
                    // Clearing the buffer means a second non-complete ack does not send the chunks
                    // again.
                    waitUploadHeadPicData = null;
                }
            }
        }

        /// <summary>
        /// The server lists only roles whose MD5 differs from the one sent in the batched request,
        /// as its log line states.
        /// </summary>
        void OnNetMessage(Network.Messages.U2GS2U_RequestRoleHeadPic msg)
        {
            if (msg.m_heads == null || msg.m_heads.Count == 0)
            {
                return;
            }
            UnityEngine.Debug.LogError("收到头像图片和本地MD5不一样的列表,count=" + msg.m_heads.Count);

            for (int i = 0; i < msg.m_heads.Count; i++)
            {
                RoleHeadPic md5Info = msg.m_heads[i];
                RoleHeadPicInfo info;
                if (dictRolePicInfo.ContainsKey(md5Info.m_roleID))
                {
                    info = dictRolePicInfo[md5Info.m_roleID];
                }
                else
                {
                    info = new RoleHeadPicInfo();
                    info.roleId = md5Info.m_roleID;
                    dictRolePicInfo.Add(md5Info.m_roleID, info);
                }
                // The entry takes the server's MD5 before the download starts, because incoming
                // chunks are matched to entries by this value.
                SetMD5(info, md5Info.m_md5);
                // A role is queued at most once even if it is listed again before its download
                // begins.
                if (!listWaitDownloadReq.Contains(md5Info.m_roleID))
                {
                    listWaitDownloadReq.Add(md5Info.m_roleID);
                }
                // Runs after each entry, but the isDownloading guard means only the first call
                // starts a download; the rest are picked up as each download finishes.
                SendDownloadReq();
            }
        }

        /// <summary>
        /// Handles a face change for the own role; entries for other roles are not touched here.
        /// </summary>
        void OnNetMessage(Network.Messages.U2GS2U_IdentityEditFace msg)
        {
            UnityEngine.Debug.LogError("设置新的头像Md5");

            // Clearing the flag lets SendDownloadReq start a new download even if one was in
            // progress.
            isDownloading = false;

            ulong id = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);

            if (dictRolePicInfo.ContainsKey(id))
            {
                // A null MD5 means the face was cleared, so the entry and both cached files are
                // removed; otherwise a fresh check is queued.
                if (msg.m_idi_face == null)
                {
                    dictRolePicInfo.Remove(id);

                    string path = GetHeadPicFilePath(id, true);
                    if (System.IO.File.Exists(path))
                    {
                        System.IO.File.Delete(path);
                    }
                    path = GetHeadPicFilePath(id);
                    if (System.IO.File.Exists(path))
                    {
                        System.IO.File.Delete(path);
                    }
                }
                else
                {
                    // 更新我的外形MD5
                    if ( null != PelnoTra.LPersistentData.props )
                    {
                        ReqRoleHeadPic(PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
                    }
                }

                // Listeners are notified only if the own role had an entry; without one, nothing
                // happens here.
                if (onPicDownload != null)
                {
                    onPicDownload(id);
                }
            }
        }

        /// <summary>
        /// Empties the reported role's MD5 and deletes both cached files, so its picture is treated
        /// as absent until a later check downloads it again.
        /// </summary>
        void OnNetMessage(Network.Messages.GS2U_Report_Ack msg)
        {
            if (dictRolePicInfo.ContainsKey(msg.m_tarRoleID))
            {
                RoleHeadPicInfo info = dictRolePicInfo[msg.m_tarRoleID];
                SetMD5(info, null);

                string path = GetHeadPicFilePath(msg.m_tarRoleID, true);
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                path = GetHeadPicFilePath(msg.m_tarRoleID);
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                if (onPicDownload != null)
                {
                    onPicDownload(info.roleId);
                }
            }
        }

        /// <summary>
        /// Downloads one role at a time: it takes queued ids from the front, skips ids it cannot
        /// start, and recurses until one starts or the queue is empty.
        /// </summary>
        void SendDownloadReq()
        {
            if (isDownloading)
            {
                return;
            }
            if (listWaitDownloadReq.Count > 0)
            {
                ulong id = listWaitDownloadReq[0];
                listWaitDownloadReq.RemoveAt(0);
                if (dictRolePicInfo.ContainsKey(id))
                {
                    RoleHeadPicInfo info = dictRolePicInfo[id];
                    // Skips a role requested less than 3 seconds ago or already downloading. A new
                    // entry has lastReqTime 0, so it passes once Time.time is above 3.
                    if (UnityEngine.Time.time - info.lastReqTime > 3 && !info.IsDownloading)
                    {
                        info.lastReqTime = UnityEngine.Time.time;
                        // totalCount 1 with index -1 makes IsDownloading true until the first
                        // chunk replaces both values with the server's.
                        info.totalCount = 1;
                        info.currDownloadIndex = -1;
                        isDownloading = true;
                        // Remembered so the error handler knows which entry failed, because the
                        // error message is not matched by MD5.
                        downloadingRoleId = info.roleId;

                        UnityEngine.Debug.LogError("请求下载头像图片:roleid=" + info.roleId + ",md5=" + info.md5.Count);

                        Network.Messages.U2GS_IdentityPicDownloadBegin_Request msg = new Network.Messages.U2GS_IdentityPicDownloadBegin_Request();
                        msg.m_md5 = info.md5;
                        msg.m_id = info.roleId;
                        Network.Networker.Instance.SendMessage(msg);
                    }
                    else
                    {
                        SendDownloadReq();
                    }
                }
                else
                {
                    SendDownloadReq();
                }
            }
        }

        void OnNetMessage(Network.Messages.GS2U_IdentityPicDownloadData_Ack msg)
        {
            if (msg == null || msg.m_data == null)
            {
                return;
            }

            UnityEngine.Debug.LogError("下载的照片返回：size=" + msg.m_size + ",index=" + msg.m_index + ",dataCount=" + msg.m_data.Count + ",count=" + msg.m_count);

            // Chunks are matched to an entry by MD5, with the first equal entry in the dictionary
            // winning; chunks that match no entry are dropped.
            var info = GetRoleHeadPicInfo(msg.m_md5);
            if (info == null)
            {
                return;
            }

            if (info.picData == null)
            {
                info.picData = new List<byte>();
            }
            info.picData.AddRange(msg.m_data);
            info.currDownloadIndex = msg.m_index;
            info.totalCount = msg.m_count;

            //已经下载完成
            if (msg.m_index == msg.m_count - 1)
            {
                isDownloading = false;
                UnityEngine.Debug.LogError("头像图片下载完成:roleid=" + info.roleId);
                // Stores the server's MD5 as the cached hash, so the next check sends it and an
                // unchanged picture is not listed again.
                SetMD5(info, msg.m_md5);

                string path = GetHeadPicFilePath(info.roleId);
                byte[] bt = info.picData.ToArray();
                info.picData.Clear();

                SaveHeadPicFile(path, bt);

                //缓存小图片
                Texture2D smallPic = new Texture2D(1, 1, TextureFormat.RGB24, false);
                smallPic.LoadImage(bt);
                path = GetHeadPicFilePath(info.roleId, true);
                // The small copy is the same picture re-encoded as JPG at quality 20, which is the
                // file GetRoleHeadPic reads by default.
                SaveHeadPicFile(path, smallPic.EncodeToJPG(20));

                //通知图片下载成功
                if (onPicDownload != null)
                {
                    onPicDownload(info.roleId);
                }

                // Starts the next queued role now that isDownloading is false.
                SendDownloadReq();
            }
            else
            {
                UnityEngine.Debug.LogError("继续请求下载头像图片:m_index=" + msg.m_index + ",count=" + msg.m_count);
                // In this handler the client pulls each further chunk with a continue request
                // carrying the same MD5.
                Network.Messages.U2GS_IdentityPicDownloadContinue_Request continueMsg = new Network.Messages.U2GS_IdentityPicDownloadContinue_Request();
                continueMsg.m_md5 = msg.m_md5;
                Network.Networker.Instance.SendMessage(continueMsg);
            }
        }

        /// <summary>
        /// Same assembly as the ack handler, except that no continue request is sent; it waits for
        /// further sync messages.
        /// </summary>
        void OnNetMessage(Network.Messages.GS2U_IdentityPicDownloadData_Sync msg)
        {
            if (msg == null || msg.m_data == null)
            {
                return;
            }

            var info = GetRoleHeadPicInfo(msg.m_md5);
            if (info == null)
            {
                return;
            }
            if (info.picData == null)
            {
                info.picData = new List<byte>();
            }
            info.picData.AddRange(msg.m_data);
            info.currDownloadIndex = msg.m_index;
            info.totalCount = msg.m_count;

            //已经下载完成
            if (msg.m_index == msg.m_count - 1)
            {
                isDownloading = false;
                SetMD5(info, msg.m_md5);
                string path = GetHeadPicFilePath(info.roleId);
                byte[] bt = info.picData.ToArray();
                info.picData.Clear();

                SaveHeadPicFile(path, bt);

                //缓存小图片
                Texture2D smallPic = new Texture2D(1, 1, TextureFormat.RGB24, false);
                smallPic.LoadImage(bt);
                path = GetHeadPicFilePath(info.roleId, true);
                SaveHeadPicFile(path, smallPic.EncodeToJPG(20));

                //通知图片下载成功
                if (onPicDownload != null)
                {
                    onPicDownload(info.roleId);
                }

                //继续请求下一张
                SendDownloadReq();
            }
        }

        /// <summary>
        /// Marks the download as over, so the next queued role can start.
        /// </summary>
        void OnNetMessage(Network.Messages.GS2U_IdentityPicDownloadError_Ack msg)
        {
            isDownloading = false;
            RoleHeadPicInfo failedInfo;
            if (dictRolePicInfo.TryGetValue(downloadingRoleId, out failedInfo))
            {
                failedInfo.totalCount = 0;
                failedInfo.currDownloadIndex = 0;
                // Emptying the MD5 makes late chunks for the failed picture match no entry, and
                // the next check sends an empty hash for this role.
                SetMD5(failedInfo, null);
                if (failedInfo.picData != null)
                {
                    failedInfo.picData.Clear();
                }
            }
            SendDownloadReq();
        }

        void SaveHeadPicFile(string path, byte[] bt)
        {
            // Empty data writes nothing, so an existing file at path is kept.
            if (bt.Length == 0)
            {
                return;
            }
            // Paths from GetHeadPicFilePath use '/' only, so the text before the last '/' is the
            // RoleHeadPic folder.
            string dir = path.Substring(0, path.LastIndexOf('/'));
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            using (FileStream fs = File.Create(path))
            {
                fs.Write(bt, 0, bt.Length);
                fs.Flush();
                fs.Close();
            }
        }


        /// <summary>
        /// Copies into the entry's existing list; null leaves it empty, which matches no incoming
        /// MD5 in IsSameListData unless that MD5 is empty as well.
        /// </summary>
        void SetMD5(RoleHeadPicInfo info, List<byte> md5)
        {
            if (info.md5 == null)
            {
                info.md5 = new List<byte>();
            }
            info.md5.Clear();
            if (md5 != null)
            {
                for (int i = 0; i < md5.Count; i++)
                {
                    info.md5.Add(md5[i]);
                }
            }
        }

        bool IsSameListData(List<byte> listA, List<byte> listB)
        {
            // A null list never counts as equal, not even to another null.
            if (listA == null || listB == null || listA.Count != listB.Count)
            {
                return false;
            }
            for (int i = 0; i < listA.Count; i++)
            {
                if (listA[i] != listB[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Linear scan over all entries; the first whose MD5 equals the given one element by
        /// element is returned.
        /// </summary>
        RoleHeadPicInfo GetRoleHeadPicInfo(List<byte> md5)
        {
            if (md5 == null)
            {
                return null;
            }
            foreach (var item in dictRolePicInfo.Values)
            {
                if (IsSameListData(item.md5, md5))
                {
                    return item;
                }
            }
            return null;
        }

        string GetHeadPicFilePath(ulong roleId, bool isSmall = false)
        {
            // Backslashes are replaced before the suffix is added; for example, role 42 gives
            // ".../RoleHeadPic/42.jpg", or "42_small.jpg" for the small copy.
            return (Application.persistentDataPath + "/RoleHeadPic/" + roleId).Replace('\\', '/') + (isSmall ? "_small.jpg" : ".jpg");
        }
    }

}
