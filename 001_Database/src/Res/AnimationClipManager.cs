/*
 * Maps an animation name, weapon type and sex to a clip asset path, then loads and caches that
 * clip and attaches it to a Unity Animation component under the animation name. Three name lists
 * decide the folder: public names go under "public/", weapon names under the weapon's folder, and
 * the rest under the weapon folder split into male or female. Initialize must run before lookups
 * so that names from config join the lists. AttachClip then goes through GetClipPath, GetClip and
 * ResManager.SyncLoadAsset. Clear empties the clip cache, so later requests load again.
 */
using Common;
using Database;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Res
{
	public class AnimationClipManager : Singleton<AnimationClipManager>
	{
		/// <summary>
		/// Names here resolve to "public/&lt;name&gt;" whatever the weapon or sex; Initialize and
		/// AddPublicClipName append to this list.
		/// </summary>
		private string[] arrPublicClipNames = new string[]
		{
			"head_idle",
			"mountidle1",
			"mountidle2",
			"mountidle3",
			"mountidle4",
			"mountidle5",
			"mountidle6",
			"mountidle7",
			"mountidle8",
			"mountidle9",
			"mountidle10",
			"mountidle11",
			"mountidle12",
			"mountidle13",
			"mountidle14",
			"stun",
			"launch",
			"flyup",
			"flyturn",
			"flydown",
			"fishing_1",
			"fishing_2",
			"fishing_3",
			"dig_1",
			"dig_2",
			"dig_3",
			"cooking",
			"make",
			"sleep",
			"sitting"
		};
		/// <summary>
		/// Names here resolve to "&lt;weapon folder&gt;/&lt;name&gt;"; Initialize appends one
		/// "&lt;id&gt;born" entry for each player description.
		/// </summary>
		private string[] arrWeaponClipNames = new string[]
		{
			"baseattack1",
			"baseattack2",
			"baseattack3",
			"baseattack4",
			"baseattack5",
			"baseattack6",
			"baseattack7",
			"baseattack8",
			"baseattack9",
			"baseattack10",
			"battleready",
			"dead",
			"hit",
			"skillcast1",
			"skillcast2",
			"skillcast3",
			"skillcast4",
			"skillcast5",
			"skillcast6",
			"skillcast7",
			"skillcast8",
			"skillcast9",
			"skillcast10",
			"skillcast11",
			"skillcast12",
			"skillcast13",
			"skillcast14",
			"skillcast15",
			"zhansha"
		};
		/// <summary>
		/// Names here resolve to "&lt;weapon folder&gt;/&lt;male|female&gt;/&lt;name&gt;"; no
		/// method appends to this list.
		/// </summary>
		private string[] arrSexClipNames = new string[]
		{
			"stop",
			"idle",
			"idle_rest",
			"idle_rest1",
			"idle_rest2",
			"idle_rest3",
			"idle_rest4",
			"idle_rest5",
			"run",
			"sit",
			"stand_up",
			"victory",
			"jieshou",
			"pose",
			"login"
		};
		/// <summary>
		/// GetClipPath indexes this directly by weaponType, so weaponType must be 0 to 7; indexes 0
		/// and 1 both give "epee".
		/// </summary>
		private string[] arrWeaponName = new string[]
		{
			"epee",
			"epee",
			"sabre",
			"sword_shield",
			"dagger",
			"bow",
			"staff",
			"wand"
		};
		/// <summary>
		/// Cache keyed by the clip path before the "action/" prefix is added. A null entry is
		/// stored before loading, so a path whose load found nothing stays null and is not retried
		/// until Clear.
		/// </summary>
		private Dictionary<string, AnimationClip> dictClip = new Dictionary<string, AnimationClip>();
		public override void Initialize()
		{
			base.Initialize();
			// Bubble expression entries of type 2 are added to the public list, skipping names
			// already there; the weapon and sex lists are not checked here.
			CfgBubbleExpression[] bubbleExpressions = CfgBubbleExpression.GetAll();
			if (bubbleExpressions != null && bubbleExpressions.Length > 0)
			{
				List<string> publicClipNames = new List<string>(this.arrPublicClipNames);
				for (int i = 0; i < bubbleExpressions.Length; i++)
				{
					CfgBubbleExpression cfgBubbleExpression = bubbleExpressions[i];
					if (cfgBubbleExpression.type == 2 && !publicClipNames.Contains(cfgBubbleExpression.name))
					{
						publicClipNames.Add(cfgBubbleExpression.name);
					}
				}
				this.arrPublicClipNames = publicClipNames.ToArray();
			}
			// Each player description adds "<id>born" to the weapon list with no duplicate check;
			// for example, id 3 gives "3born", which resolves to a weapon-folder path.
			Cfgplayer_desc[] playerDescs = Cfgplayer_desc.GetAll();
			if (playerDescs != null && playerDescs.Length > 0)
			{
				List<string> weaponClipNames = new List<string>(this.arrWeaponClipNames);
				for (int j = 0; j < playerDescs.Length; j++)
				{
					weaponClipNames.Add(playerDescs[j].id.ToString() + "born");
				}
				this.arrWeaponClipNames = weaponClipNames.ToArray();
			}
		}
		public void AddPublicClipName(string name)
		{
			// "idle" is already in the sex list, so the check below would reject it anyway; this
			// return just skips building the lists.
			if (name == "idle")
			{
				return;
			}
			List<string> publicClipNames = new List<string>(this.arrPublicClipNames);
			List<string> weaponClipNames = new List<string>(this.arrWeaponClipNames);
			List<string> sexClipNames = new List<string>(this.arrSexClipNames);
			// A name is added only when no list holds it yet, so each added name resolves to
			// exactly one folder in GetClipPath.
			if (!publicClipNames.Contains(name) && !weaponClipNames.Contains(name) && !sexClipNames.Contains(name))
			{
				publicClipNames.Add(name);
				this.arrPublicClipNames = publicClipNames.ToArray();
			}
		}
		/// <summary>
		/// Follows the same rule as AddPublicClipName, but the new name goes to the weapon list.
		/// </summary>
		public void AddWeaponClipName(string name)
		{
			if (name == "idle")
			{
				return;
			}
			List<string> publicClipNames = new List<string>(this.arrPublicClipNames);
			List<string> weaponClipNames = new List<string>(this.arrWeaponClipNames);
			List<string> sexClipNames = new List<string>(this.arrSexClipNames);
			if (!publicClipNames.Contains(name) && !weaponClipNames.Contains(name) && !sexClipNames.Contains(name))
			{
				weaponClipNames.Add(name);
				this.arrWeaponClipNames = weaponClipNames.ToArray();
			}
		}
		public void AttachClip(Animation animation, string animationName, int weaponType, int sex, Action<string> action = null)
		{
			if (string.IsNullOrEmpty(animationName))
			{
				return;
			}
			// The clip is loaded or taken from the cache before the null check on animation, so a
			// null animation still triggers a load.
			string clipPath = this.GetClipPath(animationName, weaponType, sex);
			AnimationClip clip = this.GetClip(clipPath, action);
			if (animation == null || clip == null)
			{
				return;
			}
			AnimationClip attachedClip = animation.GetClip(animationName);
			// Reattaching the same clip object does nothing; a different clip already under this
			// name is removed first, so the name maps to the new clip.
			if (attachedClip == clip)
			{
				return;
			}
			if (attachedClip != null)
			{
				animation.RemoveClip(attachedClip);
			}
			animation.AddClip(clip, animationName);
		}
		/// <summary>
		/// Attaches a clip from an exact asset path under any name, bypassing GetClipPath and the
		/// dictClip cache, so each call loads again.
		/// </summary>
		public void AttachClip(Animation animation, string name, string animationPath, Action<string> action = null)
		{
			AnimationClip clip_Pure = this.GetClip_Pure(animationPath, action);
			if (animation == null || clip_Pure == null)
			{
				return;
			}
			AnimationClip clip = animation.GetClip(name);
			if (clip == clip_Pure)
			{
				return;
			}
			if (clip != null)
			{
				animation.RemoveClip(clip);
			}
			animation.AddClip(clip_Pure, name);
		}
		/// <summary>
		/// Only a cache miss loads, and the callback fires only on that first bundle load and only
		/// when the asset was found; later calls return the cached clip without calling it.
		/// </summary>
		private AnimationClip GetClip(string path, Action<string> action = null)
		{
			if (!this.dictClip.ContainsKey(path))
			{
				this.dictClip.Add(path, null);
				if (Global.LoadMode == 0)
				{
					this.PrepareClip_Not_Bundle(path);
				}
				else
				{
					this.PrepareClip_Bundle(path, action);
				}
			}
			return this.dictClip[path];
		}
		private AnimationClip GetClip_Pure(string path, Action<string> action = null)
		{
			if (Global.LoadMode == 0)
			{
				return this.PrepareClip_Not_Bundle_Pure(path);
			}
			return this.PrepareClip_Bundle_Pure(path, action);
		}
		private void PrepareClip_Bundle(string path, Action<string> action = null)
		{
			// Clip paths get the "action/" prefix before the blocking load; a non-clip asset
			// becomes null through the as cast.
			UnityEngine.Object asset = ResManager.Instance.SyncLoadAsset("action/" + path);
			if (asset != null)
			{
				this.dictClip[path] = asset as AnimationClip;
				Root.RunAction<string>(action, path);
			}
		}
		private AnimationClip PrepareClip_Bundle_Pure(string path, Action<string> action = null)
		{
			UnityEngine.Object asset = ResManager.Instance.SyncLoadAsset(path);
			if (asset != null)
			{
				Root.RunAction<string>(action, path);
				return asset as AnimationClip;
			}
			return null;
		}
		private void PrepareClip_Not_Bundle(string path)
		{
		}
		private AnimationClip PrepareClip_Not_Bundle_Pure(string path)
		{
			return null;
		}
		/// <summary>
		/// Searches the public, weapon and sex lists in that order and formats the first match. For
		/// example, "stun" gives "public/stun"; "hit" with weaponType 5 gives "bow/hit"; "run" with
		/// weaponType 2 and sex 1 gives "sabre/male/run", and with sex 0 gives "sabre/female/run".
		/// A name found in no list is logged as an error.
		/// </summary>
		private string GetClipPath(string animationName, int weaponType, int sex)
		{
			bool found = false;
			for (int i = 0; i < this.arrPublicClipNames.Length; i++)
			{
				if (this.arrPublicClipNames[i] == animationName)
				{
					found = true;
					break;
				}
			}
			if (found)
			{
				return string.Format("{0}/{1}", "public", animationName);
			}
			for (int j = 0; j < this.arrWeaponClipNames.Length; j++)
			{
				if (this.arrWeaponClipNames[j] == animationName)
				{
					found = true;
					break;
				}
			}
			if (found)
			{
				return string.Format("{0}/{1}", this.arrWeaponName[weaponType], animationName);
			}
			for (int k = 0; k < this.arrSexClipNames.Length; k++)
			{
				if (this.arrSexClipNames[k] == animationName)
				{
					found = true;
					break;
				}
			}
			if (found)
			{
				return string.Format("{0}/{1}/{2}", this.arrWeaponName[weaponType], (sex != 0) ? "male" : "female", animationName);
			}
			Debug.LogError("动作名字未被收集: " + animationName);
			return "";
		}
		public void Clear()
		{
			this.dictClip.Clear();
		}
	}
}
