/*
 * Holds the state of one queued ResManager load: the requested path and its lowercase key, the
 * target status that counts as finished, the priority, the bundle, the pending asset request, the
 * loaded asset, and the paired callback and params lists. Init prepares a unit and Clear resets it
 * for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Res
{
	internal class ResUnit
	{
		public override string ToString()
		{
			return string.Format("{0},{1},{2},{3}", new object[]
			{
				this.path,
				this.bundle,
				this.status,
				this.errorMsg
			});
		}
		/// <summary>
		/// Index-matched with listCallbackParams.
		/// </summary>
		internal List<Action<UnityEngine.Object, string, object[]>> listCallback = new List<Action<UnityEngine.Object, string, object[]>>();
		internal List<object[]> listCallbackParams = new List<object[]>();
		internal ResUnitStatus status = ResUnitStatus.Failed;
		private ResUnitStatus _targetStatus = ResUnitStatus.AssetLoaded;
		internal string path;
		private string _lowerPath;
		internal AssetBundle bundle;
		internal AssetBundleRequest abRequest;
		internal UnityEngine.Object asset;
		internal string errorMsg;
		internal byte _priority;
		internal string lowerPath
		{
			get
			{
				return this._lowerPath;
			}
		}
		/// <summary>
		/// True once status reaches the target in enum order, so a unit that targets BundleLoaded
		/// is finished as soon as its bundle opens.
		/// </summary>
		internal bool isLoadOk
		{
			get
			{
				return this.status >= this._targetStatus;
			}
		}
		internal ResUnitStatus targetStatus
		{
			get
			{
				return this._targetStatus;
			}
		}
		internal byte priority
		{
			get
			{
				return this._priority;
			}
		}
		internal void Init(string _path, ResUnitStatus _tStatus, byte _priority)
		{
			this.status = ResUnitStatus.Wait;
			this._targetStatus = _tStatus;
			this._priority = _priority;
			this.path = _path;
			this._lowerPath = this.path.ToLower();
		}
		internal void Clear()
		{
			this.path = (this._lowerPath = (this.errorMsg = ""));
			this.bundle = null;
			this.abRequest = null;
			this.asset = null;
			this.listCallback.Clear();
			this.listCallbackParams.Clear();
			this.status = ResUnitStatus.Wait;
			this._targetStatus = ResUnitStatus.Failed;
		}
	}
}
