// Stand-in for the MobileMovieTexture video player (MMT). There is no video decoder here and
// nothing is drawn: Play opens the Ogg Theora file at Path (under the streaming assets folder
// unless absolute), reads its frame rate and frame count from the stream, and the movie then
// plays for that long in engine time, LoopCount times (negative: for ever), and raises onFinished.
using System;
using System.IO;
using UnityEngine;

namespace MMT
{
    public class MobileMovieTexture : MonoBehaviour
    {
        public delegate void OnFinished(MobileMovieTexture sender);

        public event OnFinished onFinished;

        public string Path;
        public int LoopCount = -1;
        public bool PlayOnStart = true;
        public Material[] MovieMaterial;

        float m_duration;
        float m_playTime;
        int m_loopsPlayed;

        public bool IsPlaying { get; private set; }

        void Start()
        {
            if (PlayOnStart)
                Play();
        }

        public void Play()
        {
            IsPlaying = false;
            string file = System.IO.Path.IsPathRooted(Path) ? Path : Application.streamingAssetsPath + "/" + Path;
            if (!File.Exists(file))
            {
                Debug.LogError("MobileMovieTexture: movie not found: " + file);
                return;
            }
            if (!TryReadDuration(File.ReadAllBytes(file), out m_duration))
            {
                Debug.LogError("MobileMovieTexture: not an Ogg Theora movie: " + file);
                return;
            }
            m_playTime = 0.0f;
            m_loopsPlayed = 0;
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
            m_playTime = 0.0f;
        }

        void Update()
        {
            if (!IsPlaying)
                return;
            m_playTime += Time.deltaTime;
            while (IsPlaying && m_playTime >= m_duration)
            {
                m_loopsPlayed++;
                if (LoopCount >= 0 && m_loopsPlayed >= LoopCount)
                {
                    IsPlaying = false;
                    m_playTime = 0.0f;
                    if (onFinished != null)
                        onFinished(this);
                }
                else
                {
                    m_playTime = m_duration > 0.0f ? m_playTime - m_duration : 0.0f;
                }
            }
        }

        /// <summary>
        /// Length in seconds of the Theora stream in an Ogg file: frames (from the last page's
        /// granule position) times the frame duration (from the identification header).
        /// </summary>
        static bool TryReadDuration(byte[] data, out float seconds)
        {
            seconds = 0.0f;
            int serial = 0, shift = 0;
            uint rateNumerator = 0, rateDenominator = 0;
            long lastGranule = -1;
            bool found = false;
            int pos = 0;
            while (pos + 27 <= data.Length && data[pos] == 'O' && data[pos + 1] == 'g' && data[pos + 2] == 'g' && data[pos + 3] == 'S')
            {
                long granule = BitConverter.ToInt64(data, pos + 6);
                int pageSerial = BitConverter.ToInt32(data, pos + 14);
                int segments = data[pos + 26];
                int body = pos + 27 + segments;
                int bodyLength = 0;
                for (int i = 0; i < segments && pos + 27 + i < data.Length; i++)
                    bodyLength += data[pos + 27 + i];
                if (!found && body + 42 <= data.Length && data[body] == 0x80 && data[body + 1] == 't' && data[body + 2] == 'h' && data[body + 3] == 'e' && data[body + 4] == 'o' && data[body + 5] == 'r' && data[body + 6] == 'a')
                {
                    found = true;
                    serial = pageSerial;
                    rateNumerator = BigEndian(data, body + 22);
                    rateDenominator = BigEndian(data, body + 26);
                    shift = ((data[body + 40] & 3) << 3) | (data[body + 41] >> 5);
                }
                else if (found && pageSerial == serial && granule >= 0)
                {
                    lastGranule = granule;
                }
                pos = body + bodyLength;
            }
            if (!found || rateNumerator == 0 || lastGranule < 0)
                return false;
            long frames = (lastGranule >> shift) + (lastGranule & ((1L << shift) - 1));
            seconds = (float)(frames * (double)rateDenominator / rateNumerator);
            return true;
        }

        static uint BigEndian(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }
    }
}
