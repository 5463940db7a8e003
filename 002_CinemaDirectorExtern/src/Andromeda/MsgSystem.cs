/*
 * Keeps a table that maps each message class to the host objects and methods that handle it, and
 * turns received XML back into objects in order to dispatch them. Register and UnRegister edit
 * that table through reflection. RefrashMsg takes one string from LowerLayCommunication and reads
 * its root element name to find a class in the Andromeda namespace. It then deserializes the
 * string and invokes every handler bound to that class. Serializer produces the XML that
 * AndromedaSys sends, so the root element name it writes is what the receiving side uses to pick
 * the class. The table is static and is cleared by both Init and Release.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;

namespace Andromeda
{
    static class MsgSystem
    {
        /// <summary>
        /// One binding: the instance to call on and the resolved public method.
        /// </summary>
        struct sInvokeMethod
        {
            public object mHostObj;
            public MethodInfo mMethodInfo;
        }

        /// <summary>
        /// Keyed by exact message class; each list holds bindings in registration order, with no
        /// repeated host and method pair.
        /// </summary>
        private static Dictionary<Type, List<sInvokeMethod>> mMsgFuncDic = new Dictionary<Type, List<sInvokeMethod>>();



        public static void Init()
        {
            mMsgFuncDic.Clear();
        }

        public static void Release()
        {
            mMsgFuncDic.Clear();
        }

        /// <summary>
        /// 收到消息时进行调用的函数（消息处理方法）
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="methonName"></param>
        /// <param name="msgType"></param>
        public static void Register(object obj, string methonName, Type msgType)
        {
            // Calls with a null or empty argument are ignored.
            if (obj == null || string.IsNullOrEmpty(methonName) || msgType == null)
            {
                return;
            }
            Type types = obj.GetType();
            Type[] parameterTypes = new Type[] { msgType };
            // GetMethod with a parameter-type array finds only a public method whose single
            // parameter is exactly msgType; if there is none, nothing is registered.
            MethodInfo methodInfo = types.GetMethod(methonName, parameterTypes);
            if (methodInfo == null)
            {
                return;
            }
            // Registering the same object and method again for the same type does nothing, while
            // the same method on a different object gets its own entry, since hosts are compared
            // by reference.
            if (mMsgFuncDic.ContainsKey(msgType))           //消息函数表已包含了msgtype这个key
            {
                List<sInvokeMethod> invokeMethodList = mMsgFuncDic[msgType];        //一个消息类型能调用多个函数
                if (invokeMethodList != null)
                {
                    bool hasSame = false;
                    if (invokeMethodList.Count > 0)
                    {
                        for (int i = 0; i < invokeMethodList.Count; ++i)
                        {
                            if (invokeMethodList[i].mHostObj == obj)
                            {
                                if (invokeMethodList[i].mMethodInfo == methodInfo)
                                {
                                    hasSame = true;
                                }
                            }
                        }
                    }
                    if (!hasSame)             //表中不存在相同的方法
                    {
                        sInvokeMethod invokeMethod = new sInvokeMethod()
                        {
                            mHostObj = obj,
                            mMethodInfo = methodInfo
                        };
                        invokeMethodList.Add(invokeMethod);
                    }
                }
            }
            else
            {
                sInvokeMethod invokeMethod = new sInvokeMethod()
                {
                    mHostObj = obj,
                    mMethodInfo = methodInfo
                };
                List<sInvokeMethod> invokeMethodList = new List<sInvokeMethod>();
                invokeMethodList.Add(invokeMethod);
                mMsgFuncDic.Add(msgType, invokeMethodList);
            }
        }


        /// <summary>
        /// 取消注册消息处理方法
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="methonName"></param>
        /// <param name="msgType"></param>
        public static void UnRegister(object obj, string methonName, Type msgType)
        {
            if (obj == null || string.IsNullOrEmpty(methonName) || msgType == null)
            {
                return;
            }
            if (mMsgFuncDic.ContainsKey(msgType))
            {
                List<sInvokeMethod> invokeMethodList = mMsgFuncDic[msgType];
                if (invokeMethodList != null && invokeMethodList.Count > 0)
                {
                    // The method is resolved the same way as in Register so the MethodInfo
                    // comparison matches the stored entry. An emptied list stays in the table
                    // until RefrashMsg removes it.
                    MethodInfo methodInfo = obj.GetType().GetMethod(methonName, new Type[] { msgType });
                    for (int i = invokeMethodList.Count - 1; i >= 0; --i)           //从后往前遍历，方便删除
                    {
                        if (invokeMethodList[i].mHostObj == obj)
                        {
                            if (invokeMethodList[i].mMethodInfo == methodInfo)
                            {
                                invokeMethodList.RemoveAt(i);       //移除掉取消的方法
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新数据包，调用消息处理方法，执行功能
        /// </summary>
        public static void RefrashMsg()
        {
            // Takes one string from the receive queue; an empty string means nothing has arrived.
            string dataStr = LowerLayCommunication.ReceiveData();
            if (string.IsNullOrEmpty(dataStr))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            // With a null XmlResolver, LoadXml does not resolve external resources referenced by
            // the document.
            doc.XmlResolver = null;
            doc.LoadXml(dataStr);
            // For example, a document whose root is <MsgOneWords> resolves to
            // Andromeda.MsgOneWords. If no such type is found, Type.GetType returns null, the
            // XmlSerializer constructor throws inside Deserialize's catch, and the message is
            // dropped.
            object msgClass = Deserialize(Type.GetType("Andromeda." + doc.DocumentElement.LocalName), dataStr);  //反序列化
            if (msgClass == null)
            {
                return;
            }
            List<sInvokeMethod> invokeMethodList;
            // The lookup uses the exact runtime type, so handlers registered for another type,
            // such as a base class, are not called.
            mMsgFuncDic.TryGetValue(msgClass.GetType(), out invokeMethodList);
            if (invokeMethodList != null)
            {
                if (invokeMethodList.Count > 0)
                {
                    object[] msg = new object[] { msgClass };
                    // Handlers run in reverse registration order on the calling thread. An
                    // exception from a handler comes out of MethodInfo.Invoke wrapped in
                    // TargetInvocationException, and the remaining handlers do not run.
                    for (int i = invokeMethodList.Count - 1; i >= 0; --i)
                    {
                        sInvokeMethod func = invokeMethodList[i];
                        if (func.mHostObj != null && func.mMethodInfo != null)
                        {
                            func.mMethodInfo.Invoke(func.mHostObj, msg);                  //调用方法
                        }
                        if (func.mHostObj == null)
                        {
                            invokeMethodList.RemoveAt(i);           //移除掉失效的方法
                        }
                    }
                }
                else
                {
                    // A type whose list was emptied by UnRegister is removed from the table the
                    // first time a message of that type arrives.
                    mMsgFuncDic.Remove(msgClass.GetType());
                }
            }
        }

        /// <summary>
        /// Writes obj as XML of the given type into a memory stream and returns the text; the
        /// rethrow passes XmlSerializer failures to the caller unchanged.
        /// </summary>
        public static string Serializer(Type type, object obj)
        {
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer ser = null;
            try
            {
                ser = new XmlSerializer(type);
                ser.Serialize(memoryStream, obj);
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            memoryStream.Position = 0;//没有这句，读取出错
            StreamReader sr = new StreamReader(memoryStream);
            string Code = sr.ReadToEnd();
            sr.Dispose();
            memoryStream.Dispose();
            return Code;
        }

        //序列化
        public static string Serializer(object msg)
        {
            // Same as the overload above, except that the XML root type comes from msg's runtime
            // type.
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer ser = null;
            try
            {
                ser = new XmlSerializer(msg.GetType());
                ser.Serialize(memoryStream, msg);
            }
            catch (InvalidOperationException)
            {
                throw;
            }
            memoryStream.Position = 0;//没有这句，读取出错
            StreamReader sr = new StreamReader(memoryStream);
            string Code = sr.ReadToEnd();
            sr.Dispose();
            memoryStream.Dispose();
            return Code;
        }

        //反序列化
        private static object Deserialize(Type type, string xml)
        {
            // Any failure, including a null type or XML that does not match the type, becomes a
            // null return.
            try
            {
                using (StringReader sr = new StringReader(xml))
                {
                    XmlSerializer xmldes = new XmlSerializer(type);
                    return xmldes.Deserialize(sr);
                }
            }
            catch
            {
                return null;
            }
        }

        private static object Deserialize(Type type, Stream stream)
        {
            // Unlike the string overload, this one lets exceptions reach the caller.
            XmlSerializer xmldes = new XmlSerializer(type);
            return xmldes.Deserialize(stream);
        }
    }
}
