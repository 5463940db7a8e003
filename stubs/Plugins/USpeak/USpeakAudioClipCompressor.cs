// Stand-in for the USpeak voice library's clip compressor. A clip is mixed down to one channel,
// resampled to the band's rate (Narrow 8 kHz, Wide 16 kHz) and coded as 8-bit G.711 mu-law, one
// byte a sample; decompression reads mu-law (or A-law when isAlaw) back into a clip at that rate.
// This folder is compiled into Client (see Client.csproj): it uses the project's BandMode.
using System;
using UnityEngine;

namespace MoPhoGames.USpeak.Core
{
    public static class USpeakAudioClipCompressor
    {
        const int MuLawBias = 0x84;
        const int MuLawClip = 32635;

        static int SampleRate(BandMode mode)
        {
            return mode == BandMode.Narrow ? 8000 : 16000;
        }

        /// <summary>The clip coded at the wide band; samples gets the number of coded samples.</summary>
        public static byte[] CompressAudioClip(AudioClip clip, out int samples)
        {
            samples = 0;
            return CompressAudioClip(clip, ref samples, BandMode.Wide);
        }

        public static byte[] CompressAudioClip(AudioClip clip, ref int samples, BandMode mode)
        {
            float[] data = new float[clip.samples * clip.channels];
            clip.GetData(data, 0);
            int rate = SampleRate(mode);
            samples = clip.frequency > 0 ? (int)((long)clip.samples * rate / clip.frequency) : 0;
            byte[] coded = new byte[samples];
            for (int i = 0; i < samples; i++)
            {
                double source = (double)i * clip.frequency / rate;
                int index = (int)source;
                float fraction = (float)(source - index);
                float value = Mono(data, clip.channels, index, clip.samples) * (1.0f - fraction) + Mono(data, clip.channels, index + 1, clip.samples) * fraction;
                coded[i] = MuLawEncode((short)Mathf.Clamp(value * 32767.0f, -32768.0f, 32767.0f));
            }
            return coded;
        }

        /// <summary>A one-channel clip at the band's rate; samples 0 (or more than there are) takes all the data.</summary>
        public static AudioClip DecompressAudioClip(byte[] data, int samples, int channels, bool isAlaw, BandMode mode, float gain = 1.0f)
        {
            if (samples <= 0 || samples > data.Length)
                samples = data.Length;
            float[] pcm = new float[samples];
            for (int i = 0; i < samples; i++)
            {
                short value = isAlaw ? ALawDecode(data[i]) : MuLawDecode(data[i]);
                pcm[i] = Mathf.Clamp(value / 32768.0f * gain, -1.0f, 1.0f);
            }
            AudioClip clip = AudioClip.Create("USpeak", samples, 1, SampleRate(mode), false);
            clip.SetData(pcm, 0);
            return clip;
        }

        static float Mono(float[] data, int channels, int index, int frames)
        {
            if (index >= frames)
                index = frames - 1;
            if (index < 0)
                return 0.0f;
            float sum = 0.0f;
            for (int c = 0; c < channels; c++)
                sum += data[index * channels + c];
            return sum / channels;
        }

        static byte MuLawEncode(short pcm)
        {
            int sign = (pcm >> 8) & 0x80;
            int magnitude = sign != 0 ? -pcm : pcm;
            if (magnitude > MuLawClip)
                magnitude = MuLawClip;
            magnitude += MuLawBias;
            int exponent = 7;
            for (int mask = 0x4000; (magnitude & mask) == 0 && exponent > 0; mask >>= 1)
                exponent--;
            int mantissa = (magnitude >> (exponent + 3)) & 0x0F;
            return (byte)~(sign | (exponent << 4) | mantissa);
        }

        static short MuLawDecode(byte coded)
        {
            int value = ~coded;
            int sign = value & 0x80;
            int exponent = (value >> 4) & 0x07;
            int mantissa = value & 0x0F;
            int magnitude = (((mantissa << 3) + MuLawBias) << exponent) - MuLawBias;
            return (short)(sign != 0 ? -magnitude : magnitude);
        }

        static short ALawDecode(byte coded)
        {
            int value = coded ^ 0x55;
            int sign = value & 0x80;
            int exponent = (value >> 4) & 0x07;
            int mantissa = value & 0x0F;
            int magnitude = exponent == 0 ? (mantissa << 4) + 8 : ((mantissa << 4) + 0x108) << (exponent - 1);
            return (short)(sign != 0 ? magnitude : -magnitude);
        }
    }
}
