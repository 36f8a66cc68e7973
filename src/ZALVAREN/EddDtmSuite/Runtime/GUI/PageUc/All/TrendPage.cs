using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All
{
    /// <summary>
    /// A page showing the trend of a trend manager in a trend view: the trend read from the
    /// device (pages "GeraeteTrend"/"DeviceTrend") or the trend the DTM records. The host hands
    /// the manager over with InitializeTrendData.
    /// </summary>
    public class TrendPage : SpecialPage
    {
        private TrendView view;
        private TrendManagerBase manager;

        /// <summary>Progress of a trend read from the device in percent, shown by the view.</summary>
        public int Progress
        {
            set
            {
                if (view != null)
                    view.Progress = value;
            }
        }

        protected override bool AddInitialisation()
        {
            Name = pg.Name;
            view = new TrendView();
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
            view.AddInit();
            view.SetEnv(devData, paramList, context, dictionary);
            view.SetLocalizedText();
            view.GetTrendFromDevice += view_GetTrendFromDevice;
            return true;
        }

        /// <summary>
        /// The device trend job reads the trend (it takes no action data for that); its result
        /// reaches the device trend manager, which shows the file it wrote.
        /// </summary>
        private void view_GetTrendFromDevice(DateTime dtStart, DateTime dtEnd, int iCurveIndex)
        {
            DoActions("DeviceTrend", null);
        }

        /// <summary>
        /// Connects the page to its manager: the trend it holds is shown, and every new trend
        /// from then on.
        /// </summary>
        public void InitializeTrendData(TrendManagerBase manager)
        {
            disconnect();
            this.manager = manager;
            if (manager == null || view == null)
                return;
            if (manager is DeviceTrendManager)
            {
                (manager as DeviceTrendManager).NewTrendData += manager_NewTrendData;
                (manager as DeviceTrendManager).SetCursor += manager_SetCursor;
            }
            if (manager is DtmTrendManager)
            {
                (manager as DtmTrendManager).NewTrendData += manager_NewTrendData;
                (manager as DtmTrendManager).SetCursor += manager_SetCursor;
            }
            view.TrendManager = manager;
            TrendData trendData;
            if (manager.GetTrendCurve(out trendData))
            {
                view.Filename = manager.GetFilename();
                view.NewTrendData(trendData);
            }
        }

        private void manager_NewTrendData(object sender, TrendData trendData)
        {
            view.Filename = manager.GetFilename();
            view.NewTrendData(trendData);
        }

        private void manager_SetCursor(object sender, Cursor cursor)
        {
            Cursor = cursor;
        }

        private void disconnect()
        {
            if (manager is DeviceTrendManager)
            {
                (manager as DeviceTrendManager).NewTrendData -= manager_NewTrendData;
                (manager as DeviceTrendManager).SetCursor -= manager_SetCursor;
            }
            if (manager is DtmTrendManager)
            {
                (manager as DtmTrendManager).NewTrendData -= manager_NewTrendData;
                (manager as DtmTrendManager).SetCursor -= manager_SetCursor;
            }
        }

        public override void Release()
        {
            disconnect();
            manager = null;
            base.Release();
        }
    }
}
