/*
 * Installs a ResManager-based async loader for SoundBank clips and provides a static switch that
 * gates the sound GC sweeping strategy.
 */
using UnityEngine;

namespace UniSound
{
	// 需要统一配置时可以使用UniSoundBufferEx进行Unity游戏音效绑定
	public class UniSoundBufferEx
	{
		public static void SetGCEnabled(bool enabled=true)
		{
		    _GcSweepingStrategy.enabled = enabled;
		}
	
	    public static void Initialize()
		{
            SoundBank._loader = _LoadFunc;
		}

        static void _LoadFunc(string dataPath, System.Action<AudioClip> asyncCallback)
        {
            Res.ResManager.Instance.LoadAsset(dataPath, (obj, retPath, arr) =>
            {
                // A null load result is replaced by SoundSystem.emptyAudioClip before the callback
                // runs.
                AudioClip result = obj == null ? global::SoundSystem.emptyAudioClip : obj as AudioClip;
                asyncCallback(result);
            });
        }
		
	    // 小内存释放
	    internal class _GcSweepingStrategy : Common.GcSweepingStrategy
	    {
            internal static bool enabled=true;
	        internal _GcSweepingStrategy() : base(0)
	        {
	        }

	        public override bool Sweepable()
	        {
                // Sweeping happens only when the shared static flag and the base strategy both
                // allow it.
                return enabled && base.Sweepable();
	        }
	    }
	}
}
