/*
 * Saves nesting parameters and lists of sheets to XML files and reads them back. Every element
 * name comes from a StringResources lookup, so a writer and its matching reader must use the same
 * resource ids for a value to round-trip. Numbers are written with the invariant culture, and
 * floating-point values are parsed back with it. The readers walk the child elements of the root
 * and match each name against those lookups. A value that fails to parse marks the result false
 * but does not stop the read, so the remaining values are still applied.
 */
using RhinoNestKernel;
using RhinoNestKernel.Nesting;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
namespace CurveHelpers
{
    internal static class NestingXmlStore
    {
        /// <summary>
        /// These key constants are not referenced; the element names actually written and read
        /// come from StringResources.
        /// </summary>
        private const string SheetXKey = "SheetX";
        private const string SheetYKey = "SheetY";
        private const string SheetZKey = "SheetZ";
        private const string MultiSheetKey = "MultiSheet";
        private const string CommentsKey = "KeyComments";
        private const string ColorAKey = "ColorA";
        private const string ColorRKey = "ColorR";
        private const string ColorGKey = "ColorG";
        private const string ColorBKey = "ColorB";
        private const string ParametersRootKey = "RhinoNestParameters";
        private const string DistanceItemToSheetKey = "DistanceItemToSheet";
        private const string DistanceItemToItemKey = "KeyDistanceItemToItem";
        private const string TimeOutKey = "TimeOut";
        private const string LimitVariantsKey = "LimitVariants";
        private const string CriterionKey = "Criterion";
        private const string AutomaticNestingKey = "AutomaticNesting";
        private const string RectangularShapeKey = "RectangularShape";
        private const string DeleteOriginalKey = "DeleteOriginal";
        private const string DistancePrecisionKey = "DistancePrecision";
        private const string PolylineToleranceKey = "PolylineTolerance";
        private const string PolylineAngleToleranceKey = "PolylineAngleTolerance";
        private const string OptimizePolylineKey = "OptimizePolyline";
        private const string SheetKey = "Sheet";
        private const string ListSheetsKey = "ListSheets";
        /// <summary>
        /// Creates or overwrites fileName with a root element holding one child element per
        /// parameter. When parameters is null, only the empty root is written; reading that file
        /// back gives a fresh RhinoNestNestingParameters with its defaults and a true result.
        /// Unlike SaveSheets, this method does not create a missing directory, so XmlWriter.Create
        /// fails if the folder is absent.
        /// </summary>
        internal static void SaveNestingParameters(string fileName, RhinoNestNestingParameters parameters)
        {
            // Indentation only affects layout; the readers match elements by name, so whitespace
            // between elements does not change what is loaded.
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(StringResources.ReadString(3155));
                if (parameters != null)
                {
                    // The invariant culture keeps the decimal separator as a dot on every machine,
                    // so 2.5 is written as "2.5" and never "2,5", which matches the
                    // InvariantCulture parsing in ReadNestingParameters.
                    writer.WriteElementString(StringResources.ReadString(3194), parameters.DistanceItemToItem.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString(StringResources.ReadString(3237), parameters.DistanceItemToSheet.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString(StringResources.ReadString(3276), parameters.TimeOut.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString(StringResources.ReadString(3291), parameters.LimitVariants.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // The criterion enum is stored as its underlying integer, and the reader casts
                    // the parsed integer straight back to GlobalNestingCriterion.
                    int criterion = (int)parameters.Criterion;
                    writer.WriteElementString(StringResources.ReadString(3318), criterion.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // bool.ToString writes "True" or "False". bool.TryParse in the reader accepts
                    // either case, so hand-edited "true" or "false" values also load.
                    writer.WriteElementString(StringResources.ReadString(3337), parameters.AutomaticNesting.ToString());
                    writer.WriteElementString(StringResources.ReadString(3370), parameters.RectangularShape.ToString());
                    writer.WriteElementString(StringResources.ReadString(3403), parameters.DeleteOriginal.ToString());
                    writer.WriteElementString(StringResources.ReadString(3432), parameters.DistancePrecision.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString(StringResources.ReadString(3467), parameters.PolylineTolerance.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString(StringResources.ReadString(3502), parameters.PolylineAngleTolerance.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // OptimizeTolerance goes under resource id 3547, and the reader assigns that
                    // same id back to OptimizeTolerance, so the pairing must be kept if either
                    // side changes.
                    writer.WriteElementString(StringResources.ReadString(3547), parameters.OptimizeTolerance.ToString());
                }
                // Closes the root element opened after WriteStartDocument; disposing the writer at
                // the end of the using block flushes the file.
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
        /// <summary>
        /// Shared parser behind the Stream and file overloads. It starts from a new
        /// RhinoNestNestingParameters, so any element that is missing keeps that object's default.
        /// Elements with unknown names are ignored. If a name appears twice, the later value wins.
        /// A value that fails to parse leaves the field unchanged and sets the result to false, but
        /// the loop carries on, so one bad value does not discard the others.
        /// </summary>
        private static bool ReadNestingParameters(IEnumerable<XElement> elements, out RhinoNestNestingParameters parameters)
        {
            parameters = new RhinoNestNestingParameters();
            bool success = true;
            using (IEnumerator<XElement> enumerator = elements.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XElement element = enumerator.Current;
                    double doubleValue;
                    // XElement.Name is compared with a plain string through the implicit
                    // string-to-XName conversion, so only elements without a namespace and with
                    // exactly this local name match.
                    if (element.Name == StringResources.ReadString(3194))
                    {
                        // NumberStyles.Float allows surrounding whitespace, a leading sign, a
                        // decimal point and an exponent, so "1.5e2" parses to 150. It does not
                        // allow thousands separators, so "1,000" fails and clears success.
                        if (double.TryParse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                        {
                            parameters.DistanceItemToItem = doubleValue;
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    else
                    {
                        if (element.Name == StringResources.ReadString(3237))
                        {
                            if (double.TryParse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                            {
                                parameters.DistanceItemToSheet = doubleValue;
                            }
                            else
                            {
                                success = false;
                            }
                        }
                        else
                        {
                            int intValue;
                            if (element.Name == StringResources.ReadString(3276))
                            {
                                // The integer fields are parsed with int.TryParse's default style
                                // and the current culture, unlike the doubles, which are parsed
                                // with NumberStyles.Float and the invariant culture.
                                if (int.TryParse(element.Value, out intValue))
                                {
                                    parameters.TimeOut = intValue;
                                }
                                else
                                {
                                    success = false;
                                }
                            }
                            else
                            {
                                if (element.Name == StringResources.ReadString(3291))
                                {
                                    if (int.TryParse(element.Value, out intValue))
                                    {
                                        parameters.LimitVariants = intValue;
                                    }
                                    else
                                    {
                                        success = false;
                                    }
                                }
                                else
                                {
                                    if (element.Name == StringResources.ReadString(3318))
                                    {
                                        if (int.TryParse(element.Value, out intValue))
                                        {
                                            // Any parsed integer is cast to GlobalNestingCriterion
                                            // as it stands; the value written by
                                            // SaveNestingParameters is the enum's integer, so a
                                            // saved criterion comes back unchanged.
                                            parameters.Criterion = (GlobalNestingCriterion)intValue;
                                        }
                                        else
                                        {
                                            success = false;
                                        }
                                    }
                                    else
                                    {
                                        bool boolValue;
                                        if (element.Name == StringResources.ReadString(3337))
                                        {
                                            if (bool.TryParse(element.Value, out boolValue))
                                            {
                                                parameters.AutomaticNesting = boolValue;
                                            }
                                            else
                                            {
                                                success = false;
                                            }
                                        }
                                        else
                                        {
                                            if (element.Name == StringResources.ReadString(3370))
                                            {
                                                if (bool.TryParse(element.Value, out boolValue))
                                                {
                                                    parameters.RectangularShape = boolValue;
                                                }
                                                else
                                                {
                                                    success = false;
                                                }
                                            }
                                            else
                                            {
                                                if (element.Name == StringResources.ReadString(3403))
                                                {
                                                    if (bool.TryParse(element.Value, out boolValue))
                                                    {
                                                        parameters.DeleteOriginal = boolValue;
                                                    }
                                                    else
                                                    {
                                                        success = false;
                                                    }
                                                }
                                                else
                                                {
                                                    if (element.Name == StringResources.ReadString(3432))
                                                    {
                                                        if (double.TryParse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                                                        {
                                                            parameters.DistancePrecision = doubleValue;
                                                        }
                                                        else
                                                        {
                                                            success = false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (element.Name == StringResources.ReadString(3467))
                                                        {
                                                            if (double.TryParse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                                                            {
                                                                parameters.PolylineTolerance = doubleValue;
                                                            }
                                                            else
                                                            {
                                                                success = false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (element.Name == StringResources.ReadString(3502))
                                                            {
                                                                if (double.TryParse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                                                                {
                                                                    parameters.PolylineAngleTolerance = doubleValue;
                                                                }
                                                                else
                                                                {
                                                                    success = false;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // This last branch has no else, which is where
                                                                // elements whose names match none of the resource
                                                                // strings fall through and are skipped without
                                                                // affecting success.
                                                                if (element.Name == StringResources.ReadString(3547))
                                                                {
                                                                    if (bool.TryParse(element.Value, out boolValue))
                                                                    {
                                                                        parameters.OptimizeTolerance = boolValue;
                                                                    }
                                                                    else
                                                                    {
                                                                        success = false;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // True only if every recognised element parsed; an empty element list also gives true
            // with all defaults.
            return success;
        }
        /// <summary>
        /// XElement.Load reads the whole stream as one XML document, and the root's direct children
        /// are parsed. Malformed XML makes Load throw, and nothing here catches it. The stream is
        /// not disposed here, so closing it stays with the caller.
        /// </summary>
        internal static bool ReadNestingParameters(Stream stream, out RhinoNestNestingParameters parameters)
        {
            return NestingXmlStore.ReadNestingParameters(XElement.Load(stream).Elements(), out parameters);
        }
        /// <summary>
        /// Unlike the shared parser, this overload sets parameters to null when the file does not
        /// exist, so callers must check the return value before using the object. File.Exists also
        /// returns false for a null or malformed path, which takes the same branch. A file that
        /// exists but holds malformed XML makes XElement.Load throw out of this method.
        /// </summary>
        internal static bool ReadNestingParameters(string fileName, out RhinoNestNestingParameters parameters)
        {
            if (!System.IO.File.Exists(fileName))
            {
                parameters = null;
                return false;
            }
            return NestingXmlStore.ReadNestingParameters(XElement.Load(fileName).Elements(), out parameters);
        }
        /// <summary>
        /// Returns false without writing anything when fileName has no directory part; for a bare
        /// name such as "sheets.xml", GetDirectoryName returns an empty string. Otherwise the
        /// folder is created if needed and the file is created or overwritten. The method returns
        /// true once writing completes; XML writing errors are not caught and propagate.
        /// </summary>
        internal static bool SaveSheets(string fileName, List<RhinoNestSheet> sheets)
        {
            string path = System.IO.Path.GetDirectoryName(fileName);
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
            if (!directoryInfo.Exists)
            {
                // DirectoryInfo.Create also creates any missing parent folders, so a nested target
                // path works on a fresh machine.
                directoryInfo.Create();
            }
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(StringResources.ReadString(3580));
                using (List<RhinoNestSheet>.Enumerator enumerator = sheets.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        RhinoNestSheet sheet = enumerator.Current;
                        // Null entries in the list are skipped, so the file can hold fewer sheet
                        // elements than the list has items.
                        if (sheet != null)
                        {
                            writer.WriteStartElement(StringResources.ReadString(3601));
                            // Both lengths are rounded to two decimal places before writing; for
                            // example, 1220.456 is stored as "1220.46". The thickness is written
                            // at full precision, so only the lengths lose digits on a save-load
                            // round trip.
                            writer.WriteElementString(StringResources.ReadString(3612), System.Math.Round(sheet.LenX(), 2).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteElementString(StringResources.ReadString(3625), System.Math.Round(sheet.LenY(), 2).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteElementString(StringResources.ReadString(3638), sheet.PanelThickness.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteElementString(StringResources.ReadString(3651), sheet.MultiSheet.ToString());
                            // Comments are written as element text and read back by LoadSheets as
                            // raw text with no parsing, so that element can never clear the
                            // success flag.
                            writer.WriteElementString(StringResources.ReadString(3672), sheet.Comments);
                            // The colour is split into its alpha, red, green and blue bytes, each
                            // written as an integer from 0 to 255. LoadSheets joins them again
                            // with Color.FromArgb.
                            writer.WriteElementString(StringResources.ReadString(3695), sheet.Color.A.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteElementString(StringResources.ReadString(3708), sheet.Color.R.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteElementString(StringResources.ReadString(3721), sheet.Color.G.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteElementString(StringResources.ReadString(3734), sheet.Color.B.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            // Closes the sheet element opened for this sheet, so each sheet's
                            // values stay grouped under their own element.
                            writer.WriteEndElement();
                        }
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return true;
        }
        /// <summary>
        /// The out list is always a valid list, never null. The method returns false when the file
        /// is missing, when any value fails to parse, or when any exception is thrown, including
        /// for malformed XML. After an exception, the list still holds the sheets added before the
        /// failure, so a caller that uses the list after a false result may get a partial set.
        /// </summary>
        internal static bool LoadSheets(string fileName, out List<RhinoNestSheet> sheets)
        {
            sheets = new List<RhinoNestSheet>();
            if (!System.IO.File.Exists(fileName))
            {
                return false;
            }
            try
            {
                XElement xElement = XElement.Load(fileName);
                // Each of these locals is the fallback when its element is missing: an empty
                // comment, zero dimensions and thickness, and all colour channels at 0, which is a
                // fully transparent black.
                bool multiSheet = false;
                bool success = true;
                string comments = string.Empty;
                double lengthX = 0.0;
                double lengthY = 0.0;
                double thickness = 0.0;
                int alpha = 0;
                int red = 0;
                int green = 0;
                int blue = 0;
                using (IEnumerator<XElement> enumerator = xElement.Elements().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        XElement sheetElement = enumerator.Current;
                        // Only sheet elements are read; other children of the root are skipped.
                        if (sheetElement.Name == StringResources.ReadString(3601))
                        {
                            using (IEnumerator<XElement> valueEnumerator = sheetElement.Elements().GetEnumerator())
                            {
                                while (valueEnumerator.MoveNext())
                                {
                                    XElement valueElement = valueEnumerator.Current;
                                    // TryParse writes straight into the local, so a failed parse
                                    // also resets that local to zero or false while success is
                                    // cleared.
                                    if (valueElement.Name == StringResources.ReadString(3612))
                                    {
                                        if (!double.TryParse(valueElement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out lengthX))
                                        {
                                            success = false;
                                        }
                                    }
                                    else
                                    {
                                        if (valueElement.Name == StringResources.ReadString(3625))
                                        {
                                            if (!double.TryParse(valueElement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out lengthY))
                                            {
                                                success = false;
                                            }
                                        }
                                        else
                                        {
                                            if (valueElement.Name == StringResources.ReadString(3638))
                                            {
                                                if (!double.TryParse(valueElement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out thickness))
                                                {
                                                    success = false;
                                                }
                                            }
                                            else
                                            {
                                                if (valueElement.Name == StringResources.ReadString(3651))
                                                {
                                                    if (!bool.TryParse(valueElement.Value, out multiSheet))
                                                    {
                                                        success = false;
                                                    }
                                                }
                                                else
                                                {
                                                    if (valueElement.Name == StringResources.ReadString(3672))
                                                    {
                                                        comments = valueElement.Value;
                                                    }
                                                    else
                                                    {
                                                        if (valueElement.Name == StringResources.ReadString(3695))
                                                        {
                                                            if (!int.TryParse(valueElement.Value, out alpha))
                                                            {
                                                                success = false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (valueElement.Name == StringResources.ReadString(3708))
                                                            {
                                                                if (!int.TryParse(valueElement.Value, out red))
                                                                {
                                                                    success = false;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (valueElement.Name == StringResources.ReadString(3721))
                                                                {
                                                                    if (!int.TryParse(valueElement.Value, out green))
                                                                    {
                                                                        success = false;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // The blue check folds the name test and the parse
                                                                    // into one condition, so an element matching no
                                                                    // resource string reaches this point and is ignored.
                                                                    if (valueElement.Name == StringResources.ReadString(3734) && !int.TryParse(valueElement.Value, out blue))
                                                                    {
                                                                        success = false;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Color.FromArgb throws ArgumentException when a channel is outside 0
                            // to 255, for example a red value of 300. The catch below turns that
                            // into a false result and stops loading, so later sheets are not read.
                            RhinoNestSheet rhinoNestSheet = new RhinoNestSheet
                            {
                                MultiSheet = multiSheet,
                                Comments = comments,
                                Color = System.Drawing.Color.FromArgb(alpha, red, green, blue)
                            };
                            // The dimensions and thickness are passed through SetValues rather
                            // than the object initializer, so they are applied after construction.
                            rhinoNestSheet.SetValues(lengthX, lengthY, thickness);
                            sheets.Add(rhinoNestSheet);
                        }
                    }
                }
                // Sheets are built and added even when some of their values failed to parse, so a
                // false result can come with a full list of sheets that used the fallback values.
                return success;
            }
            catch
            {
                return false;
            }
        }
    }
}
