/*
 * Pairs a C# delegate with a Lua function handle. LuaDelegate owns the handle and releases it
 * once, through Dispose or else through its finalizer. The LuaAction and LuaFunc classes only hold
 * the two values, with the handle marked NonSerialized so serialization skips it.
 */
using System;
using UniLuax;

namespace Common
{
	public sealed class LuaDelegate<T> : IDisposable where T : class
	{
		public T csFunc;
		[NonSerialized] public LuaFunctor luaFunc;

		public LuaDelegate(LuaFunctor f, T a)
		{
			csFunc = a;
			luaFunc = f;
		}

		/// <summary>
		/// Releases the Lua handle if Dispose never ran while a handle was present.
		/// </summary>
		~LuaDelegate()
		{
			_Dispose();
		}

		private void _Dispose()
		{
			if (luaFunc != null)
			{
				luaFunc.Dispose();
				luaFunc = null;
			}
			csFunc = null;
		}

		/// <summary>
		/// The finalizer is suppressed only when a handle is released here; with no handle it stays
		/// registered but then only clears fields.
		/// </summary>
		public void Dispose()
		{
			csFunc = null;
			if (luaFunc != null)
			{
				this._Dispose();
				GC.SuppressFinalize(this);
			}
		}
	}

	public class LuaAction
	{
		public Action csFunc;
		[NonSerialized] public LuaFunctor luaFunc;
		
		public LuaAction(Action a, LuaFunctor f)
		{
			csFunc = a;
			luaFunc = f;
		}
	}	
	public class LuaAction<T>
	{
		public Action<T> csFunc;
		[NonSerialized] public LuaFunctor luaFunc;
		
		public LuaAction(Action<T> a, LuaFunctor f)
		{
			csFunc = a;
			luaFunc = f;
		}
	}	
	public class LuaAction<T1,T2>
	{
		public Action<T1,T2> csFunc;
		[NonSerialized] public LuaFunctor luaFunc;
		
		public LuaAction(Action<T1,T2> a, LuaFunctor f)
		{
			csFunc = a;
			luaFunc = f;
		}
	}	
	public class LuaAction<T1,T2,T3>
	{
		public Action<T1,T2,T3> csFunc;
		[NonSerialized] public LuaFunctor luaFunc;
		
		public LuaAction(Action<T1,T2,T3> a, LuaFunctor f)
		{
			csFunc = a;
			luaFunc = f;
		}
	}	

	//func
	public class LuaFunc<TResult>
	{
		public Func<TResult> csFunc;
		[NonSerialized] public LuaFunctor luaFunc;
		
		public LuaFunc(Func<TResult> a, LuaFunctor f)
		{
			csFunc = a;
			luaFunc = f;
		}
	}

	public class LuaFunc<T, TResult>
	{
		public Func<T, TResult> csFunc;
		[NonSerialized] public LuaFunctor luaFunc;
		
		public LuaFunc(Func<T, TResult> a, LuaFunctor f)
		{
			csFunc = a;
			luaFunc = f;
		}
	}

	public class LuaFunc<T1, T2, TResult>
	{
		public Func<T1, T2, TResult> csFunc;
		[NonSerialized] public LuaFunctor luaFunc;
		
		public LuaFunc(Func<T1, T2, TResult> a, LuaFunctor f)
		{
			csFunc = a;
			luaFunc = f;
		}
	}

	public class LuaFunc<T1, T2, T3, TResult>
	{
		public Func<T1, T2, T3, TResult> csFunc;
		[NonSerialized] public LuaFunctor luaFunc;
		
		public LuaFunc(Func<T1, T2, T3, TResult> a, LuaFunctor f)
		{
			csFunc = a;
			luaFunc = f;
		}
	}
}
