/*
 * Reads an XML backup passed in as a byte array and turns selected elements into flat,
 * index-aligned string arrays, plus CoordinateControlClass objects. GetMachinesAndSensors collects
 * name/type pairs from BucketDefinition and MachineCopyData elements, then passes the same loaded
 * document to GetCoordinateControl to build the coordinate control records. GetMachineAndBuckets
 * loads the bytes again and, for one machine name, gathers measurement, calibration and
 * per-cylinder bucket values into three pairs of parallel arrays. Each public method loads its own
 * XmlDocument, so calls share no state and may come in any order.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using ClassDefinitions;
using DigPilotIOMethods.FileReaders;
using DigPilotTimeAndPlace.TimeDP;

namespace DigPilotIOMethods
{
    public static class XMLBackupImportClass
    {
        /// <summary>
        /// The names and types lists grow in pairs, so index i of namesOfMachines belongs with
        /// index i of typesOfMachines, and the same holds for the sensor arrays. Malformed XML
        /// yields empty arrays for every output, but other exceptions, such as bad numbers in a
        /// coordinate control, reach the caller.
        /// </summary>
        public static void GetMachinesAndSensors(
            Byte[] xmlDocumentAsByteArray,
            out String[] namesOfMachines, out String[] typesOfMachines,
            out String[] namesOfSensors, out String[] typesOfSensors,
            out CoordinateControlClass[] coordinateControls
            )
        {
            List<String> namesOfMachinesList = new List<string>();
            List<String> typesOfMachinesList = new List<string>();
            List<String> namesOfSensorsList = new List<string>();
            List<String> typesOfSensorsList = new List<string>();

            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external resources the document refers to,
            // such as DTDs or external entities.
            doc.XmlResolver = null;
            try
            {
                doc.Load(new MemoryStream(xmlDocumentAsByteArray));
                // The path ".//" from the document node matches BucketDefinition elements at any
                // depth, in document order, nested ones included.
                XmlNodeList bucketNodes = doc.SelectNodes(".//BucketDefinition");
                foreach (XmlNode node in bucketNodes)
                {
                    XmlNode bucketName = node.SelectSingleNode("BucketDefinitionName");
                    XmlNode bucketType = node.SelectSingleNode("BucketDefinitionType");
                    // A definition missing either child is skipped entirely, which keeps the two
                    // lists the same length.
                    if (bucketName != null && bucketType != null)
                    {
                        namesOfMachinesList.Add(bucketName.InnerText);
                        typesOfMachinesList.Add(bucketType.InnerText);
                    }
                }

                bucketNodes = doc.SelectNodes(".//MachineCopyData");
                foreach (XmlNode node in bucketNodes)
                {
                    // The sensor's name is read from BucketDefinitionName, as in the bucket loop
                    // above, and its type from MachineTypeCopy.
                    XmlNode sensorName = node.SelectSingleNode("BucketDefinitionName");
                    XmlNode sensorType = node.SelectSingleNode("MachineTypeCopy");
                    if (sensorName != null && sensorType != null)
                    {
                        namesOfSensorsList.Add(sensorName.InnerText);
                        typesOfSensorsList.Add(sensorType.InnerText);
                    }
                }


                // Every out parameter must be definitely assigned on each path, which is why the
                // catch block below assigns all five as well.
                namesOfMachines = namesOfMachinesList.ToArray();
                typesOfMachines = typesOfMachinesList.ToArray();
                namesOfSensors = namesOfSensorsList.ToArray();
                typesOfSensors = typesOfSensorsList.ToArray();

                GetCoordinateControl(out coordinateControls, doc);

            }
            catch (XmlException)
            {
                // Only XmlException is caught, which covers malformed XML rejected by Load;
                // FormatException or overflow from parsing inside GetCoordinateControl is not
                // caught here.
                namesOfMachines = new string[] { };
                typesOfMachines = new string[] { };
                namesOfSensors = new string[] { };
                typesOfSensors = new string[] { };
                coordinateControls = new CoordinateControlClass[] { };
            }
        }

        /// <summary>
        /// Creates one result per CoordinateControlClass element, even one with no recognised
        /// children, in which case its fields keep their defaults apart from User and the three
        /// difference arrays.
        /// </summary>
        private static void GetCoordinateControl(out CoordinateControlClass[] coordinateControls, XmlDocument doc)
        {
            List<CoordinateControlClass> ccRet = new List<CoordinateControlClass>();

            XmlNodeList bucketNodes = doc.SelectNodes(".//CoordinateControlClass");
            foreach (XmlNode dn in bucketNodes)
            {
                CoordinateControlClass cc = new CoordinateControlClass();
                // User is created up front so the Username and ID cases can assign into it without
                // a null check; every returned record has a non-null User.
                cc.User = new UserClass();

                List<double> x = new List<double>();
                List<double> y = new List<double>();
                List<double> z = new List<double>();

                // Only direct children are examined, names are compared case-sensitively, and
                // unknown names are ignored; if a scalar child such as MachineName appears twice,
                // the later value overwrites the earlier one.
                foreach (XmlNode child in dn.ChildNodes)
                {
                    switch (child.Name)
                    {
                        case "MachineName":
                            cc.MachineName = child.InnerText;
                            break;
                        case "Time": 
                            // The text is parsed as a signed 64-bit Windows file time
                            // (100-nanosecond ticks since the start of 1601 UTC) and converted to
                            // local time; non-numeric text throws FormatException and a negative
                            // value throws ArgumentOutOfRangeException.
                            cc.TimeTaken = new DateTimeDP(DateTime.FromFileTime(Convert.ToInt64(child.InnerText)));
                            break;
                        case "Username":
                            cc.User.Username = child.InnerText;
                            break;
                        case "ID":
                            // Convert.ToInt64 throws on empty or non-numeric text and on values
                            // outside the long range, and these exceptions propagate out of the
                            // import.
                            cc.User.ID = Convert.ToInt64(child.InnerText);
                            break;
                        case "MeasuredResidual":
                            // Each XDifference, YDifference or ZDifference adds one entry, and
                            // several MeasuredResidual elements keep appending, so the three
                            // arrays only line up if every residual has all three components.
                            foreach (XmlNode c in child.ChildNodes)
                            {
                                switch (c.Name)
                                {
                                    case "XDifference":
                                        x.Add(c.InnerText.ToDouble());
                                        break;
                                    case "YDifference":
                                        y.Add(c.InnerText.ToDouble());
                                        break;
                                    case "ZDifference":
                                        z.Add(c.InnerText.ToDouble());
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                // The arrays are zero-length, not null, when no residuals were found.
                cc.XDifference = x.ToArray();
                cc.YDifference = y.ToArray();
                cc.ZDifference = z.ToArray();

                ccRet.Add(cc);
            }
            coordinateControls = ccRet.ToArray();
        }


        /// <summary>
        /// Unlike GetMachinesAndSensors there is no try block, so malformed XML surfaces as an
        /// XmlException to the caller. machineName must equal the BucketDefinitionName text exactly
        /// (case-sensitive); with no match all six outputs are empty arrays.
        /// </summary>
        public static void GetMachineAndBuckets(
            Byte[] xmlDocumentAsByteArray,
            out String[] machineMeasurementNames, out String[] machineMeasurements,
            out String[] machineCalibrationValueNames, out String[] machineCalibrationValues,
            out String[] bucketNames, out String[] bucketMeasurement,
            String machineName
            )
        {
            List<String> bucketNameList = new List<string>();
            List<String> bucketMeasurementList = new List<string>();

            List<String> machineMeasurementNamesList = new List<string>();
            List<String> machineMeasurementsList = new List<string>();

            List<String> machineCalibrationValueNamesList = new List<string>();
            List<String> machineCalibrationValuesList = new List<string>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(new MemoryStream(xmlDocumentAsByteArray));
            XmlNodeList bucketNodes = doc.SelectNodes(".//BucketDefinition");
            foreach (XmlNode dn in bucketNodes)
            {
                XmlNode bucketName = dn.SelectSingleNode("BucketDefinitionName");
                XmlNode bucketType = dn.SelectSingleNode("BucketDefinitionType");
                if (bucketName != null && bucketType != null)
                {
                    // Every matching definition contributes, so duplicate names accumulate their
                    // entries in the same lists.
                    if (bucketName.InnerText == machineName)
                    {
                        // The first machine measurement entry pairs the bucket name with its type,
                        // ahead of any measurements added below.
                        machineMeasurementNamesList.Add(bucketName.InnerText);
                        machineMeasurementsList.Add(bucketType.InnerText);

                        foreach (XmlNode child in dn.ChildNodes)
                        {
                            if (child.Name == "CylinderMeasurements" || child.Name == "MachineMeasurements")
                            {
                                foreach (XmlNode cyl in child.ChildNodes)
                                {
                                    if (cyl.Name == "Cylinder" || cyl.Name == "CylinderInformation")
                                    {
                                        // A header entry with an empty value marks where each
                                        // cylinder starts; for example a Cylinder whose
                                        // Measurements hold A and B gives bucket names Cylinder,
                                        // A, B with values "", a, b.
                                        bucketNameList.Add(cyl.Name);
                                        bucketMeasurementList.Add(String.Empty);
                                        foreach (XmlNode val in cyl.ChildNodes)
                                        {
                                            if (val.Name == "Measurements" || val.Name == "MeasurementInformation")
                                            {
                                                foreach (XmlNode measurement in val.ChildNodes)
                                                {
                                                    bucketNameList.Add(measurement.Name);
                                                    // Any text beginning with "No_" is reported as the
                                                    // fixed placeholder "No Measurement" instead of its
                                                    // raw value, the same rule used in the branches
                                                    // below.
                                                    if (measurement.InnerText.StartsWith("No_"))
                                                    {
                                                        bucketMeasurementList.Add("No Measurement");
                                                    }
                                                    else
                                                    {
                                                        bucketMeasurementList.Add(measurement.InnerText);
                                                    }
                                                }
                                            }
                                            else if (val.Name == "BucketDefinitionName")
                                            {
                                                // A BucketDefinitionName inside a cylinder is stored
                                                // as an ordinary name/value pair in the bucket
                                                // arrays.
                                                bucketNameList.Add(val.Name);
                                                bucketMeasurementList.Add(val.InnerText);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (child.Name == "Measurements")
                            {
                                // Measurements directly under the definition go to the machine
                                // arrays, whereas Measurements nested inside a cylinder went to
                                // the bucket arrays above.
                                foreach (XmlNode measurement in child.ChildNodes)
                                {
                                    machineMeasurementNamesList.Add(measurement.Name);
                                    if (measurement.InnerText.StartsWith("No_"))
                                    {
                                        machineMeasurementsList.Add("No Measurement");
                                    }
                                    else
                                    {
                                        machineMeasurementsList.Add(measurement.InnerText);
                                    }
                                }
                            }
                            else if (child.Name == "MeasurementInformation")
                            {
                                // MeasurementInformation at this level fills the calibration
                                // arrays; the same element name inside a cylinder was treated as
                                // bucket measurements instead.
                                foreach (XmlNode measurement in child.ChildNodes)
                                {
                                    machineCalibrationValueNamesList.Add(measurement.Name);
                                    if (measurement.InnerText.StartsWith("No_"))
                                    {
                                        machineCalibrationValuesList.Add("No Measurement");
                                    }
                                    else
                                    {
                                        machineCalibrationValuesList.Add(measurement.InnerText);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // For each MachineCopyData with the requested name, every direct child, including
            // BucketDefinitionName itself, is appended after the definition's entries.
            bucketNodes = doc.SelectNodes(".//MachineCopyData");
            foreach (XmlNode dn in bucketNodes)
            {
                XmlNode copyName = dn.SelectSingleNode("BucketDefinitionName");
                if (copyName != null && copyName.InnerText == machineName)
                {
                    foreach (XmlNode child in dn.ChildNodes)
                    {
                        // ChildNodes includes non-element nodes, so a comment here would add an
                        // entry named "#comment"; whitespace is not kept because
                        // PreserveWhitespace is left false.
                        machineMeasurementNamesList.Add(child.Name);
                        if (child.InnerText.StartsWith("No_"))
                        {
                            machineMeasurementsList.Add("No Measurement");
                        }
                        else
                        {
                            machineMeasurementsList.Add(child.InnerText);
                        }
                    }
                }
            }

            // Each array pair is aligned index by index because every name added above is always
            // followed by exactly one value.
            bucketNames = bucketNameList.ToArray();
            bucketMeasurement = bucketMeasurementList.ToArray();

            machineMeasurementNames = machineMeasurementNamesList.ToArray();
            machineMeasurements = machineMeasurementsList.ToArray();

            machineCalibrationValueNames = machineCalibrationValueNamesList.ToArray();
            machineCalibrationValues = machineCalibrationValuesList.ToArray();
            
        }
    }
}
