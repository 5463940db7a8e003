using System.Threading;
using Selrifen.Update.Common;
using Selrifen.Update.Enum;
using Selrifen.Update.Manager;

namespace Selrifen.Update.Flow
{
    /// <summary>
    /// One step of the update, run on the updater's worker thread. It reports its progress in
    /// the public fields, which the form reads each frame.
    /// </summary>
    public abstract class BaseFlow
    {
        protected readonly UpdateManager _manager;
        private readonly FlowEnum _flowType;
        private readonly ManualResetEvent _resumeEvent = new ManualResetEvent(false);
        private volatile bool _resumeResult = false;

        public string FileName = string.Empty;
        public int ProgressMax = 0;
        public int ProgressValue = 0;
        public bool UseDownload = false;

        protected BaseFlow(UpdateManager manager, FlowEnum flowType)
        {
            _manager = manager;
            _flowType = flowType;
        }

        public FlowEnum FlowType
        {
            get { return _flowType; }
        }

        public RemoteData CurrentRemoteData
        {
            get { return _manager.RemoteData; }
        }

        /// <summary>
        /// Answers a question the flow waits on (the download notice): true goes on, false stops
        /// the update.
        /// </summary>
        public void Resume(bool result)
        {
            _resumeResult = result;
            _resumeEvent.Set();
        }

        /// <summary>
        /// Blocks the worker until Resume is called; false when the answer was no or the flows
        /// were aborted meanwhile.
        /// </summary>
        protected bool WaitResume()
        {
            _resumeEvent.WaitOne();
            return _resumeResult && !_manager.Aborted;
        }

        /// <summary>
        /// Runs the step; ErrorCodeEnum.None lets the next one run.
        /// </summary>
        public abstract ErrorCodeEnum Execute();
    }
}
