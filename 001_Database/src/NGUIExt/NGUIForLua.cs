/*
 * Exposes NGUI UIEventListener event subscription to Lua scripts as a library of twenty C
 * functions, ten that add a handler and ten that remove one. Initialize registers the library on
 * the main Lua state, and OpenLib_ builds its function table. Each Add entry takes a GameObject
 * and either a Lua function or a method name, and builds a DelegateHolder through the matching
 * Create factory. It then wraps the holder's delegate, subscribes the wrapper to the listener
 * event and hands the holder back to Lua as a light-userdata handle. The Remove entry for the same
 * event takes that handle back, unsubscribes the wrapper and disposes the holder's Lua functor.
 */
using UnityEngine;
using UniLua;
using System;
using Common;
using UniLuax;
using UnityThreading;

namespace NGUIExt
{
	/// <summary>
	/// Every entry here follows the Lua C-function convention: it reads its arguments from the
	/// stack of the given state, pushes its results and returns how many it pushed.
	/// </summary>
	internal static class NGUIForLua
	{
		/// <summary>
		/// Used as the module name in Initialize, so Lua scripts reach the function table under
		/// this name.
		/// </summary>
		public const string LIB_NAME = "NGUIForLua";
		
		/// <summary>
		/// wrapper delegate for c sharp overloaded function, created when initialized
		/// </summary>
		#region created by generator

		internal static CSharpFunctionDelegate UIEventListener_Add_onSubmit = _UIEventListener_Add_onSubmit;
		/// <summary>
		/// Each field holds one delegate instance, created once during type initialization from the
		/// matching private entry. OpenLib_ registers these fields by name, so renaming one means
		/// changing its NameFuncPair too.
		/// </summary>
		internal static CSharpFunctionDelegate UIEventListener_Add_onClick = _UIEventListener_Add_onClick;
		internal static CSharpFunctionDelegate UIEventListener_Add_onDoubleClick = _UIEventListener_Add_onDoubleClick;
		internal static CSharpFunctionDelegate UIEventListener_Add_onHover = _UIEventListener_Add_onHover;
		internal static CSharpFunctionDelegate UIEventListener_Add_onPress = _UIEventListener_Add_onPress;
		internal static CSharpFunctionDelegate UIEventListener_Add_onSelect = _UIEventListener_Add_onSelect;
		internal static CSharpFunctionDelegate UIEventListener_Add_onScroll = _UIEventListener_Add_onScroll;
		internal static CSharpFunctionDelegate UIEventListener_Add_onDrag = _UIEventListener_Add_onDrag;
		internal static CSharpFunctionDelegate UIEventListener_Add_onDrop = _UIEventListener_Add_onDrop;
		internal static CSharpFunctionDelegate UIEventListener_Add_onKey = _UIEventListener_Add_onKey;


		/// <summary>
		/// The Remove group mirrors the Add group one to one, and each Remove entry accepts only
		/// handles of the delegate type its Add twin produced.
		/// </summary>
		internal static CSharpFunctionDelegate UIEventListener_Remove_onSubmit = _UIEventListener_Remove_onSubmit;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onClick = _UIEventListener_Remove_onClick;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onDoubleClick = _UIEventListener_Remove_onDoubleClick;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onHover = _UIEventListener_Remove_onHover;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onPress = _UIEventListener_Remove_onPress;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onSelect = _UIEventListener_Remove_onSelect;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onScroll = _UIEventListener_Remove_onScroll;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onDrag = _UIEventListener_Remove_onDrag;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onDrop = _UIEventListener_Remove_onDrop;
		internal static CSharpFunctionDelegate UIEventListener_Remove_onKey = _UIEventListener_Remove_onKey;
		
		#endregion

		/// <summary>
		/// Cached delegate for OpenLib_, passed to L_RequireF in Initialize.
		/// </summary>
		internal static CSharpFunctionDelegate OpenLib = OpenLib_;

		/// <summary>
		/// Pairs the C# delegate that NGUI calls with the LuaFunctor that delegate forwards to. The
		/// holder is the handle Lua receives from an Add entry and must pass back to the Remove
		/// entry. The class constraint on T lets default(T) stand for null.
		/// </summary>
		public class DelegateHolder<T> : IDisposable 
			where T : class
		{
			/// <summary>
			/// Runs only when the holder was never disposed, because both dispose paths leave
			/// luafunc null. It does not release the functor on the finalizer thread: it queues
			/// Dispose(true) on the Unity dispatcher. The queued lambda captures this, which keeps
			/// the holder alive until that work runs.
			/// </summary>
			~DelegateHolder()
			{
				if(luafunc != null)
					UnityThreadHelper.Dispatcher.Dispatch(()=> { Dispose(true); });
			}


			/// <summary>
			/// The Add entries overwrite this with their self-removing wrapper, so after
			/// subscription it is the exact instance attached to the listener event, which
			/// Delegate.Remove in the Remove entries must match.
			/// </summary>
			internal T func;
			/// <summary>
			/// Becomes null once disposed; the Dispose paths, the finalizer and the event wrappers
			/// all read null here as released.
			/// </summary>
			internal LuaFunctor luafunc;
			public DelegateHolder(T f, LuaFunctor lf) { func = f; luafunc = lf; }

			/// <summary>
			/// A second call does nothing because luafunc is already null. Suppressing finalization
			/// stops the finalizer from queueing a later dispatch for an already released holder.
			/// </summary>
			public void Dispose()
			{
				if(luafunc != null)
				{
					Dispose(true);
					GC.SuppressFinalize(this);
				}
			}

			/// <summary>
			/// The early return makes repeated calls harmless. Both callers pass true, so func is
			/// always cleared along with the functor.
			/// </summary>
			void Dispose( bool disposing )
			{
				if(luafunc == null)
					return;

				if(disposing)
				{
					func = default(T);
				}
				if(luafunc!=null)
				{
					// Nulling the field right after disposal is what the wrappers and the other
					// dispose paths test for.
					luafunc.Dispose();
					luafunc = null;
				}
			}
		}

		#region auxiliary methods

		/// <summary>
		/// Reads whatever userdata sits at idx. Callers cast the result with as, so a slot holding
		/// some other type becomes null rather than throwing.
		/// </summary>
		private static object ToObject(ILuaState L, int idx)
		{
		return L.ToUserData(idx);
		}

		/// <summary>
		/// Pushes the holder as light userdata; Lua gets an opaque handle it can only pass back to
		/// a Remove entry.
		/// </summary>
		private static void PushObject(ILuaState L, object o)
		{
		    L.PushLightUserData(o);
		}

		#endregion

		#region Lua Callback Entry

		/// <summary>
		/// Expects exactly two arguments: a GameObject and either a Lua function or the name of a
		/// Lua method. Any other count, or a second argument of another type, returns no results,
		/// so the Lua caller sees nil. On success it returns one value, the holder handle.
		/// </summary>
		static int _UIEventListener_Add_onSubmit(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.VoidDelegate> _func = null;
				{
					// A function value is captured by its stack slot, while a string goes through
					// the factory that builds a signature from the name.
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateVoidDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateVoidDelegate(L, methodName);
					}

					if(_func!=null)
					{
						// The listener is looked up or attached on the GameObject taken from
						// argument 1.
						var uieventlistener = UIEventListener.Get(_go);
						// The plain delegate is captured before func is replaced by the wrapper.
						// Without this copy the wrapper would call _func.func, which is itself,
						// and recurse.
						var incache = _func.func;
						// The variable is declared first so the lambda can refer to itself when it
						// unsubscribes.
						UIEventListener.VoidDelegate wrapper = null;
						// The release check runs on every event, so the wrapper drops itself on
						// the first firing after the functor is released, not at the moment of
						// release.
						wrapper = (_arg1) =>
						    {
						        // unsubscribe once the Lua function has been released
						        if (_func.luafunc == null || !_func.luafunc)
						            uieventlistener.onSubmit -= wrapper;

						        incache(_arg1);
						    };
						// Storing the wrapper here is what lets Remove find the subscribed
						// instance through the handle.
						_func.func = wrapper;

						uieventlistener.onSubmit += _func.func;
						// Paired with DeCacheExternalObject on the same holder in the Remove
						// entry.
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						// Lua must keep this handle in order to unsubscribe later.
						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Expects the same GameObject and the handle from the onSubmit Add entry. A handle of
		/// another delegate type fails the cast and returns no results. Success returns true.
		/// </summary>
		static int _UIEventListener_Remove_onSubmit(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.VoidDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.VoidDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					// Delegate.Remove removes the last matching entry from the invocation list and
					// returns the list unchanged when the wrapper is absent, for example after it
					// removed itself. This must run before Dispose, because Dispose clears func.
					uieventlistener.onSubmit = (UIEventListener.VoidDelegate)System.Delegate.Remove(uieventlistener.onSubmit, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					// Disposing last releases the Lua functor; a later Remove call with the same
					// handle still passes the cast and repeats these steps on an already released
					// holder.
					_delholder.Dispose();

					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Same flow as the onSubmit entry, but on onClick with a VoidDelegate that receives only
		/// the GameObject.
		/// </summary>
		static int _UIEventListener_Add_onClick(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.VoidDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateVoidDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateVoidDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.VoidDelegate wrapper = null;
						wrapper = (_arg1) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onClick -= wrapper;

						        incache(_arg1);
						    };
						_func.func = wrapper;

						// Subscribing wrapper directly is equivalent to subscribing _func.func,
						// since the line above made them the same instance.
						uieventlistener.onClick += wrapper;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Undoes one onClick subscription made through the handle in argument 2.
		/// </summary>
		static int _UIEventListener_Remove_onClick(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.VoidDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.VoidDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onClick = (UIEventListener.VoidDelegate)System.Delegate.Remove(uieventlistener.onClick, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Same flow as the onSubmit entry, on onDoubleClick.
		/// </summary>
		static int _UIEventListener_Add_onDoubleClick(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.VoidDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateVoidDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateVoidDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.VoidDelegate wrapper = null;
						wrapper = (_arg1) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onDoubleClick -= wrapper;

						        incache(_arg1);
						    };
						_func.func = wrapper;

						uieventlistener.onDoubleClick += _func.func;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Undoes one onDoubleClick subscription made through the handle in argument 2.
		/// </summary>
		static int _UIEventListener_Remove_onDoubleClick(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.VoidDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.VoidDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onDoubleClick = (UIEventListener.VoidDelegate)System.Delegate.Remove(uieventlistener.onDoubleClick, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Hover events carry a GameObject and a bool, so this entry builds the holder through
		/// CreateBoolDelegate and its wrapper forwards both values.
		/// </summary>
		static int _UIEventListener_Add_onHover(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.BoolDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateBoolDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateBoolDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.BoolDelegate wrapper = null;
						wrapper = (_arg1, _arg2) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onHover -= wrapper;

						        incache(_arg1, _arg2);
						    };
						_func.func = wrapper;

						uieventlistener.onHover += _func.func;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Accepts only a BoolDelegate holder, so a handle from a VoidDelegate event returns no
		/// results here.
		/// </summary>
		static int _UIEventListener_Remove_onHover(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.BoolDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.BoolDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onHover = (UIEventListener.BoolDelegate)System.Delegate.Remove(uieventlistener.onHover, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Press events share the BoolDelegate shape with hover, so the body matches the onHover
		/// entry apart from the event field.
		/// </summary>
		static int _UIEventListener_Add_onPress(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.BoolDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateBoolDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateBoolDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.BoolDelegate wrapper = null;
						wrapper = (_arg1, _arg2) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onPress -= wrapper;

						        incache(_arg1, _arg2);
						    };
						_func.func = wrapper;

						uieventlistener.onPress += _func.func;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Undoes one onPress subscription made through the handle in argument 2.
		/// </summary>
		static int _UIEventListener_Remove_onPress(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.BoolDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.BoolDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onPress = (UIEventListener.BoolDelegate)System.Delegate.Remove(uieventlistener.onPress, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Select events also use BoolDelegate; only the event field differs from the onHover
		/// entry.
		/// </summary>
		static int _UIEventListener_Add_onSelect(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.BoolDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateBoolDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateBoolDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.BoolDelegate wrapper = null;
						wrapper = (_arg1, _arg2) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onSelect -= wrapper;

						        incache(_arg1, _arg2);
						    };
						_func.func = wrapper;

						uieventlistener.onSelect += _func.func;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Undoes one onSelect subscription made through the handle in argument 2.
		/// </summary>
		static int _UIEventListener_Remove_onSelect(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.BoolDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.BoolDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onSelect = (UIEventListener.BoolDelegate)System.Delegate.Remove(uieventlistener.onSelect, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					// This entry reports true on success, like the other Remove entries.
					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Scroll events carry a GameObject and a float delta, so the holder comes from
		/// CreateFloatDelegate.
		/// </summary>
		static int _UIEventListener_Add_onScroll(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.FloatDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateFloatDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateFloatDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.FloatDelegate wrapper = null;
						wrapper = (_arg1, _arg2) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onScroll -= wrapper;

						        incache(_arg1, _arg2);
						    };
						_func.func = wrapper;

						uieventlistener.onScroll += _func.func;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Accepts only a FloatDelegate holder from the onScroll Add entry.
		/// </summary>
		static int _UIEventListener_Remove_onScroll(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.FloatDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.FloatDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onScroll = (UIEventListener.FloatDelegate)System.Delegate.Remove(uieventlistener.onScroll, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					// This entry also reports true on success.
					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Drag events carry a GameObject and a Vector2 delta, so the holder comes from
		/// CreateVectorDelegate.
		/// </summary>
		static int _UIEventListener_Add_onDrag(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.VectorDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateVectorDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateVectorDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.VectorDelegate wrapper = null;
						wrapper = (_arg1, _arg2) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onDrag -= wrapper;

						        incache(_arg1, _arg2);
						    };
						_func.func = wrapper;

						uieventlistener.onDrag += _func.func;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Accepts only a VectorDelegate holder from the onDrag Add entry.
		/// </summary>
		static int _UIEventListener_Remove_onDrag(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.VectorDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.VectorDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onDrag = (UIEventListener.VectorDelegate)System.Delegate.Remove(uieventlistener.onDrag, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Drop events carry the target GameObject and the dragged GameObject, so the holder comes
		/// from CreateObjectDelegate.
		/// </summary>
		static int _UIEventListener_Add_onDrop(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.ObjectDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateObjectDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateObjectDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.ObjectDelegate wrapper = null;
						wrapper = (_arg1, _arg2) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onDrop -= wrapper;

						        incache(_arg1, _arg2);
						    };
						_func.func = wrapper;

						uieventlistener.onDrop += _func.func;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Accepts only an ObjectDelegate holder from the onDrop Add entry.
		/// </summary>
		static int _UIEventListener_Remove_onDrop(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.ObjectDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.ObjectDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onDrop = (UIEventListener.ObjectDelegate)System.Delegate.Remove(uieventlistener.onDrop, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Key events carry a GameObject and a KeyCode, so the holder comes from
		/// CreateKeyCodeDelegate.
		/// </summary>
		static int _UIEventListener_Add_onKey(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.KeyCodeDelegate> _func = null;
				{
					if (L.Type(2)==LuaType.Function)
					{
						_func = CreateKeyCodeDelegate(L, 2);
					}
					else if (L.Type(2) == LuaType.String)
					{
						string methodName = L.ToString(2);
					    _func = CreateKeyCodeDelegate(L, methodName);
					}

					if(_func!=null)
					{
						var uieventlistener = UIEventListener.Get(_go);
						var incache = _func.func;
						UIEventListener.KeyCodeDelegate wrapper = null;
						wrapper = (_arg1, _arg2) =>
						    {
						        // unsubscribe once the Lua function has been released
                                if (_func.luafunc == null || !_func.luafunc)
                                    uieventlistener.onKey -= wrapper;

						        incache(_arg1, _arg2);
						    };
						_func.func = wrapper;

						uieventlistener.onKey += _func.func;
						uieventlistener.EnCacheExternalObject(_func); // Original C Sharp object will dereference

						PushObject(_L, _func);
						return 1;
					}
				}

			}
			return 0;
		}

		/// <summary>
		/// Accepts only a KeyCodeDelegate holder from the onKey Add entry.
		/// </summary>
		static int _UIEventListener_Remove_onKey(ILuaState _L)
		{
			ILuaState L = _L;
			if(L.GetTop() == 2)
			{
				var _go = ToObject(_L, 1) as UnityEngine.GameObject;

				DelegateHolder<UIEventListener.KeyCodeDelegate> _delholder = ToObject(_L, 2) as DelegateHolder<UIEventListener.KeyCodeDelegate>;
				if(_delholder!=null)
				{
					var uieventlistener = UIEventListener.Get(_go);
					uieventlistener.onKey = (UIEventListener.KeyCodeDelegate)System.Delegate.Remove(uieventlistener.onKey, _delholder.func);
					uieventlistener.DeCacheExternalObject(_delholder); // GC
					_delholder.Dispose();

					L.PushBoolean(true);
					return 1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Called through L_RequireF when the library is loaded. The names registered here are the
		/// exact keys Lua scripts use to call these entries.
		/// </summary>
		static int OpenLib_(ILuaState _L)
		{
			ILuaState L = _L;
			NameFuncPair[] reg = 
			{
new NameFuncPair("UIEventListener_Add_onSubmit", UIEventListener_Add_onSubmit),
new NameFuncPair("UIEventListener_Add_onClick", UIEventListener_Add_onClick),
new NameFuncPair("UIEventListener_Add_onDoubleClick", UIEventListener_Add_onDoubleClick),
new NameFuncPair("UIEventListener_Add_onHover", UIEventListener_Add_onHover),
new NameFuncPair("UIEventListener_Add_onPress", UIEventListener_Add_onPress),
new NameFuncPair("UIEventListener_Add_onSelect", UIEventListener_Add_onSelect),
new NameFuncPair("UIEventListener_Add_onScroll", UIEventListener_Add_onScroll),
new NameFuncPair("UIEventListener_Add_onDrag", UIEventListener_Add_onDrag),
new NameFuncPair("UIEventListener_Add_onDrop", UIEventListener_Add_onDrop),
new NameFuncPair("UIEventListener_Add_onKey", UIEventListener_Add_onKey),

new NameFuncPair("UIEventListener_Remove_onSubmit", UIEventListener_Remove_onSubmit),
new NameFuncPair("UIEventListener_Remove_onClick", UIEventListener_Remove_onClick),
new NameFuncPair("UIEventListener_Remove_onDoubleClick", UIEventListener_Remove_onDoubleClick),
new NameFuncPair("UIEventListener_Remove_onHover", UIEventListener_Remove_onHover),
new NameFuncPair("UIEventListener_Remove_onPress", UIEventListener_Remove_onPress),
new NameFuncPair("UIEventListener_Remove_onSelect", UIEventListener_Remove_onSelect),
new NameFuncPair("UIEventListener_Remove_onScroll", UIEventListener_Remove_onScroll),
new NameFuncPair("UIEventListener_Remove_onDrag", UIEventListener_Remove_onDrag),
new NameFuncPair("UIEventListener_Remove_onDrop", UIEventListener_Remove_onDrop),
new NameFuncPair("UIEventListener_Remove_onKey", UIEventListener_Remove_onKey),
			};

			// Creates a new table holding all twenty functions and pushes it onto the stack.
			L.L_NewLib(reg);

			// The one result is the table just pushed, which L_RequireF then stores under
			// LIB_NAME.
			return 1;
		}

		#endregion

		/// <summary>
		/// Must run before any Lua script uses the library. It works on the main Lua thread only,
		/// so every entry above runs against that state.
		/// </summary>
		public static void Initialize()
		{
			ILuaState L = LuaTasker.GetLuaMainThread();
			// Following Lua's luaL_requiref, this calls OpenLib if LIB_NAME is not yet in
			// package.loaded, stores the returned table there, and because the last argument is
			// true also sets a global of the same name.
			L.L_RequireF(LIB_NAME, OpenLib, true);
		}

		#region Create Delegate Methods


		/// <summary>
		/// Finds the Lua function by a signature built from the name; for methodName "OnOk" the
		/// text passed to LuaFunctor is "void OnOk( UnityEngine.GameObject )".
		/// </summary>
		public static DelegateHolder<UIEventListener.VoidDelegate> CreateVoidDelegate(ILuaState L, string methodName)
		{
			string twypical = string.Format("void {0}( UnityEngine.GameObject )",methodName);
			var lf = new LuaFunctor(L, twypical);
			// GC collect callback by attached to the given delegate, so memory alloc/unalloc can be balanced.
			return new DelegateHolder<UIEventListener.VoidDelegate>(go =>
			{
				// The closure holds lf directly, so it keeps forwarding to the same functor even
				// after the holder's own fields are cleared.
				lf.Invoke<UnityEngine.GameObject>(go);
			}, lf);
		}

		/// <summary>
		/// Captures the Lua function found at functionIndex on the stack of L; the Add entries
		/// always pass index 2.
		/// </summary>
		public static DelegateHolder<UIEventListener.VoidDelegate> CreateVoidDelegate(ILuaState L, int functionIndex)
		{
			var lf = new LuaFunctor(L, functionIndex);
			return new DelegateHolder<UIEventListener.VoidDelegate>(go =>
			{
				lf.Invoke<UnityEngine.GameObject>(go);
			}, lf);
		}

		/// <summary>
		/// For methodName "OnHover" the signature is "void OnHover( UnityEngine.GameObject, bool
		/// )", so Lua receives the object and the state flag in that order.
		/// </summary>
		public static DelegateHolder<UIEventListener.BoolDelegate> CreateBoolDelegate(ILuaState L, string methodName)
		{
			string twypical = string.Format("void {0}( UnityEngine.GameObject, bool )",methodName);
			var lf = new LuaFunctor(L, twypical);
			// GC collect callback by attached to the given delegate, so memory alloc/unalloc can be balanced.
			return new DelegateHolder<UIEventListener.BoolDelegate>((go, state) =>
			{
				lf.Invoke<UnityEngine.GameObject, bool>(go, state);
			}, lf);
		}

		/// <summary>
		/// Same as the named variant, but takes the Lua function from stack slot functionIndex.
		/// </summary>
		public static DelegateHolder<UIEventListener.BoolDelegate> CreateBoolDelegate(ILuaState L, int functionIndex)
		{
			var lf = new LuaFunctor(L, functionIndex);
			return new DelegateHolder<UIEventListener.BoolDelegate>((go, state) =>
			{
				lf.Invoke<UnityEngine.GameObject, bool>(go, state);
			}, lf);
		}

		/// <summary>
		/// The signature adds a float after the GameObject, matching the scroll delta passed by the
		/// delegate.
		/// </summary>
		public static DelegateHolder<UIEventListener.FloatDelegate> CreateFloatDelegate(ILuaState L, string methodName)
		{
			string twypical = string.Format("void {0}( UnityEngine.GameObject, float )",methodName);
			var lf = new LuaFunctor(L, twypical);
			// GC collect callback by attached to the given delegate, so memory alloc/unalloc can be balanced.
			return new DelegateHolder<UIEventListener.FloatDelegate>((go, delta) =>
			{
				lf.Invoke<UnityEngine.GameObject, float>(go, delta);
			}, lf);
		}

		/// <summary>
		/// Stack-slot variant of the float factory.
		/// </summary>
		public static DelegateHolder<UIEventListener.FloatDelegate> CreateFloatDelegate(ILuaState L, int functionIndex)
		{
			var lf = new LuaFunctor(L, functionIndex);
			return new DelegateHolder<UIEventListener.FloatDelegate>((go, delta) =>
			{
				lf.Invoke<UnityEngine.GameObject, float>(go, delta);
			}, lf);
		}

		/// <summary>
		/// The signature adds a UnityEngine.Vector2 after the GameObject, matching the drag delta.
		/// </summary>
		public static DelegateHolder<UIEventListener.VectorDelegate> CreateVectorDelegate(ILuaState L, string methodName)
		{
			string twypical = string.Format("void {0}( UnityEngine.GameObject, UnityEngine.Vector2 )",methodName);
			var lf = new LuaFunctor(L, twypical);
			// GC collect callback by attached to the given delegate, so memory alloc/unalloc can be balanced.
			return new DelegateHolder<UIEventListener.VectorDelegate>((go, delta) =>
			{
				lf.Invoke<UnityEngine.GameObject, UnityEngine.Vector2>(go, delta);
			}, lf);
		}

		/// <summary>
		/// Stack-slot variant of the Vector2 factory.
		/// </summary>
		public static DelegateHolder<UIEventListener.VectorDelegate> CreateVectorDelegate(ILuaState L, int functionIndex)
		{
			var lf = new LuaFunctor(L, functionIndex);
			return new DelegateHolder<UIEventListener.VectorDelegate>((go, delta) =>
			{
				lf.Invoke<UnityEngine.GameObject, UnityEngine.Vector2>(go, delta);
			}, lf);
		}

		public static DelegateHolder<UIEventListener.ObjectDelegate> CreateObjectDelegate(ILuaState L, string methodName)
		{
			// This signature lists both GameObjects, matching the two arguments the delegate
			// below passes.
			string twypical = string.Format("void {0}( UnityEngine.GameObject, UnityEngine.GameObject )",methodName);
			var lf = new LuaFunctor(L, twypical);
			// GC collect callback by attached to the given delegate, so memory alloc/unalloc can be balanced.
			return new DelegateHolder<UIEventListener.ObjectDelegate>((go, draggedObject) =>
			{
				lf.Invoke<UnityEngine.GameObject, UnityEngine.GameObject>(go, draggedObject);
			}, lf);
		}

		/// <summary>
		/// Stack-slot variant of the two-GameObject factory; the first argument is the receiving
		/// object and the second the dragged one.
		/// </summary>
		public static DelegateHolder<UIEventListener.ObjectDelegate> CreateObjectDelegate(ILuaState L, int functionIndex)
		{
			var lf = new LuaFunctor(L, functionIndex);
			return new DelegateHolder<UIEventListener.ObjectDelegate>((go, draggedObject) =>
			{
				lf.Invoke<UnityEngine.GameObject, UnityEngine.GameObject>(go, draggedObject);
			}, lf);
		}

		/// <summary>
		/// The signature adds a UnityEngine.KeyCode after the GameObject, matching the key passed
		/// by the delegate.
		/// </summary>
		public static DelegateHolder<UIEventListener.KeyCodeDelegate> CreateKeyCodeDelegate(ILuaState L, string methodName)
		{
			string twypical = string.Format("void {0}( UnityEngine.GameObject, UnityEngine.KeyCode )",methodName);
			var lf = new LuaFunctor(L, twypical);
			// GC collect callback by attached to the given delegate, so memory alloc/unalloc can be balanced.
			return new DelegateHolder<UIEventListener.KeyCodeDelegate>((go, key) =>
			{
				lf.Invoke<UnityEngine.GameObject, UnityEngine.KeyCode>(go, key);
			}, lf);
		}

		/// <summary>
		/// Stack-slot variant of the KeyCode factory; like the others, it returns a holder that
		/// owns lf and must be disposed through the Remove entry or its finalizer.
		/// </summary>
		public static DelegateHolder<UIEventListener.KeyCodeDelegate> CreateKeyCodeDelegate(ILuaState L, int functionIndex)
		{
			var lf = new LuaFunctor(L, functionIndex);
			return new DelegateHolder<UIEventListener.KeyCodeDelegate>((go, key) =>
			{
				lf.Invoke<UnityEngine.GameObject, UnityEngine.KeyCode>(go, key);
			}, lf);
		}

		#endregion
		
	}
}
