/*
 * Lazily created per-type singleton: Instance builds T through Activator.CreateInstance on first
 * access and caches it in a static field, and Release disposes that object and clears the field so
 * the next access creates a new one. The base constructor calls the virtual Constructor, so an
 * override runs before the derived class's own constructor body; disposing calls Destructor.
 */
using UnityEngine;
using System;

namespace Common.CommonHelper
{
    /// <summary>
    /// 通用简单线程安全或非线程安全的单例模板基类
    /// Derived 需要实现接口：public class xxx : SimpleSingleton<xxx>, System.IDisposable
    /// 每个源文件中请单独建立一个派生或派生模板类，否则有泛型类找不到的问题
    /// UnityEditor 环境下，请自行注意程序退出时调用 Release() 
    /// </summary>
    public class SimpleSingleton<T> : System.IDisposable where T : class, System.IDisposable, new()
    {
        private static T mInstance = null;

        protected SimpleSingleton()
        {
            Constructor();
        }

        void IDisposable.Dispose()
        {
            Destructor();
        }

        protected virtual void Constructor()
        {
        }

        protected virtual void Destructor()
        {
        }

        public static void Release()
        {
            if (mInstance != null)
            {
                (mInstance as IDisposable).Dispose();
            }
            mInstance = null;
        }

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = (T)System.Activator.CreateInstance(typeof(T), null);
                }
                return mInstance;
            }
        }
    }
}
