/*
 * Feeds XMLBackupImportClass a small in-memory UTF-8 backup with two BucketDefinition entries, one
 * MachineCopyData entry and one CoordinateControlClass, and a truncated document for the failure
 * case. GetMachinesAndSensors is expected to split names and types by element kind and to parse
 * the controls. GetMachineAndBuckets is expected to return only the definition with the requested
 * name.
 */
using System;
using System.Text;
using ClassDefinitions;
using DigPilotIOMethods;
using Xunit;

public class XMLBackupImportTests
{
    /// <summary>
    /// The Utc kind makes ToFileTimeUtc encode this instant with no local offset; Backup writes the
    /// result into Time as an integer.
    /// </summary>
    private static readonly DateTime ControlTime = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);

    private static byte[] Backup()
    {
        // The second definition, Loader, also has a Boom, so the filtered read can prove that its
        // 9.9 is left out; Stick holds No_Value to test the placeholder text.
        return Encoding.UTF8.GetBytes(
            "<Backup>" +
            "<BucketDefinition><BucketDefinitionName>Excavator</BucketDefinitionName><BucketDefinitionType>Tracked</BucketDefinitionType>" +
            "<Measurements><Boom>2.5</Boom><Stick>No_Value</Stick></Measurements>" +
            "<MeasurementInformation><Offset>0.1</Offset></MeasurementInformation></BucketDefinition>" +
            "<BucketDefinition><BucketDefinitionName>Loader</BucketDefinitionName><BucketDefinitionType>Wheeled</BucketDefinitionType>" +
            "<Measurements><Boom>9.9</Boom></Measurements></BucketDefinition>" +
            "<MachineCopyData><BucketDefinitionName>Other</BucketDefinitionName><BucketDefinitionType>Tilt</BucketDefinitionType><MachineTypeCopy>Sensor</MachineTypeCopy></MachineCopyData>" +
            "<CoordinateControlClass><MachineName>Excavator</MachineName><Time>" + ControlTime.ToFileTimeUtc() + "</Time>" +
            "<Username>anna</Username><ID>42</ID>" +
            "<MeasuredResidual><XDifference>0.01</XDifference><YDifference>-0.02</YDifference><ZDifference>0.5</ZDifference></MeasuredResidual>" +
            "</CoordinateControlClass></Backup>");
    }

    [Fact]
    public void MachinesSensorsAndCoordinateControlsAreRead()
    {
        string[] machines, machineTypes, sensors, sensorTypes;
        CoordinateControlClass[] controls;
        XMLBackupImportClass.GetMachinesAndSensors(Backup(), out machines, out machineTypes, out sensors, out sensorTypes, out controls);

        // BucketDefinition entries give the machines and their types; the MachineCopyData entry
        // gives the sensors, with MachineTypeCopy as the sensor type.
        Assert.Equal(new[] { "Excavator", "Loader" }, machines);
        Assert.Equal(new[] { "Tracked", "Wheeled" }, machineTypes);
        Assert.Equal(new[] { "Other" }, sensors);
        Assert.Equal(new[] { "Sensor" }, sensorTypes);
        CoordinateControlClass control = Assert.Single(controls);
        Assert.Equal("Excavator", control.MachineName);
        // Both sides are converted to local time, so the check holds in any time zone.
        Assert.Equal(ControlTime.ToLocalTime(), control.TimeTaken.LocalDateTime);
        Assert.Equal("anna", control.User.Username);
        Assert.Equal(42L, control.User.ID);
        // One MeasuredResidual element yields one-element arrays for each difference.
        Assert.Equal(new[] { 0.01 }, control.XDifference);
        Assert.Equal(new[] { -0.02 }, control.YDifference);
        Assert.Equal(new[] { 0.5 }, control.ZDifference);
    }

    [Fact]
    public void MachineAndBucketsGivesOnlyTheNamedMachine()
    {
        string[] names, values, calibrationNames, calibrationValues, bucketNames, bucketValues;
        XMLBackupImportClass.GetMachineAndBuckets(Backup(), out names, out values, out calibrationNames, out calibrationValues,
            out bucketNames, out bucketValues, "Excavator");

        // Names start with the machine name and values with its type, followed by each measurement
        // in document order.
        Assert.Equal(new[] { "Excavator", "Boom", "Stick" }, names);
        // No_Value is read back as the text "No Measurement".
        Assert.Equal(new[] { "Tracked", "2.5", "No Measurement" }, values);
        Assert.Equal(new[] { "Offset" }, calibrationNames);
        Assert.Equal(new[] { "0.1" }, calibrationValues);
        // The chosen definition has no bucket entries, so the bucket arrays come back empty.
        Assert.Empty(bucketNames);
    }

    [Fact]
    public void MalformedXmlGivesEmptyArrays()
    {
        string[] machines, machineTypes, sensors, sensorTypes;
        CoordinateControlClass[] controls;
        // The unclosed elements make the XML malformed; the reader is expected to return empty
        // arrays, not null or an exception.
        XMLBackupImportClass.GetMachinesAndSensors(Encoding.UTF8.GetBytes("<Backup><BucketDefinition>"), out machines, out machineTypes, out sensors, out sensorTypes, out controls);

        Assert.Empty(machines);
        Assert.Empty(machineTypes);
        Assert.Empty(sensors);
        Assert.Empty(sensorTypes);
        Assert.Empty(controls);
    }
}
