// Stand-in for the Unity engine's audio (AudioClip, AudioSource, AudioListener, Microphone): state is kept,
// no sound is played and there is no recording device.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] m_Data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.m_Data = new float[lengthSamples * channels];
            return clip;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (m_Data == null)
                return false;
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length && start + i < m_Data.Length; i++)
                data[i] = m_Data[start + i];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Data == null)
                return false;
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length && start + i < m_Data.Length; i++)
                m_Data[start + i] = data[i];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;

        /// <summary>Set by Play, cleared by Stop; no sound is made.</summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour { }

    public static class Microphone
    {
        /// <summary>No recording device exists.</summary>
        public static string[] devices { get { return new string[0]; } }

        /// <summary>Null: there is no device to record from.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) { return null; }
        public static void End(string deviceName) { }
        public static bool IsRecording(string deviceName) { return false; }
    }
}
