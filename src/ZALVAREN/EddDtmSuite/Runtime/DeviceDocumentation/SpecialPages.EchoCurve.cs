/*
 * Renders a device's echo curve into the documentation tree. Echokurve reads the curve, echo-data,
 * false-signal and adjustment variables and packs them into an EchoShot and an EchoSensorInfo,
 * branching on context.Plattform ("P2" or "P3") both for the variable layout and for the later
 * range calculation. The filled EchoShot goes to an EchoCurveViewer, which GenerateEchoPicture
 * passes to the PictureGenerator delegate, storing the result in Images under a fixed name.
 * Echokurve then appends an EchoCurve parameter with an image reference and a localized timestamp,
 * an EchoData table of per-echo values, and finally calls stoerEditieren. EventList only forwards
 * to ShowEventList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.Enums;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {

        #region private functions

        /// <summary>
        /// Called from ShowSpecialPage (Enum.Echokurve)
        /// </summary>
        private int Echokurve(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            // When both the curve and the echo-data variables are empty strings, only a
            // placeholder parameter with a single-space value is added and the method returns at
            // once, so no picture, no tables and no stoerEditieren call are produced; one
            // non-empty variable is enough to continue.
            if (VariablesAccess.GetValue("EchoCurve") == "" && VariablesAccess.GetValue("EchoData") == "")
            {
                AddParameter("NoEchoCurve", dictionary.Text("jonas_sId_17"), " ", parentElement);
                return 1;
            }

            // sensorInfo starts with the context device type and the P3 file version; the P2
            // branch lowers the version, and DeviceTypeNo is later replaced by the SubDeviceType
            // variable before the viewer receives it.
            EchoSensorInfo sensorInfo = new EchoSensorInfo();
            // sdiVariables supplies MeasType and DeviceTypeNo, which decide the curve layout, the
            // scan rates, the table columns and the amplitude units throughout the method.
            ZalvarenSubDeviceId sdiVariables = new ZalvarenSubDeviceId(context.DeviceTypeId);

            sensorInfo.DeviceTypeNo = context.DeviceTypeId;
            sensorInfo.Version = EchoFileBase.CurrentFileVersionP3;

            // echoShot holds each curve or value as an EchoShotItem at the index of its
            // EchoShotItems member; GetItemData reads them back as typed objects, and the checks
            // below treat a null result as an absent curve.
            EchoShot echoShot = new EchoShot();

            // P2 devices deliver each curve and value in its own variable, so each item is built
            // from one variable's string.
            if (context.Plattform == "P2")
            {
                sensorInfo.Version = EchoFileBase.CurrentFileVersionP2;

                echoShot.Items[(int)EchoShot.EchoShotItems.Stoerechokurve] = new EchoShotItem(EchoShot.EchoShotItems.Stoerechokurve,VariablesAccess.GetValue("FalseSignalSuppression")); 
                echoShot.Items[(int)EchoShot.EchoShotItems.Echokurve] = new EchoShotItem(EchoShot.EchoShotItems.Echokurve,VariablesAccess.GetValue("EchoCurve")); 
                echoShot.Items[(int)EchoShot.EchoShotItems.Echos] = new EchoShotItem(EchoShot.EchoShotItems.Echos,VariablesAccess.GetValue("EchoData"));
                echoShot.Items[(int)EchoShot.EchoShotItems.Stoerechos] = new EchoShotItem(EchoShot.EchoShotItems.Stoerechos, VariablesAccess.GetValue("FalseSignal"));
                // MB_Ende starts as the device's range-limit end and may be raised to the largest
                // curve end in the range pass below.
                echoShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, VariablesAccess.GetValue("EchoCurveRangeLimitEnd"));
                // On flex sensors, Rohwertkurve takes the linearised curve and log_Echokurve takes the
                // raw curve. Other sensors put the raw curve in Rohwertkurve and leave log_Echokurve
                // empty.
                if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.Rohwertkurve] = new EchoShotItem(EchoShot.EchoShotItems.Rohwertkurve, VariablesAccess.GetValue("EchoCurveRwLin"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.log_Echokurve] = new EchoShotItem(EchoShot.EchoShotItems.log_Echokurve, VariablesAccess.GetValue("EchoCurveRw"));
                }
                else
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.Rohwertkurve] = new EchoShotItem(EchoShot.EchoShotItems.Rohwertkurve, VariablesAccess.GetValue("EchoCurveRw"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.log_Echokurve] = new EchoShotItem(EchoShot.EchoShotItems.log_Echokurve, "");
                }

                // The range start is parsed to a double here, while the range end stays a string
                // item that is checked again once the curve ranges are known.
                echoShot.MB_Start = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("EchoCurveRangeLimitStart"));

                echoShot.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, VariablesAccess.GetValue("EchoCurveDistance"));
                echoShot.Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status, VariablesAccess.GetValue("EchoCurveApproval"));
                // Echo_vermessen, its second-distance counterpart and Echos_vermessen_id are
                // always set to "0" rather than read from the device.
                echoShot.Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen, "0");
                echoShot.Items[(int)EchoShot.EchoShotItems.Percent] = new EchoShotItem(EchoShot.EchoShotItems.Percent, VariablesAccess.GetValue("EchoCurvePercent"));

                // The second distance, the interface approval and the second required distance are
                // only set for flex devices whose sub-device type number is "67".
                if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && sdiVariables.DeviceTypeNo == "67")
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.Distanz_2] = new EchoShotItem(EchoShot.EchoShotItems.Distanz_2, VariablesAccess.GetValue("EchoCurveDistance2"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.Dist_Status_2] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status_2, VariablesAccess.GetValue("EchoCurveApprovalInterface"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.Echo_vermessen_2] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen_2, "0");
                }

                echoShot.Items[(int)EchoShot.EchoShotItems.St_Steigung_a] = new EchoShotItem(EchoShot.EchoShotItems.St_Steigung_a, VariablesAccess.GetValue("GradientFSTFront"));
                echoShot.Items[(int)EchoShot.EchoShotItems.St_Steigung_e] = new EchoShotItem(EchoShot.EchoShotItems.St_Steigung_e, VariablesAccess.GetValue("GradientFSTback"));

                // The four adjustment points define a straight line from percent to physical
                // value; dZero and dUpper below are that line evaluated at 0 % and 100 %.
                double dMaxPhy = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("AdjustMaxPhysical"));
                double dMinPhy = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("AdjustMinPhysical"));
                double dMaxPer = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("AdjustMaxPercent"));
                double dMinPer = DtmMethodsBase.DoubleParse(VariablesAccess.GetValue("AdjustMinPercent"));

                // The slope is (dMaxPhy - dMinPhy) / (dMaxPer - dMinPer). With min 8 at 20 % and
                // max 2 at 80 %, the slope is -6 / 60 = -0.1, dZero = 2 - 80 * -0.1 = 10 and
                // dUpper = 10 + 100 * -0.1 = 0. Equal percent values make the divisor zero, giving
                // infinite or NaN results in double arithmetic.
                double dZero = dMaxPhy - dMaxPer * (dMaxPhy - dMinPhy) / (dMaxPer - dMinPer);
                double dUpper = dZero + (100 * (dMaxPhy - dMinPhy) / (dMaxPer - dMinPer));

                // Rounding to seven decimals trims floating-point residue such as 1.9999999999 to
                // 2; the 100 % value goes to Max_Abgleich and the 0 % value to Min_Abgleich.
                echoShot.Max_Abgleich = Math.Round(dUpper, 7);
                echoShot.Min_Abgleich = Math.Round(dZero, 7);

                echoShot.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, "0");

            }
            else if (context.Plattform == "P3")
            {

                // P3 devices pack several parts into one '#'-separated variable; the first part is
                // an OLE Automation date, which later goes through FromOADate, and the rest are
                // curves.
                sensorInfo.Version = EchoFileBase.CurrentFileVersionP3;

                string stmp = VariablesAccess.GetValue("EchoCurve");
                // Splitting an empty string gives one empty element, so an empty EchoCurve fails
                // every length check below; for non-flex sensors the else branch then stores the
                // empty string as the whole echo curve.
                string[] sArray = stmp.Split(new char[] { '#' });
                // sonar (empty) sonde or sonar (unused) flex
                if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                {
                    // Flex needs at least three parts: date, raw voltage curve and baseline
                    // voltage curve. With fewer, no curve item is set and DateValue is left to the
                    // echo-data parsing below.
                    if (sArray.Length >= 3)
                    {
                        echoShot.DateValue = DtmMethodsBase.DoubleParse(sArray[0]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.RawCurveP3Volt] = new EchoShotItem(EchoShot.EchoShotItems.RawCurveP3Volt, sArray[1]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.BaselineCurveP3Volt] = new EchoShotItem(EchoShot.EchoShotItems.BaselineCurveP3Volt, sArray[2]);
                    }
                }
                else
                {
                    // Other sensors need at least four parts, although only the first three are
                    // read: date, echo curve and raw curve. With fewer parts the whole variable is
                    // taken as the echo curve and no date is read from it.
                    if (sArray.Length >= 4)
                    {
                        echoShot.DateValue = DtmMethodsBase.DoubleParse(sArray[0]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, sArray[1]);
                        echoShot.Items[(int)EchoShot.EchoShotItems.RawCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.RawCurveP3, sArray[2]);
                    }
                    else
                    {
                        echoShot.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, VariablesAccess.GetValue("EchoCurve"));
                    }
                }
                // Echo data are split the same way; when they carry a date it overwrites any date
                // from the curve variable, so the echo-data timestamp wins. With fewer than three
                // parts the whole string becomes EchosP3, and the echo table further down is then
                // skipped because it repeats this length check.
                stmp = VariablesAccess.GetValue("EchoData");
                sArray = stmp.Split(new char[] { '#' });
                if (sArray.Length >= 3)
                {
                    echoShot.DateValue = DtmMethodsBase.DoubleParse(sArray[0]);
                    echoShot.Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(EchoShot.EchoShotItems.EchosP3, sArray[1]);
                    echoShot.Items[(int)EchoShot.EchoShotItems.FalseSignalsP3] = new EchoShotItem(EchoShot.EchoShotItems.FalseSignalsP3, sArray[2]);
                }
                else
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(EchoShot.EchoShotItems.EchosP3, VariablesAccess.GetValue("EchoData"));
                }

                // The false-signal curve is read whole, without splitting.
                echoShot.Items[(int)EchoShot.EchoShotItems.FalseSignalCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.FalseSignalCurveP3, VariablesAccess.GetValue("FalseSignalSuppression"));

                echoShot.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, "0");

                if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                {
                    // Flex and other sensors store the same EchoCurveAddData string under
                    // different item kinds, so each is interpreted by its own item type.
                    echoShot.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3] = new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3, VariablesAccess.GetValue("EchoCurveAddData"));
                    AdditionalInformationEchoCurveP3Flex ei = (AdditionalInformationEchoCurveP3Flex)echoShot.GetItemData((int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3);
                }
                else
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] = new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurve, VariablesAccess.GetValue("EchoCurveAddData"));
                }

                // For P3, MB_Start starts at 0 and can only move down in the range pass below, to
                // the most negative curve start.
                echoShot.MB_Start = 0;
            }

            // mx collects the largest range end over all present curves and never drops below 1.
            // maxX2 and minX2 start at opposite extremes, so the first voltage curve always
            // replaces them; maxX2 ends holding the lowest y value and minX2 the highest.
            double mx = 1;
            double maxX2 = double.MaxValue;
            double minX2 = double.MinValue;

            if (context.Plattform == "P2")
            {
                EchoKurveData echoKurveData;

                // Max und OffSet setzen
                echoKurveData = (EchoKurveData)echoShot.GetItemData((int)EchoShot.EchoShotItems.Stoerechokurve);
                if (echoKurveData != null)
                {
                    // Each curve that is present overwrites DateValue. The last present curve in
                    // this order, Rohwertkurve, decides the timestamp.
                    echoShot.DateValue = echoKurveData.Date;
                    echoKurveData.AbtastrateGesamt = VariablesAccess.GetDblValue("FalseSignalScanRate");
                    // mx becomes the largest BereichseingrenzungEnd over the four P2 curves, or
                    // stays 1 if none is larger.
                    if (echoKurveData.BereichseingrenzungEnd > mx) mx = echoKurveData.BereichseingrenzungEnd;
                }
                echoKurveData = (EchoKurveData)echoShot.GetItemData((int)EchoShot.EchoShotItems.log_Echokurve);
                if (echoKurveData != null)
                {
                    echoShot.DateValue = echoKurveData.Date;
                    echoKurveData.AbtastrateGesamt = VariablesAccess.GetDblValue("EchoCurveScanRateRw");
                    if (echoKurveData.BereichseingrenzungEnd > mx) mx = echoKurveData.BereichseingrenzungEnd;
                }
                echoKurveData = (EchoKurveData)echoShot.GetItemData((int)EchoShot.EchoShotItems.Echokurve);
                if (echoKurveData != null)
                {
                    echoShot.DateValue = echoKurveData.Date;
                    echoKurveData.AbtastrateGesamt = VariablesAccess.GetDblValue("EchoCurveScanRate");
                    if (echoKurveData.BereichseingrenzungEnd > mx) mx = echoKurveData.BereichseingrenzungEnd;
                }
                echoKurveData = (EchoKurveData)echoShot.GetItemData((int)EchoShot.EchoShotItems.Rohwertkurve);
                if (echoKurveData != null)
                {
                    echoShot.DateValue = echoKurveData.Date;
                    // The scan rate follows the mapping at the top: flex sensors hold the
                    // linearised curve here and use the linear scan rate, others hold the raw
                    // curve and use the raw one.
                    if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                        echoKurveData.AbtastrateGesamt = VariablesAccess.GetDblValue("EchoCurveScanRateLin");
                    else
                        echoKurveData.AbtastrateGesamt = VariablesAccess.GetDblValue("EchoCurveScanRateRw");
                    if (echoKurveData.BereichseingrenzungEnd > mx) mx = echoKurveData.BereichseingrenzungEnd;
                }

                // MB_Ende is replaced by mx when its whole-number part is 0 or when it ends before
                // a curve does. A stored 0.6 truncates to 0 and becomes mx; a stored 12 with a
                // curve ending at 15 becomes "15"; a stored 20 stays.
                double dMessAb = (double)echoShot.GetItemData((int)EchoShot.EchoShotItems.MB_Ende);
                if ((int)dMessAb == 0 || dMessAb < mx)
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, mx.ToString());
                }
            }
            else if (context.Plattform == "P3")
            {
                CurveDataP3 curveDataP3;

                // Max und OffSet setzen
                curveDataP3 = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.FalseSignalCurveP3);
                if (curveDataP3 != null)
                {
                    if (curveDataP3.BereichseingrenzungEnd > mx) mx = curveDataP3.BereichseingrenzungEnd;
                    // MB_Start becomes the smallest of 0 and each curve's negated XOffset. An
                    // XOffset of 0.3 moves it to -0.3; a negative XOffset gives a positive value
                    // and leaves it unchanged.
                    if (-curveDataP3.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveDataP3.XOffset;
                }

                curveDataP3 = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3);
                if (curveDataP3 != null)
                {
                    if (curveDataP3.BereichseingrenzungEnd > mx) mx = curveDataP3.BereichseingrenzungEnd;
                    if (-curveDataP3.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveDataP3.XOffset;
                }

                curveDataP3 = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3);
                if (curveDataP3 != null)
                {
                    if (curveDataP3.BereichseingrenzungEnd > mx) mx = curveDataP3.BereichseingrenzungEnd;
                    if (-curveDataP3.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveDataP3.XOffset;
                }

                curveDataP3 = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.DetectionCurveP3);
                if (curveDataP3 != null)
                {
                    if (curveDataP3.BereichseingrenzungEnd > mx) mx = curveDataP3.BereichseingrenzungEnd;
                    if (-curveDataP3.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveDataP3.XOffset;
                }

                // get y values for proper zoom
                curveDataP3 = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3Volt);
                if (curveDataP3 != null)
                {
                    if (curveDataP3.BereichseingrenzungEnd > mx) mx = curveDataP3.BereichseingrenzungEnd;
                    if (-curveDataP3.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveDataP3.XOffset;
                    // Only the two voltage curves feed the y range, which the flex zoom uses
                    // further down.
                    if (curveDataP3.MinValue < maxX2) maxX2 = curveDataP3.MinValue;
                    if (curveDataP3.MaxValue > minX2) minX2 = curveDataP3.MaxValue;
                }
                curveDataP3 = (CurveDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.BaselineCurveP3Volt);
                if (curveDataP3 != null)
                {
                    if (curveDataP3.BereichseingrenzungEnd > mx) mx = curveDataP3.BereichseingrenzungEnd;
                    if (-curveDataP3.XOffset < echoShot.MB_Start) echoShot.MB_Start = -curveDataP3.XOffset;
                    if (curveDataP3.MinValue < maxX2) maxX2 = curveDataP3.MinValue;
                    if (curveDataP3.MaxValue > minX2) minX2 = curveDataP3.MaxValue;
                }

                sensorInfo.Version = EchoFileBase.CurrentFileVersionP3;

                // set Max dB/mV according Sensor

                if (P3Functions.IsFlex(context.DeviceTypeId))
                {
                    // Flex sensors get 0 dB and a ±2500 mV scale; IsPuls sensors get 150 dB when
                    // ElectronicsVariantPulsRadar reads 3 and 130 otherwise; all other sensors get
                    // 150 dB. All values are stored as strings.
                    sensorInfo.Max_dB = "0";
                    sensorInfo.Max_mV = "2500";
                    sensorInfo.Min_mV = "-2500";
                }
                else if (P3Functions.IsPuls(context.DeviceTypeId))
                    sensorInfo.Max_dB = devData.GetVariable("ElectronicsVariantPulsRadar").ValueInt == 3 ? "150" : "130";
                else
                    sensorInfo.Max_dB = "150";

                // P3 reads no range end from the device, so MB_Ende is always mx, which is at
                // least 1.
                echoShot.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, mx.ToString());

                // add functiontest curves - do not call for sonar sensors as they do not have that variable available.
                if (devData.GetVariable("SilFunctionTestCurve") != null &&
                    devData.GetVariable("SilFunctionTestData") != null)
                {
                    echoShot.Items[(int)EchoShot.EchoShotItems.SilFunctionTestCurve] = new EchoShotItem(EchoShot.EchoShotItems.SilFunctionTestCurve, VariablesAccess.GetValue("SilFunctionTestCurve"));
                    echoShot.Items[(int)EchoShot.EchoShotItems.SilFunctionTestData] = new EchoShotItem(EchoShot.EchoShotItems.SilFunctionTestData, VariablesAccess.GetValue("SilFunctionTestData"));
                }


            }

            DateTime dt;
            // dt keeps the timestamp exactly as parsed; the Timestamp attribute further down comes
            // from it, not from the adjusted DateValue.
            dt = DateTime.FromOADate(echoShot.DateValue);

            // With a conversion delegate, the stored date is passed through it and then through
            // ToUniversalTime, and the result replaces DateValue before the viewer receives
            // echoShot. ToUniversalTime treats Unspecified or Local kind as local time and leaves
            // Utc unchanged, so the outcome depends on the kind the delegate returns.
            if (SetUtcToLocalTime != null)
            {
                DateTime dt2;
                dt2 = DateTime.FromOADate(echoShot.DateValue);
                dt2 = SetUtcToLocalTime(dt2);
                dt2 = dt2.ToUniversalTime();
                echoShot.DateValue = dt2.ToOADate();
            }

            // A DeviceUnit of 0 is read as unset, so the physical-value unit is used instead.
            int nunit = VariablesAccess.GetIntValue("DeviceUnit");
            if (nunit == 0)
            {
                nunit = VariablesAccess.GetIntValue("DeviceUnits_PhysicalValueUnit");
            }

            UnitList uList = new UnitList(context.TypeData.UnitTableSelection);
            // Units are always looked up in the HART table, so a PB code is first mapped to its
            // HART equivalent; codes from other selections are used as they are.
            if (context.TypeData.UnitTableSelection == "PB")
            {
                nunit = new UnitList(context.TypeData.UnitTableSelection).GetHartUnit(nunit);
            }
            uList = new UnitList("HART");
            // sUnit only labels the distance and width column headers; the numbers themselves are
            // converted to nunit further down.
            string sUnit = uList.Unit(nunit);

            EchoCurveViewer echoCurveViewer = new EchoCurveViewer();

            // DeviceTypeNo is replaced by the SubDeviceType variable, overriding the context type
            // id set earlier.
            sensorInfo.DeviceTypeNo = VariablesAccess.GetValue("SubDeviceType");

            // The DTM method set is chosen by the context's function namespace and supplies the
            // flex voltage offset stored in sensorInfo.
            DtmMethodsBase dtm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);

            sensorInfo.Spg_offset = dtm.FlexVoltageOffset(arg);

            echoCurveViewer.ShowUnit = nunit;
            uList = new UnitList("HART");

            echoCurveViewer.SetSensorInfo(sensorInfo);
            echoCurveViewer.SetData(echoShot);

            // Curve captions differ by platform and type: P3 flex names two curves, P3 other
            // sensors four, and P2 four, with the same texts for both types. P3 also sets the
            // probe-length, false-signal and function-test captions.
            if (context.Plattform == "P3")
            {
                if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                    echoCurveViewer.SetCurvesName(dictionary.Text("2807"), dictionary.Text("2797"), string.Empty, string.Empty, string.Empty, string.Empty);
                else
                    echoCurveViewer.SetCurvesName(dictionary.Text("2807"), dictionary.Text("2806"), dictionary.Text("178"), dictionary.Text("jonas_sId_89"), string.Empty, string.Empty);

                echoCurveViewer.SondenLaengeText = dictionary.Text("4702");
                echoCurveViewer.StoersignalAusblendungText = dictionary.Text("178");
                echoCurveViewer.FunctionTestMaxAdjustText = dictionary.Text("jonas_sId_230704_111836");
            }
            else
            {
                if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                    echoCurveViewer.SetCurvesName(dictionary.Text("2807"), dictionary.Text("2797"), dictionary.Text("178"), dictionary.Text("2799"), string.Empty, string.Empty);
                else
                    echoCurveViewer.SetCurvesName(dictionary.Text("2807"), dictionary.Text("2806"), dictionary.Text("178"), dictionary.Text("2799"), string.Empty, string.Empty);
            }
            // These captions are set for both platforms.
            echoCurveViewer.DistanzString = dictionary.Text("8");
            echoCurveViewer.DistanzTrennschicht = dictionary.Text("130");
            echoCurveViewer.DistanzFuellstand = dictionary.Text("pavel_sId_825");
            echoCurveViewer.DistanzProzentString = dictionary.Text("9");
            echoCurveViewer.Plattform = context.Plattform;


            // The explicit y zoom applies only to P3 flex data, and only when the voltage curves
            // span a range whose lowest value is below its highest.
            if (sensorInfo.IsFlexP3())
            {
                if (maxX2 < minX2)
                {
                    // The y range is widened by 0.1 on each side and rounded to one decimal, which
                    // leaves at least 0.05 of margin. A lowest value of -1.234 and a highest of
                    // 2.03 give -1.3 and 2.1.
                    minX2 = (float)Math.Round(minX2 + 0.1f, 1);
                    maxX2 = (float)Math.Round(maxX2 - 0.1f, 1);
                    // Zoom receives the x range from MB_Start to the stored range end, then the
                    // lower and the upper y bound.
                    echoCurveViewer.Zoom(echoShot.MB_Start, (double)echoShot.GetItemData((int)EchoShot.EchoShotItems.MB_Ende), maxX2, minX2);
                }
            }

            // The picture is rendered from the configured viewer by this call, so every viewer
            // setting above must be made before it.
            GenerateEchoPicture(PictureGenerator, echoCurveViewer, "EchoCurve");

            SXmlElement xmlElement;
            SXmlElement xmlElement2;

            xmlElement = new SXmlElement("Parameter");

            // The Parameter only references the image by name; the image itself is stored in
            // Images under the same "EchoCurve" name. This element is added even when no picture
            // was generated.
            Documentation.AddAttribute("Name", "EchoCurve", xmlElement);
            Documentation.AddAttribute("Text", dictionary.Text("2807"), xmlElement);
            Documentation.AddAttribute("Visible", true.ToString(), xmlElement);
			Documentation.AddAttribute("Synchronized", true.ToString(), xmlElement);
            xmlElement2 = new SXmlElement("Image");
            Documentation.AddAttribute("Name", "EchoCurve", xmlElement2);
            // convert echo curve timestamp to local time in order to match SO files
            DateTime tshot = dt;
            // tshot starts from the unadjusted dt. Without a delegate, ToLocalTime treats the
            // Unspecified kind returned by FromOADate as UTC.
            if (SetUtcToLocalTime != null)
                tshot = SetUtcToLocalTime(tshot);
            else
                tshot = tshot.ToLocalTime();
            // The timestamp is written as an OLE Automation date number in the current culture's
            // number format.
            Documentation.AddAttribute("Timestamp", tshot.ToOADate().ToString(), xmlElement2);
            System.Diagnostics.Trace.WriteLine("Echokurve localized: " + tshot.ToString(), "Documentation.SpecialPage");
            xmlElement.AddElement(xmlElement2);
            parentElement.AddElement(xmlElement);


            xmlElement = new SXmlElement("Parameter");

            Documentation.AddAttribute("Name", "EchoData", xmlElement);
            Documentation.AddAttribute("Text", dictionary.Text("3421"), xmlElement);
            Documentation.AddAttribute("Visible", true.ToString(), xmlElement);
			Documentation.AddAttribute("Synchronized", true.ToString(), xmlElement);
            // The EchoData parameter and its table are added to parentElement only when echo rows
            // can be read; otherwise the EchoData section is left out entirely.
            SXmlElement xmlTable = new SXmlElement("Table");
            Documentation.AddAttribute("Name", "EchoDataTable", xmlTable);
            Documentation.AddAttribute("Visible", true.ToString(), xmlTable);

            if (context.Plattform == "P2")
            {

                SXmlElement xmlDist;
                SXmlElement xmlAmp;
                SXmlElement xmlWidth;
                SXmlElement xmlEffective;
                SXmlElement xmlRelAmp;
                SXmlElement xmlTres;

                xmlDist = new SXmlElement("Column");

                Documentation.AddAttribute("Name", "Distance", xmlDist);
                // Distance and width headers carry sUnit; the other columns use fixed units.
                Documentation.AddAttribute("Text", dictionary.Text("2802") + " [" + sUnit + "]", xmlDist);

                xmlAmp = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Amplitude", xmlAmp);
                Documentation.AddAttribute("Text", dictionary.Text("2706") + " [dB]", xmlAmp);

                xmlWidth = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Width", xmlWidth);
                Documentation.AddAttribute("Text", dictionary.Text("2804") + " [" + sUnit + "]", xmlWidth);

                xmlEffective = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "EffectiveEcho", xmlEffective);
                Documentation.AddAttribute("Text", dictionary.Text("2805") + " [%]", xmlEffective);

                xmlRelAmp = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "RelativAmplitude", xmlRelAmp);
                Documentation.AddAttribute("Text", dictionary.Text("2704") + " [dB]", xmlRelAmp);

                xmlTres = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Treshold", xmlTres);
                Documentation.AddAttribute("Text", dictionary.Text("2703") + " [dB]", xmlTres);

                // The echo list comes from the parsed Echos item; when it is null, no table is
                // emitted.
                EchodatenType ded = (EchodatenType)echoShot.GetItemData((int)EchoShot.EchoShotItems.Echos);

                if (ded != null)
                {
                    int e = ded.AnzahlEchos;
                    EchoDataElement[] came;

                    came = ded.EchoDatenEK;

                    // Each reported echo gives one row, numbered from 1; each column gets a
                    // parameter named after the column plus that number, such as EchoDataDist1.
                    for (int i = 0; i < e; i++)
                    {
                        double valDist;
                        double valWidth;
                        // Distance and width are converted from the fixed source unit code 48 to
                        // nunit, so they match sUnit in the headers, and are shown with two
                        // decimals.
                        valDist = UnitConversionTable.ConvertUnit(came[i].OrtKorr, 48, nunit, null);
                        valWidth = UnitConversionTable.ConvertUnit(came[i].Laenge, 48, nunit, null);

                        AddParameter("EchoDataDist" + (i + 1).ToString(), (i + 1).ToString(), valDist.ToString("0.00"), xmlDist);
                        AddParameter("EchoDataAmp" + (i + 1).ToString(), (i + 1).ToString(), came[i].AmpNorm.ToString("0"), xmlAmp);
                        AddParameter("EchoDataWidth" + (i + 1).ToString(), (i + 1).ToString(), valWidth.ToString("0.00"), xmlWidth);
                        // Nutz is stored in tenths, so 853 is shown as 85.3 %.
                        AddParameter("EchoDataEff" + (i + 1).ToString(), (i + 1).ToString(), ((float)came[i].Nutz / 10).ToString("0.0"), xmlEffective);
                        AddParameter("EchoDataRelAmp" + (i + 1).ToString(), (i + 1).ToString(), came[i].RelAmplitude.ToString("0"), xmlRelAmp);
                        AddParameter("EchoDataTres" + (i + 1).ToString(), (i + 1).ToString(), came[i].Schwellwert.ToString("0"), xmlTres);
                    }

                    xmlTable.AddElement(xmlDist);
                    xmlTable.AddElement(xmlAmp);
                    xmlTable.AddElement(xmlWidth);
                    xmlTable.AddElement(xmlEffective);
                    xmlTable.AddElement(xmlRelAmp);
                    xmlTable.AddElement(xmlTres);

                    xmlElement.AddElement(xmlTable);

                    parentElement.AddElement(xmlElement);
                }
            }
            else if (context.Plattform == "P3")
            {
                SXmlElement xmlNo;
                SXmlElement xmlDist;
                SXmlElement xmlAmp;
                SXmlElement xmlWidth;
                SXmlElement xmlFalseEcho;
                SXmlElement xmlReliability;
                SXmlElement xmlMobility;
                SXmlElement xmlLevel;

                xmlNo = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "ID", xmlNo);
                Documentation.AddAttribute("Text", dictionary.Text("2709"), xmlNo);

                xmlDist = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Place", xmlDist);
                Documentation.AddAttribute("Text", dictionary.Text("2802") + " [" + sUnit + "]", xmlDist);

                xmlAmp = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Amplitude", xmlAmp);

                // The amplitude and reliability columns are in dB for puls, fmcw and fmcwV2
                // sensors and in mV for flex. Any other type gets no text attribute.
                if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls || sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2)
                    Documentation.AddAttribute("Text", dictionary.Text("2706") + " [dB]", xmlAmp);
                else if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                    Documentation.AddAttribute("Text", dictionary.Text("2706") + " [mV]", xmlAmp);

                xmlWidth = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Width", xmlWidth);
                Documentation.AddAttribute("Text", dictionary.Text("2804") + " [" + sUnit + "]", xmlWidth);

                xmlFalseEcho = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "FalseEcho", xmlFalseEcho);
                Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_368") + " [%]", xmlFalseEcho);

                xmlReliability = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Reliability", xmlReliability);

                // Reliability follows the same unit rule as amplitude, with a different caption
                // text for flex.
                if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls || sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2)
                    Documentation.AddAttribute("Text", dictionary.Text("4654") + " [dB]", xmlReliability);
                else if (sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                    Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_120426_144043") + " [mV]", xmlReliability);

                xmlMobility = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Mobility", xmlMobility);
                Documentation.AddAttribute("Text", dictionary.Text("jonas_sId_94") + " [%]", xmlMobility);

                xmlLevel = new SXmlElement("Column");
                Documentation.AddAttribute("Name", "Level", xmlLevel);
                Documentation.AddAttribute("Text", dictionary.Text("pavel_sId_598") + " [%]", xmlLevel);

                // The echo-data variable is split again, and rows are built only when it had the
                // date, echo and false-signal parts; otherwise EchosP3 holds the unsplit string
                // and no table is built.
                string stmp = VariablesAccess.GetValue("EchoData");
                string[] sArray = stmp.Split(new char[] { '#' });
                if (sArray.Length >= 3)
                {
                    EchosDataP3 echosDataP3 = (EchosDataP3)echoShot.GetItemData((int)EchoShot.EchoShotItems.EchosP3);

                    if (echosDataP3 != null)
                    {
                        int AnzahlEchos = echosDataP3.AnzahlEchos;
                        EchoDataElementP3[] echoZaehlerP3 = echosDataP3.EchoDatenP3;

                        for (int i = 0; i < AnzahlEchos; i++)
                        {
                            double valDist;
                            double valWidth;

                            // P3 positions and widths are converted from the fixed source unit
                            // code 45 to nunit and shown with three decimals, where P2 shows two.
                            valDist = UnitConversionTable.ConvertUnit((double)echoZaehlerP3[i].Ort, 45, nunit, null);
                            valWidth = UnitConversionTable.ConvertUnit((double)echoZaehlerP3[i].Laenge, 45, nunit, null);

                            AddParameter("EchoDataId" + (i + 1).ToString(), (i + 1).ToString(), echoZaehlerP3[i].IdNr.ToString("0"), xmlNo);
                            AddParameter("EchoDataDist" + (i + 1).ToString(), (i + 1).ToString(), valDist.ToString("0.000"), xmlDist);
                            AddParameter("EchoDataAmp" + (i + 1).ToString(), (i + 1).ToString(), echoZaehlerP3[i].Amplitude.ToString("0.0"), xmlAmp);
                            AddParameter("EchoDataWidth" + (i + 1).ToString(), (i + 1).ToString(), valWidth.ToString("0.000"), xmlWidth);
                            AddParameter("EchoDataStoerW" + (i + 1).ToString(), (i + 1).ToString(), echoZaehlerP3[i].Stoerechow.ToString("0.0"), xmlFalseEcho);
                            AddParameter("EchoDataMeasS" + (i + 1).ToString(), (i + 1).ToString(), echoZaehlerP3[i].Messsicherheit.ToString("0.0"), xmlReliability);
                            AddParameter("EchoDataMobili" + (i + 1).ToString(), (i + 1).ToString(), echoZaehlerP3[i].Mobilitaet.ToString("0.0"), xmlMobility);
                            AddParameter("EchoDataFuellW" + (i + 1).ToString(), (i + 1).ToString(), echoZaehlerP3[i].Fuellstandsw.ToString("0.0"), xmlLevel);
                        }

                        xmlTable.AddElement(xmlDist);
                        xmlTable.AddElement(xmlAmp);
                        xmlTable.AddElement(xmlWidth);
                        // The false-echo column is left out for flex sensors, and the mobility
                        // column for fmcw and fmcwV2 sensors. The other columns always
                        // appear, in this order.
                        if (!(sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex))
                        {
                            xmlTable.AddElement(xmlFalseEcho);
                        }
                        xmlTable.AddElement(xmlReliability);
                        if (!(sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || sdiVariables.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2))
                            xmlTable.AddElement(xmlMobility);
                        xmlTable.AddElement(xmlLevel);

                        xmlElement.AddElement(xmlTable);
                        parentElement.AddElement(xmlElement);

                    }
                }
            }

            // stoerEditieren runs after both sections, whether or not the table appeared; only the
            // early return at the top skips it.
            stoerEditieren(sPageName, parentElement, BlockNo);

            // Both exits of the method return 1.
            return 1;
        }


        private void GenerateEchoPicture(Func<PictureType, object, string> pictureGenerator, EchoCurveViewer dataObject, string pictureName)
        {
            // Without a generator delegate, or when it returns null or an empty string, nothing is
            // stored and any earlier picture with this name stays in Images.
            string encodedPicture = pictureGenerator != null ? pictureGenerator(PictureType.EchoCurve, dataObject) : null;

            if (string.IsNullOrEmpty(encodedPicture))
                return;

            // The generator's string goes directly into PictureAsBytes.
            var picture = new Picture {PictureAsBytes = encodedPicture};

            if (picture != null)
            {
                picture.Name = pictureName;
                picture.Text = pictureName + ".png";

                // remove this picture if exists in the collection
                var oldPicture = Images.Find(image => image.Name == pictureName);
                // Only the first image with the same name is removed, so repeated calls replace
                // the picture rather than adding copies.
                if (oldPicture != null) Images.Remove(oldPicture);

                // add generated image
                Images.Add(picture);
            }
        }

        /// <summary>
        /// Called from ShowSpecialPage (Enum.EventList)
        /// </summary>
        private void EventList(string sPageName, SXmlElement parentElement, int BlockNo)
        {
            ShowEventList(sPageName, parentElement, BlockNo);
        }


        #endregion		//private functions

    }
}
