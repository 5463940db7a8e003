/*
 * Runs Lua scripts as coroutines of one UniLua main state and steps them from C#, with frame and
 * millisecond waits, exit handlers, per-thread storage and runs queued for later. Initialize
 * builds the current LuaContext: it opens the standard libraries, registers the LuaThread library
 * and a few globals, and leaves an empty stack. RunFile and RunString create a coroutine with
 * CreateThread and load the chunk, optionally under a sandbox _ENV table. They run the chunk body,
 * then resume its entry function, which is "main" unless told otherwise. A thread started without
 * a bank goes into the context's children and is stepped by LuaTasker.Run; a banked thread is
 * stepped by its bank's RunScript. A static map from each coroutine state to its LuaThread lets
 * the Lua-callable functions find their thread, and Destroy releases the thread's registry
 * references and removes it from that map.
 */
namespace UniLuax
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UniLua;
	using UniLua.Tools;

	public static class LuaTasker
	{
		/// <summary>
		/// CompileError is returned only when a loader reports failure; Failed covers a missing
		/// main state, a yielded thread, a failed coroutine creation and an entry function that
		/// errors.
		/// </summary>
		public enum ResultCode
		{
			OK,

			CompileError,

			Failed,
		}

		/// <summary>
		/// A loader must leave the loaded chunk on top of the thread's stack and return true; on
		/// false the caller reports a compile error. The Raw form loads straight onto a state, with
		/// no thread to record a source name on.
		/// </summary>
		public delegate bool SourceLoaderFunc (LuaThread thread, string loaderArg);
		public delegate bool RawSourceLoaderFunc (ILuaState L, string loaderArg);

		/// <summary>
		/// These are the standard Lua values: LUA_NOREF marks that no registry reference is held,
		/// LUA_REGISTRYINDEX is the registry pseudo-index, and LUA_MULTRET keeps every result of a
		/// call.
		/// </summary>
		private const int LUA_NOREF = -2;
		private const int LUA_REGISTRYINDEX = -1001000;
		private const int LUA_MULTRET = -1;

		/// <summary>
		/// A script bank manages a group of running scripts
		/// </summary>
		public class LuaThreadBank
		{
			public object userData;
			/// <summary>
			/// Created on the first AddThread and set back to null by Close, so every reader must
			/// allow for null; the static helpers further down read it directly.
			/// </summary>
			internal List<LuaThread> scripts;
			//-------------------------------------------------------
			public LuaThreadBank ()
			{
			}

			/// <summary>
			/// Each thread is closed, which destroys it and runs its exit handlers, before the list
			/// is dropped; a later AddThread starts a new list. The result is OK in every case.
			/// </summary>
			public LuaTasker.ResultCode Close ()
			{
				if (scripts != null) {
					int count = scripts.Count;
					for (int i = 0; i < count; i++) {
						if (scripts [i].Close () != LuaTasker.ResultCode.OK) {
							ULDebug.Log ("CloseAll : Close failed!\n");//get lua error
						}
					}
					scripts.Clear ();
					scripts = null;
				}
				return ResultCode.OK;
			}

			/// <summary>
			/// There is no duplicate check, so adding the same thread twice lists it twice. The
			/// back-reference set here is what LuaPostRunFile and LuaPostRunSource use to queue new
			/// scripts into the same bank.
			/// </summary>
			public void AddThread (LuaThread thread)
			{
				if (scripts == null) {
					scripts = new List<LuaThread> ();
				}
				scripts.Add (thread);
				thread.AttachToBank (this);
			}

			/// <summary>
			/// Steps each thread once by timeMS, then drops threads whose handle became null,
			/// because Destroy clears it. Removal waits until after the loop so that indexes stay
			/// stable while stepping. The result is OK in every case.
			/// </summary>
			public LuaTasker.ResultCode RunScript (int timeMS)
			{
				LuaTasker.ResultCode code = LuaTasker.ResultCode.OK;
				if (scripts != null) {
					for (int i = 0; i < scripts.Count; i++) {
						LuaThread script = scripts [i];
						script.Internal_Run (timeMS);
					}
					scripts.RemoveAll (t => {
						return t.handle == null;
					});
				}
				return code;
			}

			/// <summary>
			/// Zero both before the first AddThread and after Close.
			/// </summary>
			public int Count {
				get {
					if (scripts != null) {
						return scripts.Count;
					}
					return 0;
				}
			}

			/// <summary>
			/// Returns null for an index outside 0..Count-1 or when the list does not exist.
			/// </summary>
			public LuaTasker.LuaThread Get (int index)
			{
				if (scripts != null && index >= 0 && index < scripts.Count) {
					return scripts [index];
				}
				return null;
			}

			public LuaTasker.LuaThread Find (int id)
			{
				// An empty or closed bank finds nothing.
				for (int i = 0; scripts != null && i < scripts.Count; i++) {
					// Returns the first match. Destroy sets a thread's id to 0, so a destroyed
					// thread still in the list matches an id of 0 until RunScript removes it.
					if (scripts [i].threadId == id) {
						return scripts [i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Wraps one Lua coroutine. Two registry references keep the coroutine and its callback
		/// table alive until Destroy releases them, and each step counts down the wait counters
		/// before resuming the script.
		/// </summary>
		public class LuaThread
		{
			/// <summary>
			/// One counter is shared by every thread and every queued PostRunInfo. Pre-increment
			/// makes the first id 1, so generated ids start above the 0 that Destroy assigns.
			/// </summary>
			private static int idGen = 0;
			public static int GenId ()
			{
				return ++idGen;
			}

			private int id;
			private LuaThreadBank bank;
			private LuaContext ctx;
			private ILuaState self;
			/// <summary>
			/// Registry reference that keeps the coroutine from being collected; LUA_NOREF after
			/// Destroy. LuaTasker.Run uses this value to decide whether a child is gone.
			/// </summary>
			private int stateRef = LUA_NOREF;
			/// <summary>
			/// Registry reference to a table that holds callbacks stored by name and the
			/// exit-handler list; it stays LUA_NOREF until a script calls RegisterCallback or
			/// AtExit.
			/// </summary>
			private int localMethodsRef = LUA_NOREF;
			private EnvType envType = EnvType.Default;

			private object bindedUserData;
			private string sourceFile = string.Empty;
			private string sourceCode = string.Empty;
			private string commandLine = string.Empty;

			/// <summary>
			/// waitFrame drops by one on each step, and waitTime drops by timeMS only once
			/// waitFrame reaches 0. The script resumes only when both are at or below 0.
			/// </summary>
			private int waitFrame;
			private int waitTime;
			/// <summary>
			/// Milliseconds summed over every step, including steps spent waiting.
			/// </summary>
			private int runTime;

			private int exitCode;
			/// <summary>
			/// exit is set by Terminate or Destroy. exitCallDone makes the exit handlers run at
			/// most once.
			/// </summary>
			private bool exit;
			private bool exitCallDone;

			private Dictionary<string,object> tls;
			/// <summary>
			/// Invoked once by CoContinueFunc the next time the coroutine resumes after a yield,
			/// then cleared.
			/// </summary>
			private Action continueAction;

			/// <summary>
			/// An id of 0 or less is replaced by a generated one; a positive id is used as given,
			/// with no check against ids already in use.
			/// </summary>
			private LuaThread (int _id)
			{
				if (_id <= 0) {
					_id = LuaThread.GenId ();
				}
				this.id = _id;
			}

			public int threadId {
				get {
					return id;
				}
			}

			public int GetExitCode ()
			{
				return exitCode;
			}

			/// <summary>
			/// Clearing both counters makes the next step resume the coroutine instead of counting
			/// down.
			/// </summary>
			public void Reset ()
			{
				waitFrame = waitTime = 0;
			}

			/// <summary>
			/// Overwrites any earlier value under the same name, and a null value is stored as
			/// given. The result is true in every case.
			/// </summary>
			public bool TlsSetValue (string name, object value)
			{
				if (tls == null) {
					tls = new Dictionary<string,object> ();
				}
				tls [name] = value;
				return true;
			}

			/// <summary>
			/// Null both for a missing name and before anything has been stored.
			/// </summary>
			public object TlsGetValue (string name)
			{
				if (tls == null) {
					return null;
				}
				object value = null;
				tls.TryGetValue (name, out value);
				return value;
			}

			public string GetSourceFileName ()
			{
				return sourceFile;
			}

			public void SetEnvType (EnvType envType)
			{
				this.envType = envType;
			}

			public EnvType GetEnvType ()
			{
				return this.envType;
			}

			public void SetSourceFileName (string fileName)
			{
				sourceFile = fileName;
			}

			/// <summary>
			/// Keeps only the first source passed in, and keeps nothing once a file name is set, so
			/// threads loaded from a file never hold their text.
			/// </summary>
			public void StoreSourceCode (string source)
			{
				if (string.IsNullOrEmpty (sourceFile) && string.IsNullOrEmpty (sourceCode)) {
					sourceCode = source;
				}
			}

			public void SetContinueAction (Action action)
			{
				continueAction = action;
			}

			public string GetSourceCode ()
			{
				return this.sourceCode;
			}

			public string GetCommandLine ()
			{
				return this.commandLine;
			}

			public bool wantExit {
				get { return exit; }
			}

			public object userData {
				get {
					return bindedUserData;
				}
				set {
					this.bindedUserData = value;
				}
			}

			public int luaStateRef {
				get { return stateRef; }
				set { stateRef = value; }
			}

			public int GetRunTime ()
			{
				return runTime;
			}

			/// <summary>
			/// Null once Destroy has run; banks and the lookup helpers use this to tell live
			/// threads from dead ones.
			/// </summary>
			public ILuaState handle {
				get {
					return self;
				}
			}

			public LuaThreadBank ownerBank {
				get {
					return this.bank;
				}
			}

			public LuaContext GetContext ()
			{
				return this.ctx;
			}

			/// <summary>
			/// NewThread pushes the new coroutine on the main state's stack, and L_Ref pops it into
			/// the registry. That reference is what keeps the coroutine alive. The thread is added
			/// to the static map before its fields are set, so Lookup can find it.
			/// </summary>
			public static LuaThread CreateThread (LuaContext ctx, int threadId)
			{
				ILuaState L = ctx.mainThread.NewThread ();
				if (L == null) {
					return null;
				}
				var th = new LuaThread (threadId);
				LuaContext.RegisterThread (L, th);
				th.self = L;
				th.ctx = ctx;
				th.stateRef = ctx.mainThread.L_Ref (LUA_REGISTRYINDEX);
				return th;
			}

			/// <summary>
			/// Returns OK without destroying when the context has no main state. If an exit handler
			/// left the coroutine yielded, Destroy returns early with the handle still set, so one
			/// zero-length step is run to let it finish. The result is OK in every case.
			/// </summary>
			public LuaTasker.ResultCode Close ()
			{
				if (self != null) {
					LuaContext ctx = this.ctx;
					ILuaState RL = ctx.mainThread;
					if (ctx == null || RL == null) {
						return ResultCode.OK;
					}
	
					Destroy ();
					if (self != null) {
						Internal_Run (0);
					}
				}	
				return ResultCode.OK;
			}

			/// <summary>
			/// Refuses with Failed once exit has been requested; otherwise it steps once whatever
			/// the wait counters hold.
			/// </summary>
			public LuaTasker.ResultCode Run (int timeMS)
			{
				if (exit) {
					return ResultCode.Failed;
				}
				Internal_Run (timeMS);
				return ResultCode.OK;
			}

			/// <summary>
			/// Works only on a yielded coroutine; any other status gives Failed. Finishing on this
			/// resume destroys the thread, an error gives Failed, and yielding again gives OK.
			/// Passing false keeps any wait still pending.
			/// </summary>
			public LuaTasker.ResultCode Resume (bool resetWaitCounter = true)
			{
				if (self == null) {
					return ResultCode.Failed;
				}
				if (self.Status == ThreadStatus.LUA_YIELD) {
					if (resetWaitCounter) {
						this.waitFrame = 0;
						this.waitTime = 0;
					}
					self.Resume (self, 0);
					if (self.Status == ThreadStatus.LUA_OK) {
						Destroy ();
					} else if (self.Status != ThreadStatus.LUA_YIELD) {
						return ResultCode.Failed;
					}
					return ResultCode.OK;
				} else {
					return ResultCode.Failed;
				}
			}

			/// <summary>
			/// LUA_OK means the coroutine is not suspended, which holds both before its first
			/// resume and after it has returned.
			/// </summary>
			public bool IsValid ()
			{
				return (self != null && self.Status == ThreadStatus.LUA_OK);
			}

			/// <summary>
			/// A live thread counts as dead unless it is suspended, so a thread that has not
			/// started yet is reported dead as well.
			/// </summary>
			public bool IsDead ()
			{
				return (self == null || exit || (self != null && self.Status == ThreadStatus.LUA_OK));
			}

			public bool IsYield ()
			{
				return (self != null && self.Status == ThreadStatus.LUA_YIELD);
			}

			/// <summary>
			/// Does nothing once both references are gone. exit is set first so that, if an exit
			/// handler yields and this returns early, CoContinueFunc or the next step calls Destroy
			/// again. The method table is released only after the exit handlers have run, and the
			/// coroutine reference is released last. The id is reset to 0.
			/// </summary>
			internal void Destroy ()
			{
				if (self == null || luaStateRef == LUA_NOREF) {
					return;
				}
				exit = true;

				if (self != null && localMethodsRef != LUA_NOREF) {
					if (!DoExitCall ()) {
						//wait continue when exitcall is yield
						return;
					}
					self.L_Unref (LUA_REGISTRYINDEX, localMethodsRef);
					localMethodsRef = LUA_NOREF;
				}
				self.L_Unref (LUA_REGISTRYINDEX, luaStateRef);
				luaStateRef = LUA_NOREF;
				LuaContext.UnregisterThread (ref self);
				self = null;
				tls = null;
				waitTime = 0;
				waitFrame = 0;
				id = 0;
			}

			internal void AttachToBank (LuaThreadBank bank)
			{
				this.bank = bank;
			}

			#region Lua level function
			/// <summary>
			/// A continuation that returns no results and does nothing else.
			/// </summary>
			public static UniLua.CSharpFunctionDelegate CoContinueFunc_Empty = CoContinueFunc_Empty_;
			internal static int CoContinueFunc_Empty_ (ILuaState L)
			{
				return 0;
			}

			public static UniLua.CSharpFunctionDelegate CoContinueFunc = _CoContinueFunc;
			/// <summary>
			/// Continuation used by every yield and protected call in this class; Lua runs it when
			/// the coroutine resumes. A thread flagged for exit is destroyed here. Otherwise any
			/// pending continueAction runs, and it is cleared before it runs so the action can set
			/// a new one.
			/// </summary>
			internal static int _CoContinueFunc (ILuaState L)
			{
				int ctx;
				L.GetContext (out ctx);	
				LuaThread th = LuaContext.Lookup (L);
				if (th.exit) {
					th.Destroy ();
				} else if (th.continueAction != null) {
					// fork continue task
					var action = th.continueAction;
					th.continueAction = null;
					action.Invoke ();
				}
				return 0;
			}

			/// <summary>
			/// Lua WaitFrame(n) only yields when called from the thread's own coroutine with a
			/// number; otherwise it returns at once. Frames add to any wait already pending. For
			/// example, WaitFrame(2) counts down 2 to 1 to 0 over two steps, and the third step
			/// resumes the script.
			/// </summary>
			internal static int LuaWaitFrame (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null && th.self == L && L.Type (1) == LuaType.LUA_TNUMBER) {
					int numFrames = (int)L.ToNumber (1);
					th.waitFrame += numFrames;
					return L.YieldK (0, 0, CoContinueFunc);
				}
				return 0;
			}

			/// <summary>
			/// Yields with no wait, so the next step resumes the script.
			/// </summary>
			internal static int LuaYield (ILuaState L)
			{
				return L.YieldK (0, 0, CoContinueFunc);
			}

			/// <summary>
			/// Lua WaitTime(ms) adds to waitTime. With 16 ms steps, WaitTime(50) counts 34, 18, 2,
			/// -14, and the fifth step resumes. The leftover -14 is not cleared when stepping, so a
			/// following WaitTime(50) waits only 36 ms.
			/// </summary>
			internal static int LuaWaitTime (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null && th.self == L && L.Type (1) == LuaType.LUA_TNUMBER) {
					int timeMS = (int)L.ToNumber (1);
					th.waitTime += timeMS;
					return L.YieldK (0, 0, CoContinueFunc);
				}
				return 0;
			}

			/// <summary>
			/// The run time includes time spent waiting, since every step adds its timeMS.
			/// </summary>
			internal static int LuaGetRunTime (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null) {
					L.PushInteger (th.runTime);
					return 1;
				}
				return 0;
			}

			/// <summary>
			/// Unity's last frame delta in whole milliseconds, truncated.
			/// </summary>
			internal static int LuaGetElapsedTime (ILuaState L)
			{
				L.PushInteger ((int)(Time.deltaTime * 1000));
				return 1;
			}

			internal static int LuaGetTime (ILuaState L)
			{
				L.PushInteger ((int)(Time.realtimeSinceStartup * 1000));
				return 1;
			}

			/// <summary>
			/// Returns nothing unless the first argument is a string and the caller is a known
			/// thread, such as a call from the main-state chunk.
			/// </summary>
			internal static int LuaTlsGetValue (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null && L.IsString (1)) {
					string name = L.ToString (1);
					object value = th.TlsGetValue (name);
					// A missing value pushes nil, so one result is always returned.
					if (value != null) {
						LuaTinker.PushObject (L, value);
					} else {
						L.PushNil ();
					}
					return 1;
				}
				return 0;
			}

			/// <summary>
			/// When argument 2 converts to null, the earlier value under that name is left in place
			/// rather than cleared.
			/// </summary>
			internal static int LuaTlsSetValue (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null && L.IsString (1)) {
					string name = L.ToString (1);
					object value = LuaTinker.ReadObjectAsLuaType (L, 2);
					if (value != null) {
						th.TlsSetValue (name, value);
					}
				}
				return 0;
			}

			/// <summary>
			/// Creates the table once per thread, and only while the coroutine is alive.
			/// </summary>
			internal void FetchLocalMethodTable ()
			{
				if (self != null && localMethodsRef == LUA_NOREF) {
					self.NewTable ();	//create a free method table
					localMethodsRef = self.L_Ref (LUA_REGISTRYINDEX);
				}
			}

			/// <summary>
			/// Lua RegisterCallback(name, func) stores func under name with a raw set. After the
			/// key and value are pushed, the table sits at -3, and Pop(1) then removes it.
			/// Registering the same name again replaces the earlier function.
			/// </summary>
			internal static int LuaRegisterCallback (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null) {
					th.FetchLocalMethodTable ();	//va alloc method table
					L.RawGetI (LUA_REGISTRYINDEX, th.localMethodsRef);	//get method table
					if (L.IsTable (-1)) {
						L.PushValue (1);	//method name
						L.PushValue (2);	//callback
						L.RawSet (-3);
						L.Pop (1);
					}
				}
				return 0;
			}

			/// <summary>
			/// Lua AtExit(func) appends func to a list kept under ATEXIT_CALL_LIST_NAME;
			/// L_GetSubTable creates the list when it is missing. The next slot is # plus 1, so
			/// three calls fill slots 1, 2 and 3. Pop(2) removes both the list and the method
			/// table.
			/// </summary>
			internal static int LuaAtExit (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null) {
					th.FetchLocalMethodTable ();	//va alloc method table
					L.RawGetI (LUA_REGISTRYINDEX, th.localMethodsRef);	//get method table
					if (L.IsTable (-1)) {
						L.L_GetSubTable (-1, ATEXIT_CALL_LIST_NAME);
						int listSize = L.RawLen (-1);//lua # style
						L.PushValue (1);
						L.RawSetI (-2, listSize + 1);//lua list style
						L.Pop (2);
					}
				}
				return 0;
			}

			/// <summary>
			/// Lua InvokeCallback(name, ...) calls a registered callback in protected mode and
			/// returns true when the call finishes or yields. For example, InvokeCallback("f", a,
			/// b) has a top of 3, so two arguments are copied from indexes 2 and 3. It returns
			/// false when the name is missing, the entry is not a function, the coroutine is not in
			/// LUA_OK status, or the call fails.
			/// </summary>
			internal static int LuaInvokeCallback (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null && th.localMethodsRef != LUA_NOREF && L.IsString (1)) {
					int ArgCount = L.GetTop () - 1;	//ignore the first
					string name = L.ToString (1);
					th.self.PushCSharpClosure (LuaTinker.ReportRunTimeError, 0);
					int ErrorHandleIndex = th.self.GetTop ();
					L.RawGetI (LUA_REGISTRYINDEX, th.localMethodsRef);	//get method table
					if (L.IsTable (-1)) {
						L.GetField (-1, name);
						if (L.IsFunction (-1)) {
							//copy lua func argument
							int index_Push = 2;
							for (int pi = index_Push, pc = pi + ArgCount; pi < pc; pi++) {
								L.PushValue (pi);//+1 is method name
							}						
							if (th.self.Status == ThreadStatus.LUA_OK && th.self.PCallK (ArgCount, 0, ErrorHandleIndex, 0, CoContinueFunc) == ThreadStatus.LUA_OK) {
								var code = th.self.Status;
								if (code == ThreadStatus.LUA_YIELD || code == ThreadStatus.LUA_OK) {
									L.PushBoolean (true);
									return 1;
								}
							}
						}
					}
				}
				L.PushBoolean (false);
				return 1;
			}

			/// <summary>
			/// Lua Terminate([code]) sets exit and takes an integer exit code when one is given,
			/// then runs the exit handlers now. It then yields, and on the next step Internal_Run
			/// sees exit and destroys the thread instead of resuming it.
			/// </summary>
			internal static int LuaTerminate (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null) {
					th.exit = true;
					var type = L.Type (1);
					if (type == LuaType.LUA_TNUMBER) {
						th.exitCode = L.ToInteger (1);
					}
					th.DoExitCall ();
					return L.YieldK (0, 0, CoContinueFunc);
				}
				return 0;
			}

			/// <summary>
			/// Queues the file to start on the next LuaTasker.Run, in this thread's bank and with
			/// this thread's environment type. The id reserved for the new thread is not returned
			/// to Lua.
			/// </summary>
			internal static int LuaPostRunFile (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null && L.IsString (1)) {
					string file = L.ToString (1);
					if (file != null) {
						th.ctx.postRunInfo.Add (PostRunInfo.CreateRunFileInfo (file, th.bank, th.envType));
					}
				}
				return 0;
			}

			internal static int LuaPostRunSource (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null && L.IsString (1)) {
					string src = L.ToString (1);
					if (src != null) {
						th.ctx.postRunInfo.Add (PostRunInfo.CreateRunSourceInfo (src, th.bank, th.envType));
					}
				}
				return 0;
			}

			/// <summary>
			/// An empty string for threads loaded from source text.
			/// </summary>
			internal static int LuaGetSourceFile (ILuaState L)
			{
				LuaThread th = LuaContext.Lookup (L);
				if (th != null) {
					L.PushString (th.GetSourceFileName ());
					return 1;
				}
				return 0;
			}

			/// <summary>
			/// The plain globals yield and atexit share their functions with the library, while
			/// sleep maps to WaitTime and exit maps to Terminate.
			/// </summary>
			internal static void RegisterGlobalApi (ILuaState L)
			{
				L.PushCSharpFunction (LuaYield);
				L.SetGlobal (API_YIELD);
				L.PushCSharpFunction (LuaWaitTime);
				L.SetGlobal (API_SLEEP);

				L.PushCSharpFunction (LuaAtExit);
				L.SetGlobal (API_ATEXIT);
				L.PushCSharpFunction (LuaTerminate);
				L.SetGlobal (API_EXIT);
			}

			/// <summary>
			/// Builds the LuaThread library table and leaves it on the stack as the single result
			/// that L_RequireF stores.
			/// </summary>
			internal static int OpenLib (ILuaState L)
			{
				NameFuncPair[] myLib = {
					new NameFuncPair ("GetElapsedTime", LuaGetElapsedTime),
					new NameFuncPair ("TlsGetValue", LuaTlsGetValue),
					new NameFuncPair ("TlsSetValue", LuaTlsSetValue),
					new NameFuncPair ("GetRunTime", LuaGetRunTime),
					new NameFuncPair ("GetSourceFile", LuaGetSourceFile),
					new NameFuncPair ("GetTime", LuaGetTime),
					new NameFuncPair ("InvokeCallback", LuaInvokeCallback),
					new NameFuncPair ("RegisterCallback", LuaRegisterCallback),
					new NameFuncPair ("PostRunFile", LuaPostRunFile),
					new NameFuncPair ("PostRunSource", LuaPostRunSource),
					new NameFuncPair ("Terminate", LuaTerminate),
					new NameFuncPair ("WaitFrame", LuaWaitFrame),
					new NameFuncPair ("WaitTime", LuaWaitTime),
					new NameFuncPair ("AtExit", LuaAtExit)
				};
				L.L_NewLib (myLib);
				return 1;
			}

			/// <summary>
			/// A coroutine can only be yielded from C# while it has an active call; GetStack(0)
			/// succeeds only when a function is running at level 0.
			/// </summary>
			public static bool IsThreadRunable (ILuaState L)
			{
				if (L.Status == ThreadStatus.LUA_OK && L.GetTop () > 0) {
					//check yield-able
					LuaDebug dbg = new LuaDebug ();
					if (L.GetStack (0, dbg)) {
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// If handlers exist and the coroutine is suspended, it is resumed once and false is
			/// returned without running any handler, so the caller must retry later. exitCallDone
			/// is set before the handlers run, so a handler that calls exit does not run the list
			/// again. Handlers run last-registered first and take no arguments; each error goes to
			/// the reporter and exceptions are swallowed. The stack is restored in finally. A
			/// still-running coroutine is then yielded so it does not continue.
			/// </summary>
			internal bool DoExitCall ()
			{
				if (!exitCallDone) {
					if (localMethodsRef != LUA_NOREF && self != null && self.Status == ThreadStatus.LUA_YIELD) {
						self.Resume (self, 0);
						return false;
					}
					exitCallDone = true;
					if (localMethodsRef != LUA_NOREF) {
						int top = self.GetTop ();
						ILuaState RL = self;
						try {
							RL.RawGetI (LUA_REGISTRYINDEX, localMethodsRef);
							if (RL.IsTable (-1)) {
								RL.GetField (-1, ATEXIT_CALL_LIST_NAME);
								if (RL.IsTable (-1)) {
									int listSize = RL.RawLen (-1);//# style len
									RL.PushCSharpClosure (LuaTinker.ReportRunTimeError, 0);
									int ErrCallBackIndex = RL.GetTop (); 
									for (int i = listSize; i >= 1; i--) {//lua list style
										// After the error handler is pushed, the list sits at -2,
										// and each PCall pops its function, so -2 stays valid for
										// every index.
										RL.RawGetI (-2, i);	// handler list [func]
										if (RL.IsFunction (-1)) {//skip non-func values
											RL.PCall (0, 0, ErrCallBackIndex);
										} else {
											RL.Pop (1);//skip non-function
										}
									}
								}
							}
						} catch (Exception) {
						} finally {
							RL.SetTop (top);
						}
					}
					if (self != null && IsThreadRunable (self)) {
						// Lazy clean steps 
						// self.GetTop () == 1 - return from coroutine 
						// self.statue == LUA_YIELD - dummy value 
						self.YieldK (0, 0, CoContinueFunc);
					}
				}
				return true;
			}

			/// <summary>
			/// Runs nothing once the coroutine reference is released. currentThread is set for the
			/// whole step and cleared in finally, even when the step throws.
			/// </summary>
			internal void Internal_Run (int timeMS)
			{
				if (stateRef != LUA_NOREF) {
					try {
						ctx.currentThread = this;
						//discard non-vaild lua state
						if (this.exit || (this.waitTime <= 0 && this.waitFrame <= 0)) {
							var status = self.Status;
							if (status != ThreadStatus.LUA_YIELD) {
								this.exit = true;
							}
							if (exit || self.Resume (self, 0) != ThreadStatus.LUA_YIELD) {
								Destroy ();
							}
						} else {
							if (waitFrame > 0) {
								waitFrame--;
							} else if (waitTime > 0) {
								waitTime -= timeMS;
							}
						}
						runTime += timeMS;
					} finally {
						ctx.currentThread = null;
					}
				}
			}
			#endregion
		}

		#region LocalContext
		/// <summary>
		/// Holds one main Lua state, the threads started without a bank, and the queue of runs that
		/// LuaTasker.Run starts later.
		/// </summary>
		public class LuaContext
		{
			internal ILuaState mainThread;
			/// <summary>
			/// Set only while Internal_Run is stepping a thread; null at every other time.
			/// </summary>
			internal LuaThread currentThread;
			internal LuaTinker.Context tinker;
			internal string name = string.Empty;

			internal List<LuaThread> children = new List<LuaThread> ();
			internal List<PostRunInfo> postRunInfo = new List<PostRunInfo> ();

			public LuaContext ()
			{
				
			}

			/// <summary>
			/// Static, so one map serves every context. It links each coroutine state to its
			/// LuaThread, and the main state is never added.
			/// </summary>
			static Dictionary<ILuaState, LuaThread> allocated = new Dictionary<ILuaState, LuaThread> ();

			/// <summary>
			/// A state that is already mapped is logged as an error and then overwritten anyway.
			/// </summary>
			internal static void RegisterThread (ILuaState L, LuaThread thread)
			{
				LuaThread t = null;
				if (allocated.TryGetValue (L, out t) && t != null) {
					ULDebug.LogError ("RegisterThread:There is ready a LuaThread");
				}
				allocated [L] = thread;
			}

			/// <summary>
			/// When the state is not mapped, the caller's reference is set to null and false is
			/// returned.
			/// </summary>
			internal static bool UnregisterThread (ref ILuaState L)
			{
				LuaThread t = null;
				if (allocated.TryGetValue (L, out t)) {
					bool ret = allocated.Remove (L);
					return ret;
				}
				L = null;
				return false;
			}

			/// <summary>
			/// Returns null for any state not created by CreateThread, including the main state, so
			/// the Lua library functions do nothing when called from a main-thread chunk.
			/// </summary>
			public static LuaThread Lookup (ILuaState L)
			{
				LuaThread t = null;
				if (allocated.TryGetValue (L, out t)) {
					return t;
				}
				return null;
			}

			public ILuaState GetMainThread ()
			{
				return this.mainThread;
			}

			#region Lua functions
			public void PostRunSource (string source, LuaThreadBank bank, EnvType envType)
			{
				postRunInfo.Add (PostRunInfo.CreateRunSourceInfo (source, bank, envType));
			}

			/// <summary>
			/// The returned id is the one the thread gets, because Run passes info.threadId by
			/// reference into RunFile, and CreateThread keeps a positive id.
			/// </summary>
			public int PostRunFile (string filePath, LuaThreadBank bank, EnvType envType)
			{
				var info = PostRunInfo.CreateRunFileInfo (filePath, bank, envType);
				postRunInfo.Add (info);
				return info.threadId;
			}
			#endregion

			/// <summary>
			/// Only unbanked threads are in children, so threads held by a bank are not closed
			/// here. The main state is handed to the tinker context to close.
			/// </summary>
			public void Close ()
			{
				if (children.Count > 0) {
					for (int i = 0; i < children.Count; i++) {
						LuaThread thread = children [i];
						thread.Close ();
					}
					children.Clear ();
				}
				postRunInfo.Clear ();
				if (mainThread != null) {
					tinker.Close (mainThread);
				}
				mainThread = null;
				currentThread = null;

				tinker = null;
			}
		}

		/// <summary>
		/// One queued run, with either fileName or sourceCode set. Run checks fileName first, and
		/// the id is reserved when the entry is created.
		/// </summary>
		internal class PostRunInfo
		{
			internal LuaTasker.LuaThreadBank bank;

			internal int threadId;
			internal string fileName = string.Empty;
			internal string sourceCode = string.Empty;
			internal EnvType envType = EnvType.Default;

			public PostRunInfo ()
			{
			}

			public static PostRunInfo CreateRunFileInfo (string fileName, LuaTasker.LuaThreadBank bank, EnvType envType)
			{
				return new PostRunInfo {
					fileName = fileName,
					bank = bank,
					envType = envType,
					threadId = LuaThread.GenId ()
				};
			}

			public static PostRunInfo CreateRunSourceInfo (string source, LuaTasker.LuaThreadBank bank, EnvType envType)
			{
				return new PostRunInfo {
					sourceCode = source,
					bank = bank,
					envType = envType,
					threadId = LuaThread.GenId ()
				};
			}
		}
		#endregion

		public const string LIB_NAME = "LuaThread";
		public const string ENTRY_NAME = "main";
		public const string API_ATEXIT = "atexit";
		public const string API_YIELD = "yield";
		public const string API_SLEEP = "sleep";
		public const string API_EXIT = "exit";
		/// <summary>
		/// Key of the exit-handler list inside each thread's method table.
		/// </summary>
		public const string ATEXIT_CALL_LIST_NAME = "__atexit_call_list__";

		/// <summary>
		/// Every static function below reads _CurrentContext, so Initialize or MakeCurrent must
		/// have set it first.
		/// </summary>
		static LuaContext _DefaultContext = null;
		static LuaContext _CurrentContext;

		/// <summary>
		/// Compares against the stored name, which is the form FixSourceFileName returned, and
		/// skips destroyed threads.
		/// </summary>
		public static LuaThread FindWithSourceName (LuaThreadBank bank, string sourceName)
		{
			if (bank != null) {
				for (int i = 0; i < bank.scripts.Count; i++) {
					LuaThread lt = bank.scripts [i];
					if (lt.handle != null && lt.GetSourceFileName ().Equals (sourceName)) {
						return lt;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null rather than an empty dictionary when no live, non-exiting, file-loaded
		/// thread matches.
		/// </summary>
		public static Dictionary<LuaThread, string> EnumerateSource (LuaThreadBank bank)
		{
			Dictionary<LuaThread, string> threadAndSource = null;
			if (bank != null && bank.scripts != null) {
				for (int i = 0; i < bank.scripts.Count; i++) {
					LuaThread lt = bank.scripts [i];
					if (lt.handle != null && !lt.wantExit && lt.GetSourceFileName ().Length > 0) {
						if (threadAndSource == null) {
							threadAndSource = new Dictionary<LuaThread, string> ();
						}
						threadAndSource.Add (lt, lt.GetSourceFileName ());
					}
				}
			}
			return threadAndSource;
		}

		/// <summary>
		/// Steps every unbanked thread once, then starts the queued runs.
		/// </summary>
		public static ResultCode Run (int timeMS)
		{
			List<LuaThread> children = _CurrentContext.children;
			int childrenCount = children.Count;
			int i = 0;
			while (i < childrenCount) {
				LuaThread thread = children [i];
				thread.Internal_Run (timeMS);

				// A child is removed once its coroutine reference is released; i is not advanced
				// then, because the next child has moved into slot i. A thread whose exit handler
				// left it yielded still holds the reference and stays in the list.
				if (thread.luaStateRef == LUA_NOREF) {
					children.RemoveAt (i);
					childrenCount--;
				} else {
					i++;
				}
			}

			int postRunCount = _CurrentContext.postRunInfo.Count;
			if (postRunCount > 0) {
				for (int i1 = 0; i1 < postRunCount; i1++) {
					PostRunInfo info = _CurrentContext.postRunInfo [i1];
					if (!string.IsNullOrEmpty (info.fileName)) {
						if (RunFile (info.fileName, ref info.threadId, bank: info.bank, envType: info.envType,
					             compileErrorCallback: LuaTinker.ReportCompileError, 
					             runtimeErrorCallback: LuaTinker.ReportRunTimeError) != ResultCode.OK) {
							ULDebug.Log (string.Format ("RunFile failed: {0}\n", info.fileName));
						}
					} else if (!string.IsNullOrEmpty (info.sourceCode)) {
						if (RunString (info.sourceCode, ref info.threadId, bank: info.bank, envType: info.envType,
					         compileErrorCallback: LuaTinker.ReportCompileError, 
					         runtimeErrorCallback: LuaTinker.ReportRunTimeError) != ResultCode.OK) {
							ULDebug.Log (string.Format ("RunSource failed: {0}\n", info.fileName));
						}
					}
				}
				// Only the entries started here are removed, so scripts queued while these start
				// run on the next step.
				_CurrentContext.postRunInfo.RemoveRange (0, postRunCount);
			}
			return ResultCode.OK;
		}

		/// <summary>
		/// Non-null only while a thread is being stepped, for example inside C# functions that a
		/// script calls.
		/// </summary>
		public static LuaThread GetCurrentRunningScript ()
		{
			return _CurrentContext.currentThread;
		}

		/// <summary>
		/// Defines a global on the current main state; its coroutines share that global table.
		/// </summary>
		public static void RegisterCSharpFunction (string methodName, CSharpFunctionDelegate method)
		{
			var ls = _CurrentContext.mainThread;
			ls.PushCSharpFunction (method);
			ls.SetGlobal (methodName);
		}

		#region run functions

		/// <summary>
		/// FixSourceFileName resolves the name, and only a successful load records the resolved
		/// name on the thread. A failure is logged and returns false.
		/// </summary>
		static bool _LoadFromFile (LuaThread thread, string filePath)
		{
			var luaFilePath = filePath;
			bool filePathOverriden = false;
			var fixFilePath = LuaTinker.FixSourceFileName (luaFilePath, out filePathOverriden, null);
			if (!string.IsNullOrEmpty (fixFilePath)) {
				// FixSourceFileName's name is relative to the scripts' root, where it found the file.
				if (thread.handle.L_LoadFile (LuaTinker.GetFullPath (fixFilePath)) == ThreadStatus.LUA_OK) {
					thread.SetSourceFileName (fixFilePath);
					return true;
				}
			}
			LuaTinker.LogError ("Load lua failed: {0}", fixFilePath);
			return false;
		}

		static bool _LoadFromString (LuaThread thread, string source)
		{
			if (thread.handle.L_LoadString (source) == ThreadStatus.LUA_OK) {
				thread.StoreSourceCode (source);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Loads the resolved name directly onto the given state, and records no source name.
		/// </summary>
		static bool _RawLoadFromFile (ILuaState L, string filePath)
		{
			var luaFilePath = filePath;
			bool filePathOverriden = false;
			var fixFilePath = LuaTinker.FixSourceFileName (luaFilePath, out filePathOverriden, null);
			if (!string.IsNullOrEmpty (fixFilePath)) {
				if (L.L_LoadFile (fixFilePath) == ThreadStatus.LUA_OK) {
					return true;
				}
			}
			LuaTinker.LogError ("Load lua failed: {0}", fixFilePath);
			return false;
		}

		static bool _RawLoadFromString (ILuaState L, string source)
		{
			if (L.L_LoadString (source) == ThreadStatus.LUA_OK) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// __index receives (env, key). It is reached only when the key is missing from env, so the
		/// raw get pushes nil and the lookup falls back to the real global table.
		/// </summary>
		static int EnvMetaGet_ReadSelfAndG (ILuaState L)
		{
			string var = L.ToString (2);
			L.RawGet (1);
			if (L.IsNil (-1)) {
				L.Pop (1);
				L.GetGlobal(var);
			}
			return 1;
		}

		/// <summary>
		/// Returns only what the environment holds itself. Globals, including the standard library,
		/// are not visible to the script.
		/// </summary>
		static int EnvMetaGet_ReadSelf (ILuaState L)
		{
			string var = L.ToString (2);
			L.RawGet (1);
			return 1;
		}

		/// <summary>
		/// Returning no values makes every missing key read as nil.
		/// </summary>
		static int EnvMetaGet_ReadDisable (ILuaState L)
		{
			string var = L.ToString (1);
			string type = L.ToString (2);
			return 0;
		}
		
		/// <summary>
		/// __newindex receives exactly (env, key, value), so -3 is the environment table and the
		/// raw set stores the pair in it.
		/// </summary>
		static int EnvMetaSet_Write (ILuaState L)
		{
			string var = L.ToString (2);
			string value = L.ToString (3);
			L.RawSet (-3);
			return 0;
		}

		/// <summary>
		/// Drops the assignment, so a script cannot add new names to its environment.
		/// </summary>
		static int EnvMetaSet_WriteDisable (ILuaState L)
		{
			string t = L.ToString (1);
			string var = L.ToString (2);
			string value = L.ToString (3);
			return 0;
		}

		/// <summary>
		/// Applies only when a function is on top and the type is not Default, and returns the
		/// replaced upvalue's name, or an empty string when nothing was done. DisableRead is tested
		/// after Read and therefore wins. For example, Read together with DisableWrite gives the
		/// read-self getter and the discarding setter. SetUpvalue pops the table, leaving the
		/// function on top again.
		/// </summary>
		static string PushEnvTable (ILuaState L, EnvType type, int envTable = 0)
		{
			int top = L.GetTop ();
			var envUpValue = string.Empty;
			if (L.IsFunction (top) && type != EnvType.Default) {
				//new table
				if (envTable == 0 || L.Type (envTable) != LuaType.LUA_TTABLE) {
					L.NewTable ();
				} else {
					L.PushValue (envTable);
				}
				/* Table */
				L.NewTable ();
				/* Metatable */
				CSharpFunctionDelegate getFunc = EnvMetaGet_ReadSelfAndG;
				CSharpFunctionDelegate setFunc = EnvMetaSet_Write;
				if ((type & EnvType.Read) != 0) {
					getFunc = EnvMetaGet_ReadSelf;
				}
				if ((type & EnvType.DisableRead) != 0) {
					getFunc = EnvMetaGet_ReadDisable;
				}
				if ((type & EnvType.DisableWrite) != 0) {
					setFunc = EnvMetaSet_WriteDisable;
				}

				L.PushCSharpClosure (getFunc, 0);
				L.SetField (-2, "__index");
				L.PushCSharpClosure (setFunc, 0);
				L.SetField (-2, "__newindex");
				/* metatable 1 */
				L.SetMetaTable (-2);
				envUpValue = L.SetUpvalue (-2, 1);
			}
			return envUpValue;
		}

		/// <summary>
		/// Runs a chunk directly on the main state with no coroutine, so nothing is stepped later.
		/// The run is refused while the main state is yielded. The PCall status is not checked:
		/// runtime errors reach only runtimeErrorCallback, and the result stays OK. The stack is
		/// restored to baseTop on every path.
		/// </summary>
		static ResultCode _InternalRunOnMainThread (RawSourceLoaderFunc loader, string loaderArg, EnvType envType, int envIndex, CSharpFunctionDelegate compileErrorCallback, CSharpFunctionDelegate runtimeErrorCallback)
		{
			ResultCode code = ResultCode.OK;
			ILuaState RL = _CurrentContext != null ? _CurrentContext.mainThread : null;
			//check vaild
			if (RL == null || RL.Status == ThreadStatus.LUA_YIELD) {
				return ResultCode.Failed;
			}
			if (compileErrorCallback == null) {
				compileErrorCallback = LuaTinker.ReportCompileError;
			}
			if (runtimeErrorCallback == null) {
				runtimeErrorCallback = LuaTinker.ReportRunTimeError;
			}
			int baseTop = RL.GetTop ();
			RL.PushCSharpClosure (runtimeErrorCallback, 0);
			int ErrCallBackIndex = RL.GetTop (); 
			var envUp = string.Empty;
			int envRef = LUA_NOREF;
			//check steam vaild
			if (loader (RL, loaderArg)) {
				try {
					envUp = PushEnvTable (RL, envType, envIndex);
					// Only an upvalue named _ENV counts as a sandbox. A copy of the table is
					// pushed and held in the registry for the duration of the call.
					if (!string.IsNullOrEmpty (envUp) && envUp == "_ENV") {
						var result = RL.GetUpvalue (-1, 1);
						if (result == envUp) {
							envRef = RL.L_Ref (LUA_REGISTRYINDEX);
						}
					}
					RL.PCall (0, LUA_MULTRET, ErrCallBackIndex);
				} catch(Exception e) {
					ULDebug.LogError(e.ToString());
				} finally {
					if (envRef != LUA_NOREF) {
						RL.L_Unref (LUA_REGISTRYINDEX, envRef);
						envRef = LUA_NOREF;
					}
					RL.SetTop (baseTop);
				}
			} else {
				if (compileErrorCallback != null) {
					compileErrorCallback (RL);
				}
				RL.SetTop (baseTop);
				code = ResultCode.CompileError;
			}

			return code;
		}

		/// <summary>
		/// Reuses script when one is given; otherwise it creates a thread and adds it to the
		/// context's children when there is no bank. threadId receives the thread's id before
		/// loading, even if the run later fails.
		/// </summary>
		static ResultCode InternalRun (SourceLoaderFunc loader, string loaderArg, string entry,
		                               LuaThread script, LuaThreadBank bank,
		                               EnvType envType, Func<ILuaState, object, int> preCall, object userData,
		                               CSharpFunctionDelegate compileErrorCallback, 
		                               CSharpFunctionDelegate runtimeErrorCallback, 
		                               ref int threadId)
		{
			LuaThread th = script;
			ResultCode code = ResultCode.OK;
			ILuaState RL = _CurrentContext != null ? _CurrentContext.mainThread : null;
			//check vaild
			if (RL == null || (th != null && th.handle.Status == ThreadStatus.LUA_YIELD)) {
				return ResultCode.Failed;
			}
			if (compileErrorCallback == null) {
				compileErrorCallback = LuaTinker.ReportCompileError;
			}
			if (runtimeErrorCallback == null) {
				runtimeErrorCallback = LuaTinker.ReportRunTimeError;
			}
			//alloc script runner
			if (th == null) {
				th = LuaThread.CreateThread (_CurrentContext, threadId);
				if (th == null) {
					return ResultCode.Failed;
				}
				if (bank == null) {
					_CurrentContext.children.Add (th);
				}
				script = th;
			}
			th.SetEnvType (envType);

			int baseTop = th.handle.GetTop ();
			ILuaState NL = th.handle;

			NL.PushCSharpClosure (runtimeErrorCallback, 0);
			int ErrCallBackIndex = NL.GetTop (); 
			var envUp = string.Empty;
			int envRef = LUA_NOREF;
			bool fatal = false;
			threadId = th.threadId;
			//check steam vaild
			if (loader (th, loaderArg)) {
				try {
					envUp = PushEnvTable (NL, envType);
					if (!string.IsNullOrEmpty (envUp) && envUp == "_ENV") {
						var result = NL.GetUpvalue (-1, 1);
						if (result == envUp) {
							envRef = NL.L_Ref (LUA_REGISTRYINDEX);
						}
					}
					// The chunk body runs first, defining functions, and the entry is then looked
					// up.
					th.handle.PCall (0, LUA_MULTRET, ErrCallBackIndex);
					if (th.handle.Status == ThreadStatus.LUA_OK) {
						// If the chunk's last result is a table, the entry is looked up in that
						// table. Otherwise it comes from the globals, or from the sandbox table
						// when one was set. When no function is found, the result stays OK, and
						// the thread is destroyed on its first step because it was never
						// suspended.
						int envTop = th.handle.IsTable (-1) ? -1 : 0;
						var runEntry = entry != null && entry.Length > 0 ? entry : ENTRY_NAME;
						if (envTop != 0) {
							th.handle.GetField (envTop, runEntry);
						} else if (envRef == LUA_NOREF) {
							th.handle.GetGlobal (runEntry);
						} else {
							NL.RawGetI(LUA_REGISTRYINDEX, envRef);
							if(NL.IsTable(-1)) {
								NL.GetField (-1, runEntry);
							}
						}
						if (th.handle.IsFunction (-1)) {
							// Under a sandbox, any global of the entry's name is set to nil in the
							// shared global table.
							if (envRef != LUA_NOREF) {
								th.handle.PushNil ();
								th.handle.SetGlobal (runEntry);
							}
							int condition = 0;
							int S1 = th.handle.GetTop ();
							ThreadStatus waitCode = ThreadStatus.LUA_OK;
							try {
								// preCall pushes the entry's arguments and returns their count, so
								// a preCall that pushes two values and returns 2 starts the entry
								// with two arguments.
								if (preCall != null) {
									condition = preCall (th.handle, userData);
								}
								waitCode = th.handle.Resume (RL, condition);
							} catch (Exception e) {
								ULDebug.LogError (e.ToString());
							}
							// An entry that returns without yielding sets fatal, so the thread is
							// destroyed at once even though the result is OK.
							if (waitCode == ThreadStatus.LUA_YIELD || waitCode == ThreadStatus.LUA_OK) {
								fatal = waitCode == ThreadStatus.LUA_OK;
								code = ResultCode.OK;
							} else {
								th.handle.SetTop (S1);
								code = ResultCode.Failed;
							}
						}
					}

				} catch(Exception e) {
					ULDebug.LogError(e.ToString());
				} finally {
					if (envRef != LUA_NOREF) {
						NL.L_Unref (LUA_REGISTRYINDEX, envRef);
						envRef = LUA_NOREF;
					}
				}
			} else {
				if (compileErrorCallback != null) {
					compileErrorCallback (th.handle);
				}
				th.handle.SetTop (baseTop);
				code = ResultCode.CompileError;
			}
			//release and remove thread
			if (fatal || code != ResultCode.OK) {
				th.Destroy ();
			}
			// Only a thread still alive is added to the bank.
			if (bank != null && th.luaStateRef != LUA_NOREF) {
				bank.AddThread (script);
			}
			return code;
		}

		/// <summary>
		/// Pass 0 or less in threadId for a generated id, or a positive value to request that id;
		/// either way it returns the id used.
		/// </summary>
		public static ResultCode RunString (string source, ref int threadId,
			string entry = null, LuaThread script = null, LuaThreadBank bank = null,
			EnvType envType = EnvType.Default, Func<ILuaState, object, int> preCall = null, object userData = null,
			CSharpFunctionDelegate compileErrorCallback = null, 
			CSharpFunctionDelegate runtimeErrorCallback = null)
		{
			return InternalRun (_LoadFromString, source, entry, script, bank, envType, preCall, userData, compileErrorCallback, runtimeErrorCallback, ref threadId);
		}

		public static ResultCode RunFile (string filePath, ref int threadId,
			string entry = null, LuaThread script = null, LuaThreadBank bank = null,
			EnvType envType = EnvType.Default, Func<ILuaState, object, int> preCall = null, object userData = null,
			CSharpFunctionDelegate compileErrorCallback = null, 
			CSharpFunctionDelegate runtimeErrorCallback = null)
		{
			return InternalRun (_LoadFromFile, filePath, entry, script, bank, envType, preCall, userData, compileErrorCallback, runtimeErrorCallback, ref threadId);
		}

		public static ResultCode RunFileOnMainThread (string filePath, EnvType envType = EnvType.Default, int envIndex = 0, CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
		{
			return _InternalRunOnMainThread (_RawLoadFromFile, filePath, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
		}

		/// <summary>
		/// A null loader falls back to loading a file by name.
		/// </summary>
		public static ResultCode RunFileOnMainThreadEx (string filePath, RawSourceLoaderFunc loader = null, EnvType envType = EnvType.Default, int envIndex = 0, CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
		{
			return _InternalRunOnMainThread (loader ?? _RawLoadFromFile, filePath, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
		}

		public static ResultCode RunStringOnMainThread (string source, EnvType envType = EnvType.Default, int envIndex = 0, CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
		{
			return _InternalRunOnMainThread (_RawLoadFromString, source, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
		}
		#endregion

		#region public functions
		public static bool hasInitialized {
			get { return _CurrentContext != null && _CurrentContext.mainThread != null; }
		}

		/// <summary>
		/// The tinker context is initialized lazily on first request, using the main state.
		/// </summary>
		public static LuaTinker.Context GetTinkerContext ()
		{
			if (_CurrentContext.tinker.isInitialized == false) {
				_CurrentContext.tinker.Initialize (_CurrentContext.mainThread);
			}
			return _CurrentContext.tinker;
		}

		public static LuaContext GetContext ()
		{
			return _CurrentContext;
		}

		public static ILuaState GetLuaMainThread ()
		{			
			return _CurrentContext.mainThread;
		}

		/// <summary>
		/// Without a bank only unbanked threads are searched, so a banked thread is not found.
		/// </summary>
		public static LuaThread GetThread (int threadId, LuaThreadBank bank = null)
		{
			if (bank != null) {
				return bank.Find (threadId);
			} else {
				for (int i = 0; i < _CurrentContext.children.Count; i++) {
					LuaThread th = _CurrentContext.children [i];
					if (th.threadId == threadId) {
						return th;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns false when ctx is already current; null selects the default context, which may
		/// itself be null.
		/// </summary>
		public static bool MakeCurrent (LuaContext ctx = null)
		{
			if (ctx == _CurrentContext) {
				return false;
			}
			_CurrentContext = ctx;
			if (_CurrentContext == null) {
				_CurrentContext = _DefaultContext;
			}
			return true;
		}

		/// <summary>
		/// With no argument the default context is closed and forgotten; with one, only that
		/// context is closed. Either way nothing is current afterwards.
		/// </summary>
		public static void Uninitialize (LuaContext ctx = null)
		{
			_CurrentContext = ctx;
			if (_CurrentContext == null) {
				_CurrentContext = _DefaultContext;
				_DefaultContext = null;
			}
			if (_CurrentContext != null) {
				_CurrentContext.Close ();
				_CurrentContext = null;
			}
		}

		/// <summary>
		/// A null argument creates the default context, which is allowed only once while it exists.
		/// A given context becomes current even when it already has a main state, in which case
		/// false is returned.
		/// </summary>
		public static bool Initialize (LuaContext ctx = null)
		{
			if (ctx == null && _DefaultContext != null) {
				return false;
			}
			if (ctx == null) {
				_DefaultContext = new LuaContext ();
				_CurrentContext = _DefaultContext;
			} else {
				_CurrentContext = ctx;
			}
			if (_CurrentContext.mainThread != null) {
				return false;
			}
			ILuaState L = UniLua.LuaAPI.NewState ();
			_CurrentContext.name = "<default>";
			_CurrentContext.mainThread = L;
			_CurrentContext.tinker = new LuaTinker.Context ();
			_CurrentContext.tinker.Initialize (L);

			//steup lua lIB
			L.L_OpenLibs ();
			LuaTinker.AddLoader (L, LuaTinker.loader_Luac);
			// The final argument also sets LuaThread as a global. SetTop(0) then discards the
			// library table that L_RequireF leaves on the stack.
			L.L_RequireF (LIB_NAME, LuaThread.OpenLib, true);
			LuaThread.RegisterGlobalApi (L);
			//register user init hook
			LuaInitHook.DoInitialize (L);
			L.SetTop (0);
			return true;
		}
		#endregion
	}
}
