/*
 * Holds the state and run sequence shared by the node and USB scan managers: the last error text,
 * the cancellation source handed to a clsScanner, the last node the scanner added and the ids it
 * set online. A derived class resets or replaces that state, configures a clsScanner, then calls
 * RunJobInThread. RunJobInThread attaches the handlers, runs the scan synchronously and detaches
 * them, then posts OnScanFinished to the host GUI thread, where OnScanFinishedEvent is raised.
 */
namespace ZALVAREN.ProjectWizzardPW6
{
    using System;
    using System.Collections.Specialized;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    using PWID.Interfaces;

    public abstract class ScanManagerBase
    {
        #region Fields
        public string LastError;
        protected Addin addinBase;
        protected clsScanner job;
        protected IPACTwareProjectNode m_LastAddedNode;
        protected StringCollection m_ScanSetOnlineNodes;

        #endregion

        #region Properties

        public IPACTwareProjectNode LastAddedNode
        {
            get
            {
                return this.m_LastAddedNode;
            }

            set
            {
                this.m_LastAddedNode = value;
            }
        }

        public StringCollection ScanSetOnlineNodes
        {
            get
            {
                return this.m_ScanSetOnlineNodes;
            }

            set
            {
                this.m_ScanSetOnlineNodes = value;
            }
        }

        public Action OnScanFinishedEvent { get; set; }

        #endregion

        /// <summary>
        /// Public and replaced on each reset; CancelScan cancels only the current source, so a
        /// scanner given the token of a replaced source does not see that cancel.
        /// </summary>
        public CancellationTokenSource CancellationToken = new CancellationTokenSource();

        protected ScanManagerBase()
        {
            LastError = string.Empty;
            job = null;
            CancellationToken = new CancellationTokenSource();
            m_LastAddedNode = null;
            m_ScanSetOnlineNodes = new StringCollection();
        }
        /// <summary>
        /// Sets the same values as the constructor; call it before building the next clsScanner so
        /// that the scanner receives the new token.
        /// </summary>
        protected void ClearScanManagerBase()
        {
            LastError = string.Empty;
            job = null;
            CancellationToken = new CancellationTokenSource();
            m_LastAddedNode = null;
            m_ScanSetOnlineNodes = new StringCollection();
        }

#pragma warning disable 1998
        protected async Task<bool> RunJobInThread(clsScanner job)
        {
            SetEventHandler(job);
            // Do your Job here
            job.Doit();
            RemoveEventHandler(job);
            // BeginInvoke queues the callback on the GUI thread and returns at once; with no
            // addin, listeners get no finish notification.
            if (this.addinBase != null) this.addinBase.UIKernel.GUIThreadInvoker.BeginInvoke(new Action(this.OnScanFinished));
            return true;
        }
#pragma warning restore 1998

        #region Methods
        private void SetEventHandler(clsScanner job)
        {
            job.ScanMessageEvent += new ScanMessageDelegate(this.OnScanMessageEvent);
            job.SetOnlineEvent += new SetOnlineDelegate(this.OnSetOnlineEvent);
            job.ChannelScanFoundDeviceEvent += new ChannelScanFoundDeviceDelegate(this.OnChannelScanFoundDeviceEvent);
            job.ChannelScanUpdateDeviceEvent += new ChannelScanFoundDeviceDelegate(this.OnChannelScanUpdateDeviceEvent);
            job.ChannelScanRemoveDeviceEvent += new ChannelScanFoundDeviceDelegate(this.OnChannelScanRemoveDeviceEvent);
            job.ShowBluetoothDeviceSelectionEvent += new ShowBluetoothDeviceSelectionDelegate(this.OnShowBluetoothDeviceSelectionEvent);
            job.ChannelScanHasFinishedEvent += new ChannelScanHasFinishedDelegate(this.OnChannelScanHasFinishedEvent);
        }

        private void OnShowBluetoothDeviceSelectionEvent(clsScanner activScanner)
        {
        }

        private void OnChannelScanHasFinishedEvent()
        {

        }

        private void OnChannelScanRemoveDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
        }

        private void OnChannelScanUpdateDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {

        }

        private void OnChannelScanFoundDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {

        }

        /// <summary>
        /// Each new delegate equals the one added in SetEventHandler because it has the same target
        /// and method, so the removal matches it.
        /// </summary>
        private void RemoveEventHandler(clsScanner job)
        {
            job.ScanMessageEvent -= new ScanMessageDelegate(this.OnScanMessageEvent);
            job.SetOnlineEvent -= new SetOnlineDelegate(this.OnSetOnlineEvent);
            job.ChannelScanFoundDeviceEvent -= new ChannelScanFoundDeviceDelegate(this.OnChannelScanFoundDeviceEvent);
            job.ChannelScanUpdateDeviceEvent -= new ChannelScanFoundDeviceDelegate(this.OnChannelScanUpdateDeviceEvent);
            job.ChannelScanRemoveDeviceEvent -= new ChannelScanFoundDeviceDelegate(this.OnChannelScanRemoveDeviceEvent);
            job.ShowBluetoothDeviceSelectionEvent -= new ShowBluetoothDeviceSelectionDelegate(this.OnShowBluetoothDeviceSelectionEvent);
            job.ChannelScanHasFinishedEvent -= new ChannelScanHasFinishedDelegate(OnChannelScanHasFinishedEvent);
        }

        private void OnScanMessageEvent(string msg)
        {
        }

        /// <summary>
        /// Ids are appended as they are raised, so the same id raised twice appears twice; nothing
        /// is recorded without an addin.
        /// </summary>
        private void OnSetOnlineEvent(string id)
        {
            if (this.addinBase == null) return;
            if (m_ScanSetOnlineNodes != null) m_ScanSetOnlineNodes.Add(id);
        }

        public virtual void CancelScan()
        {
            CancellationToken.Cancel();
        }
        protected virtual void OnScanFinished()
        {
            OnScanFinishedEvent?.Invoke();
        }
        #endregion
    }
}
