/*
 * Tracks whether this DTM holds the container's data-set lock, which sources asked for it, and
 * whether an unlock was requested, raising OnChanged when that state moves. GetLock asks the
 * container only while no lock is held; UnlockData releases it through the container and clears
 * all sources. OnLockDataSet and OnUnLockData record lock and unlock notifications, with the user
 * name involved.
 */
using System;
using Jigfdt.Fdt100;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class FdtLock
    {
        /// <summary>
        /// Flag values combined with OR in lockedBy; lockedByNone adds nothing. E.g. upload, then
        /// GUI, gives 0x1 | 0x4 = 5.
        /// </summary>
        public enum LockSrc { lockedByNone = 0x0, lockedByUpload = 0x1, lockedByDownload = 0x2, lockedByGUI = 0x4 }
        public delegate void OnChangedEvent();
		public event OnChangedEvent OnChanged;

		private IFdtContainer containerInterface;
        private String systemTag;
		private bool dataLocked;
		private int lockedBy;
        private bool unlockRequest;
        private string lockedByUserName;
		private bool sendChangesRequest;

        public FdtLock(IFdtContainer containerInterface, String systemTag)
        {
            this.systemTag = systemTag;
            this.containerInterface = containerInterface;
			this.dataLocked = false;
			this.lockedBy = 0;
            this.lockedByUserName = "";
			this.sendChangesRequest = false;
        }
		public bool DataLocked
		{
			get { return dataLocked; }
		}
		public int LockedBy
		{
			get { return lockedBy; }
			set { lockedBy = value; }
		}
		public bool UnlockRequest
		{
			get { return unlockRequest; }
			set { this.unlockRequest = value; }
		}

        public string LockedByUserName
        {
            get { return lockedByUserName; }
        }

		public bool SendChangesRequest
		{
			get { return this.sendChangesRequest; }
			set { this.sendChangesRequest = value; }
		}

        public void OnLockDataSet(String systemTagLockingDtm,string userName)
        {
            lockedByUserName = userName;
            unlockRequest = false;
            if(OnChanged!=null)OnChanged();
        }

		public bool GetLock()
		{
            return GetLock(LockSrc.lockedByNone);
		}

		public bool GetLock(LockSrc sel)
		{
			if(!dataLocked)
			{
                dataLocked = containerInterface.LockDataSet(systemTag);
				// Sources are recorded even when the container refuses the lock, so lockedBy can
				// be non-zero while DataLocked is false.
				lockedBy |= (int)sel;
				if(dataLocked)
				{
                    unlockRequest = false;
					if(OnChanged!=null)OnChanged();
				}
			}
			else
			{
                lockedBy |= (int)sel;
			}
			return dataLocked;
		}

		public bool UnlockData()
		{
			bool bRet = true;
            if (dataLocked)
            {
                bRet = containerInterface.UnlockDataSet(systemTag);
                if (bRet)
                {
                    this.dataLocked = false;
                    this.lockedBy = 0;
                    if (OnChanged!=null)OnChanged();
                }
            }
			return bRet;
		}

		public bool OnUnLockData()
		{
            // The flag is set only while this DTM does not hold the lock; the user name is cleared
            // and OnChanged fires either way.
            unlockRequest = !dataLocked;
            lockedByUserName = "";
			if(OnChanged!=null)OnChanged();
			return unlockRequest;
		}
	}
}
