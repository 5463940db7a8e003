// Stand-in for the game's Android picture plugin com.velbedor.plugin.camera.ClipImg (static Java
// methods reached through AndroidJavaClass): its dialog picks a picture from the gallery or the
// camera and cuts it. Here the picture is the file PLATFORM_PHOTO names (an environment variable);
// it is copied to the path the game asked for and reported as the plugin does, with UnitySendMessage
// "NotifyChoosedPhoto" to the game's node (NotifyInteraction), delivered on the main thread. With no
// file named, the dialog is left as a player who picks nothing.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PlatformSdk
{
    static class ClipImg
    {
        public const string ClassName = "com.velbedor.plugin.camera.ClipImg";
        const string Node = "[Node]";

        static readonly Queue<string> s_Chosen = new Queue<string>();

        public static object Answer(string method, object[] args)
        {
            string photo = Environment.GetEnvironmentVariable("PLATFORM_PHOTO");
            if (method != "showChoiceDialog" || string.IsNullOrEmpty(photo) || !File.Exists(photo)) return null;
            string path = Convert.ToString(args[0]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(photo, path, true);
            lock (s_Chosen) s_Chosen.Enqueue(path);
            return null;
        }

        /// <summary>The chosen pictures' paths to the game's node, once a frame.</summary>
        public static void Deliver()
        {
            while (true)
            {
                string path;
                lock (s_Chosen)
                {
                    if (s_Chosen.Count == 0) return;
                    path = s_Chosen.Dequeue();
                }
                GameObject node = GameObject.Find(Node);
                if (node != null) node.SendMessage("NotifyChoosedPhoto", path, SendMessageOptions.DontRequireReceiver);
                else Debug.LogWarning("PlatformSdk: no " + Node + " for NotifyChoosedPhoto");
            }
        }
    }
}
