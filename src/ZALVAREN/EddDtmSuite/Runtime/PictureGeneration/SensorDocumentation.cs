/*
 * Turns a picture request into a serialized image string: the public dispatcher picks a private
 * generator by picture type, and that generator renders a bitmap and passes it to
 * ImageConverter.SerializePicture. Each generator except the flume one casts its argument with
 * "as" and returns null when the argument is of the wrong type, so callers must handle a null
 * result. The flume generator loads a file below the static DtmPicturePath, so that path must be
 * set before a flume picture is requested. Every rendered picture is 800 pixels wide; the height
 * depends on the generator.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Fdt1SpecificFunctions;
using ZALVAREN.Documentation.Contracts.DataObjects;
using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using Size = System.Drawing.Size;
using ImageConverter = Fdt1SpecificFunctions.ImageConverter;
using TankPict = ZALVAREN.EddDtmSuite.Runtime.Tank.TankPict;

namespace ZALVAREN.EddDtmSuite.Runtime.PictureGeneration
{
    public static class SensorDocumentation
    {
        /// <summary>
        /// Shared static state read only by the flume generator; while it is null, Path.Combine
        /// throws ArgumentNullException for any flume request.
        /// </summary>
        public static string DtmPicturePath { get; set; }
        /// <summary>
        /// Returns the serialized picture, or null when the argument does not suit the requested
        /// type; a picture type with no case here throws NotSupportedException.
        /// </summary>
        public static string PictureGenerator(PictureType pictureType, object arg)
        {
            switch (pictureType)
            {
                case PictureType.LinearisationCurve:
                    return LinPictureGenerator(arg);
                case PictureType.ProtracLinearisationCurve:
                    return ProtracLinPictureGenerator(arg);
                case PictureType.DisplayAreasSettings:
                    return DisplayAreasSettingsPictureGenerator(arg);
                case PictureType.EchoCurve:
                    return EchoCurvePictureGenerator(arg);
                case PictureType.Flume:
                    return FlumePictureGenerator(arg);
                case PictureType.Tank:
                    return TankPictureGenerator(arg);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Unlike the other generators, this one calls ToString on arg directly, so arg must not be
        /// null.
        /// </summary>
        private static string FlumePictureGenerator(object arg)
        {
            string pictureString;
            int id;
            // A numeric argument is treated as an id and resolved to a file name, e.g. "3" becomes
            // the name McertDefinitions gives for id 3; any other text is used as the file name
            // itself.
            if (Int32.TryParse(arg.ToString(), out id))
            {
                pictureString = McertDefinitions.GetPictureName(id);
            }
            else
            {
                pictureString = arg.ToString();
            }

            // An id with no picture name, or an empty argument, yields null before any file is
            // touched.
            if (string.IsNullOrEmpty(pictureString))
            {
                return null;
            }
            // The file is read from DtmPicturePath\Pages\<name>; a missing or unreadable file
            // makes the Bitmap constructor throw instead of returning null.
            Bitmap flume = new Bitmap(Path.Combine(DtmPicturePath, "Pages\\" + pictureString));
            string picture = ImageConverter.SerializePicture(flume);
            return picture;
        }

        private static string DisplayAreasSettingsPictureGenerator(object arg)
        {
            DisplayAreasSettingsDto displayAreasSettingsDto = arg as DisplayAreasSettingsDto;
            if (displayAreasSettingsDto == null)
            {
                return null;
            }
            // Copies the settings one-to-one onto a fresh display-area renderer, then renders it.
            PictureGeneratorDisplayArea pictureGeneratorDisplayArea = new PictureGeneratorDisplayArea();
            // Only the standardRange and differentialMeasurementRange modes switch the percent scale on; any other mode leaves
            // ShowPercentScale at the default of the new instance.
            if (displayAreasSettingsDto.PercentScale == DisplayAreasSettingsDto.PercentScaleMode.standardRange)
            {
                pictureGeneratorDisplayArea.ShowPercentScale = true;
                pictureGeneratorDisplayArea.PercentScaleDiffMeasurement = false;
            }
            if (displayAreasSettingsDto.PercentScale == DisplayAreasSettingsDto.PercentScaleMode.differentialMeasurementRange)
            {
                pictureGeneratorDisplayArea.ShowPercentScale = true;
                pictureGeneratorDisplayArea.PercentScaleDiffMeasurement = true;
            }
            pictureGeneratorDisplayArea.NumberOfRanges = displayAreasSettingsDto.NumberOfRanges;
            pictureGeneratorDisplayArea.MeasuringRangeMin = displayAreasSettingsDto.RangeMin;
            pictureGeneratorDisplayArea.MeasuringRangeMax = displayAreasSettingsDto.RangeMax;
            pictureGeneratorDisplayArea.PhysicalValueUnit = displayAreasSettingsDto.Unit;
            pictureGeneratorDisplayArea.PhysicalValueDecimalDigits = displayAreasSettingsDto.Decimals;
            pictureGeneratorDisplayArea.Threshold1 = displayAreasSettingsDto.Threshold1;
            pictureGeneratorDisplayArea.Threshold2 = displayAreasSettingsDto.Threshold2;
            pictureGeneratorDisplayArea.Threshold3 = displayAreasSettingsDto.Threshold3;
            pictureGeneratorDisplayArea.Threshold4 = displayAreasSettingsDto.Threshold4;
            pictureGeneratorDisplayArea.Range1Color_R = displayAreasSettingsDto.Range1Color_R;
            pictureGeneratorDisplayArea.Range1Color_G = displayAreasSettingsDto.Range1Color_G;
            pictureGeneratorDisplayArea.Range1Color_B = displayAreasSettingsDto.Range1Color_B;
            pictureGeneratorDisplayArea.Range1UseColor = displayAreasSettingsDto.Range1UseColor;
            pictureGeneratorDisplayArea.Range2Color_R = displayAreasSettingsDto.Range2Color_R;
            pictureGeneratorDisplayArea.Range2Color_G = displayAreasSettingsDto.Range2Color_G;
            pictureGeneratorDisplayArea.Range2Color_B = displayAreasSettingsDto.Range2Color_B;
            pictureGeneratorDisplayArea.Range2UseColor = displayAreasSettingsDto.Range2UseColor;
            pictureGeneratorDisplayArea.Range3Color_R = displayAreasSettingsDto.Range3Color_R;
            pictureGeneratorDisplayArea.Range3Color_G = displayAreasSettingsDto.Range3Color_G;
            pictureGeneratorDisplayArea.Range3Color_B = displayAreasSettingsDto.Range3Color_B;
            pictureGeneratorDisplayArea.Range3UseColor = displayAreasSettingsDto.Range3UseColor;
            pictureGeneratorDisplayArea.Range4Color_R = displayAreasSettingsDto.Range4Color_R;
            pictureGeneratorDisplayArea.Range4Color_G = displayAreasSettingsDto.Range4Color_G;
            pictureGeneratorDisplayArea.Range4Color_B = displayAreasSettingsDto.Range4Color_B;
            pictureGeneratorDisplayArea.Range4UseColor = displayAreasSettingsDto.Range4UseColor;
            pictureGeneratorDisplayArea.Range5Color_R = displayAreasSettingsDto.Range5Color_R;
            pictureGeneratorDisplayArea.Range5Color_G = displayAreasSettingsDto.Range5Color_G;
            pictureGeneratorDisplayArea.Range5Color_B = displayAreasSettingsDto.Range5Color_B;
            pictureGeneratorDisplayArea.Range5UseColor = displayAreasSettingsDto.Range5UseColor;
            // Color.FromName gives a color whose alpha is zero for an unknown name, and also for
            // "Transparent".
            pictureGeneratorDisplayArea.RangesOutlineColor =
                Color.FromName(displayAreasSettingsDto.RangesOutlineColor);
            // Forces full opacity but keeps the RGB part, so an unknown name, with ARGB 0,0,0,0,
            // becomes opaque black and "Transparent", with ARGB 0,255,255,255, becomes opaque
            // white.
            if(pictureGeneratorDisplayArea.RangesOutlineColor.A==0)
            {
                pictureGeneratorDisplayArea.RangesOutlineColor = Color.FromArgb(255,pictureGeneratorDisplayArea.RangesOutlineColor);
            }
            string picture =
                ImageConverter.SerializePicture(pictureGeneratorDisplayArea.GetPicture(""));
            return picture;
        }

        private static string EchoCurvePictureGenerator(object arg)
        {
            EchoCurveViewer echoCurveViewer = arg as EchoCurveViewer;
            if (echoCurveViewer == null)
            {
                return null;
            }
            // This sets the drawing area on the caller's own viewer object, so the 800x600 size
            // stays on it after the call; the bitmap itself is requested at 800x550.
            echoCurveViewer.DrawingArea = new Size(800,600);
            // A fresh info object is filled by reference for this call only; nothing in it is used
            // afterwards.
            EchoPictureInfo echoPictureInfo = new EchoPictureInfo();
            Bitmap bitmap = echoCurveViewer.GetBitmap(new Size(800, 550), ref echoPictureInfo);
            string picture = ImageConverter.SerializePicture(bitmap);
            return picture;
        }

        private static string LinPictureGenerator(object arg)
        {
            LinearisationCurveDto linearisationCurveDto = arg as LinearisationCurveDto;
            if (linearisationCurveDto == null)
            {
                return null;
            }
            // The curve is drawn at 800x500 from the DTO's paired X and Y value lists; new Color()
            // passes the default empty color value.
            Bitmap bitmap = LintabGraph.GetBitmap(linearisationCurveDto.XAxisValues,linearisationCurveDto.YAxisValues,
                 800,500,1,new Color(),linearisationCurveDto.XAxisText,linearisationCurveDto.YAxisText);
            string picture = ImageConverter.SerializePicture(bitmap);
            return picture;
        }

        private static string ProtracLinPictureGenerator(object arg)
        {
            ProtracLinearisationCurveDto protracLinearisationCurveDto = arg as ProtracLinearisationCurveDto;
            if (protracLinearisationCurveDto == null)
            {
                return null;
            }
            // The regression type arrives as a string and must exactly match a RegressionType
            // member name, since Enum.Parse here is case-sensitive and throws ArgumentException
            // otherwise.
            ProTracLintabGraph.Regression((ProTracLintabGraph.RegressionType)Enum.Parse(typeof(ProTracLintabGraph.RegressionType),
                    protracLinearisationCurveDto.RegressionType));
            // The regression type and axis texts are handed to ProTracLintabGraph through separate
            // calls before GetBitmap, because GetBitmap itself receives only the points and the
            // size; changing this order would render with whatever settings were set before.
            ProTracLintabGraph.XAxiesText(protracLinearisationCurveDto.XAxisText);
            ProTracLintabGraph.YAxiesText(protracLinearisationCurveDto.YAxisText);
            Bitmap bitmap = ProTracLintabGraph.GetBitmap(protracLinearisationCurveDto.LinearizationPointsXValues,
                protracLinearisationCurveDto.LinearizationPointsYValues,
                800,500,1);
            string picture = ImageConverter.SerializePicture(bitmap);
            return picture;
        }

        private static string TankPictureGenerator(object arg)
        {
            TankDefinitionBase tankDefinitionBase = arg as TankDefinitionBase;
            if (tankDefinitionBase == null)
            {
                return null;
            }
            // The tank is drawn at 800x400, and high resolution is switched on before GetBitmap so
            // that it applies to this rendering.
            TankPict tankPict = new TankPict(tankDefinitionBase, 800, 400);
            tankPict.HiResolution = true;
            Bitmap bitmap = tankPict.GetBitmap("adjustment");
            string picture = ImageConverter.SerializePicture(bitmap);
            return picture;
        }
    }
}
