// Stand-in for the Unity engine's audio (AudioClip, AudioSource, AudioListener, Microphone): state is kept,
// no sound is played, and the one recording device records silence.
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

    /// <summary>
    /// One stand-in recording device: a recording is a clip of the length asked for, silent, that
    /// fills as the game time passes, until End or its length is reached.
    /// </summary>
    public static class Microphone
    {
        const string Device = "Stand-in microphone";
        static AudioClip s_Clip;
        static float s_Start;
        static bool s_Loop;

        public static string[] devices { get { return new[] { Device }; } }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (lengthSec <= 0 || frequency <= 0)
                return null;
            s_Clip = AudioClip.Create(Device, lengthSec * frequency, 1, frequency, false);
            s_Start = Time.time;
            s_Loop = loop;
            return s_Clip;
        }

        public static void End(string deviceName) { s_Clip = null; }

        public static bool IsRecording(string deviceName)
        {
            return s_Clip != null && (s_Loop || Time.time - s_Start < s_Clip.length);
        }
    }
}
