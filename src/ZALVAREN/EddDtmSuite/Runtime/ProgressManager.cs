using System;
using Jigfdt.Fdt100;

using FDT100 = Jigfdt.Fdt100;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
    ///  Creates output for the progress bar delivered by the FDT 1.0/1.2 host.
    ///  Progress Info will be sent over the OnProgress service.
    ///  It filters the amount of messages
    /// </summary>
    public class ProgressManager 
	{
		/// <summary>
		/// Holds the last progress that was sent while Show was true, so a later identical report
		/// can be recognised as a repeat. After a report with Show false it is reset to a fresh
		/// ProgressInfo.
		/// </summary>
		ProgressInfo lastProgress;
        private long nextTime;

		/// <summary>
		/// Null when the host container does not implement IDtmEvents, because the cast uses "as".
		/// OnProgress is then called on null and the error is only logged.
		/// </summary>
		FDT100.IDtmEvents container;
		string systemTag;

        public ProgressManager(IFdtContainer container, string systemTag)
        {
			// Zero lets the first repeat of a report go out right away, since any current tick
			// count is greater.
			nextTime=0;
            lastProgress= new ProgressInfo();
            this.container = container as FDT100.IDtmEvents;
            this.systemTag = systemTag;
        }

		public void NewProgress(ProgressInfo progress, bool sendFdtOnProgress)
		{
			//both values are the same -> do not send this amount twice
			if( progress.Percent == lastProgress.Percent &&
				progress.Message == lastProgress.Message &&
				progress.Show == lastProgress.Show &&
                progress.AdditionalInformation == lastProgress.AdditionalInformation)
			{
				// Only if time has elapsed
				if (nextTime < DateTime.Now.Ticks && progress.Show )
				{
					// A repeat still moves nextTime on even when nothing is sent to the host, so
					// the one second throttle keeps running.
					if(sendFdtOnProgress)
					{
						try 
						{
							container.OnProgress(systemTag, progress.Message, (short)progress.Percent, progress.Show);
						}
						catch(Exception e) 
						{
                            System.Diagnostics.Debug.WriteLine("container.OnProgress Error: "+e.Message,"ProgressManager");
						}
					}
					// Repeats of an unchanged report go to the host at most about once per second.
					// For example, a report resent at 10.0 s is next passed on at 11.0 s or later.
					nextTime = DateTime.Now.AddSeconds(1).Ticks;
				}
			}
			else // must be send
			{
				if(sendFdtOnProgress)
				{
					try 
					{
						container.OnProgress(systemTag, progress.Message, (short)progress.Percent, progress.Show );
					}
					catch(Exception e) 
					{
                        System.Diagnostics.Debug.WriteLine("container.OnProgress Error: "+e.Message,"ProgressManager");
					}
				}
				
				nextTime = DateTime.Now.AddSeconds(1).Ticks;
				// A hidden progress ends the sequence. Clearing lastProgress and nextTime makes
				// the next report count as new and go out at once.
				if( !progress.Show ) 
				{
					lastProgress = new ProgressInfo();
					nextTime = 0;
				}
				else
					lastProgress = progress;
			}
		}

		/// <summary>
		/// Returns the last shown progress, or a fresh ProgressInfo after a report with Show false.
		/// </summary>
		public string GetServiceCallbackXml()
        {
            return lastProgress.Serialize();
        }

    }
}
