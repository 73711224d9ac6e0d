/*
 * Checks that the XDD loader turns a device-profile XML document into its object model, then works
 * the parameter dictionary built from it. Each test loads the shared Sample or its own small XML
 * through Load, reaches the dictionary through DeviceProfile.ApplicationProcess, and looks
 * parameters up by unique ID or by index and subindex. The cases cover references by uniqueIDRef
 * to data types, units, allowed values, enum entries and other parameters, the expansion of one
 * parameter over a subindex range, hex and signed values, and unknown, empty or missing elements.
 * Every test loads its own copy, so a SetValue in one test cannot change what another reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using Xunit;
using Xdd = CommonNetLib.ConfigurationFile.XddFile.XddFile;

namespace CommonNetLib.Tests.ConfigurationFile
{
    public class XddFileTests
    {
        /// <summary>
        /// One profile shared by most tests: each parameter here exists to drive one case, such as
        /// P_LIMIT for the subindex range, AV_SMALL defined on P_OFFSET and reused by P_CURRENT,
        /// ENUM_LOST which nothing defines, and P_MOTOR_0 and P_MOTOR_1 sharing index 0x3010.
        /// </summary>
        private const string Sample = @"<deviceProfile>
  <deviceIdentity><vendorName>ACME</vendorName><productName>ESC 50/5</productName>
    <version versionType=""SW"">0x0110</version><version versionType=""HW"">0x6050</version></deviceIdentity>
  <deviceManager><canOpenInformation><edsDevice uniqueID=""EDS_1"">
    <edsDeviceInfo><baudRate_1000>true</baudRate_1000></edsDeviceInfo></edsDevice></canOpenInformation>
    <ctoConfigurationList><ctoConfiguration uniqueID=""CTO_1""><ctoParameter enum=""PPM"" enumValue=""1""><paramIDRef uniqueIDRef=""P_MODES""/></ctoParameter>
    </ctoConfiguration></ctoConfigurationList></deviceManager>
  <deviceHardware><connectorsList><connectors uniqueID=""CONS_1"" kindOfAccess=""Axis"">
    <connector uniqueID=""CON_X1"" id=""X1"" type=""Sensor"" index=""1""><label lang=""en"">Encoder</label></connector>
  </connectors></connectorsList></deviceHardware>
  <applicationProcess>
    <dataTypeList><enum uniqueID=""ENUM_MODES"" name=""Modes""><dataType><type>INTEGER8</type></dataType>
      <enumEntry uniqueID=""ENUM_MODES_PPM"" name=""PPM""><value>1</value></enumEntry>
      <enumEntry uniqueID=""ENUM_MODES_PVM"" name=""PVM""><value>3</value></enumEntry>
      <enumEntry uniqueID=""ENUM_MODES_CSP"" name=""CSP""><value>8</value></enumEntry></enum></dataTypeList>
    <unitsList><units uniqueID=""UNITS_1"" kindOfAccess=""Axis""><unitPhysicalQuantity uniqueID=""PQ_VEL"" type=""Velocity"">
      <unit uniqueID=""U_RPM""><label lang=""en"">rpm</label></unit><unit uniqueID=""U_MA""><label lang=""en"">mA</label></unit>
    </unitPhysicalQuantity></units></unitsList>
    <parameterList>
      <parameter uniqueID=""P_CONTROLWORD""><index>0x6040</index><subIndex>0x00</subIndex><label lang=""en"">Controlword</label>
        <dataType><type>UNSIGNED16</type></dataType><defaultValue>0x000F</defaultValue></parameter>
      <parameter uniqueID=""P_MODES""><index>0x6060</index><subIndex>0</subIndex><label lang=""en"">Modes</label>
        <dataTypeIDRef uniqueIDRef=""ENUM_MODES""/><defaultValue>1</defaultValue></parameter>
      <parameter uniqueID=""P_LOST""><index>0x6061</index><subIndex>0</subIndex><dataTypeIDRef uniqueIDRef=""ENUM_LOST""/></parameter>
      <parameter uniqueID=""P_LIMIT""><index>0x2000</index><minSubIndex>1</minSubIndex><maxSubIndex>3</maxSubIndex>
        <label lang=""en"">Limit</label><dataType><type>INTEGER32</type></dataType><defaultValue>#x1F4</defaultValue>
        <allowedValues><range><minValue><value>0</value></minValue><maxValue><value>0x3E8</value></maxValue></range></allowedValues>
      </parameter>
      <parameter uniqueID=""P_OFFSET""><index>0x3000</index><subIndex>0</subIndex><dataType><type>INTEGER16</type></dataType>
        <defaultValue>0xFFFF</defaultValue><allowedValues uniqueID=""AV_SMALL""><range><minValue><value>-100</value></minValue>
        <maxValue><value>100</value></maxValue></range></allowedValues></parameter>
      <parameter uniqueID=""P_CURRENT""><index>0x3001</index><subIndex>0</subIndex><dataType><type>INTEGER16</type></dataType>
        <defaultValue>10</defaultValue><unitIDRef uniqueIDRef=""U_MA""/><allowedValuesIDRef uniqueIDRef=""AV_SMALL""/></parameter>
      <parameter uniqueID=""P_TORQUE""><index>0x3004</index><subIndex>0</subIndex><dataType><type>INTEGER16</type></dataType>
        <allowedValues><range><minValue><value>0xFF9C</value></minValue><maxValue><value>0x0064</value></maxValue></range></allowedValues></parameter>
      <parameter uniqueID=""P_STARTUP_MODE""><index>0x3002</index><subIndex>0</subIndex><dataTypeIDRef uniqueIDRef=""ENUM_MODES""/>
        <defaultValue><paramIDRef uniqueIDRef=""P_MODES""/></defaultValue>
        <allowedValues><enumEntryIDRef uniqueIDRef=""ENUM_MODES_PPM""/><enumEntryIDRef uniqueIDRef=""ENUM_MODES_CSP""/></allowedValues></parameter>
      <parameter uniqueID=""P_HOMING_MODE""><index>0x3003</index><subIndex>0</subIndex><dataTypeIDRef uniqueIDRef=""ENUM_MODES""/>
        <defaultValue><enumEntryIDRef uniqueIDRef=""ENUM_MODES_CSP""/></defaultValue></parameter>
      <parameter uniqueID=""P_MOTOR_0""><index>0x3010</index><subIndex>0</subIndex><dataType><type>UNSIGNED8</type></dataType><defaultValue>1</defaultValue></parameter>
      <parameter uniqueID=""P_MOTOR_1""><index>0x3010</index><subIndex>1</subIndex><dataType><type>UNSIGNED32</type></dataType><defaultValue>5000</defaultValue></parameter>
    </parameterList>
    <parameterGroupList><parameterGroup uniqueID=""G_1"" kindOfAccess=""Filter""><label lang=""en"">Control</label>
      <paramIDRef uniqueIDRef=""P_CONTROLWORD""/></parameterGroup></parameterGroupList>
  </applicationProcess>
</deviceProfile>";

        /// <summary>
        /// Feeds the XML to XddFile.Load as UTF-8 bytes and returns the XddFile itself, not only
        /// its profile, because Dereference needs the file to resolve references against; loaded
        /// carries Load's own success flag.
        /// </summary>
        private static Xdd Load(string xml, out bool loaded)
        {
            var xddFile = new Xdd();
            loaded = xddFile.Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            return xddFile;
        }

        [Fact]
        public void Load_ReadsSectionsSearchesDictionaryAndResolvesReferences()
        {
            // Version text "0x0110" is expected as the number 0x0110 (272), so version elements
            // are read as hex, and the versionType attribute picks the SW or HW slot.
            var profile = Load(Sample, out var loaded).DeviceProfile;

            Assert.True(loaded);
            Assert.Equal("ESC 50/5", profile.DeviceIdentity.ProductName);
            Assert.Equal(0x0110, profile.DeviceIdentity.Version.SoftwareVersion);
            Assert.Equal(0x6050, profile.DeviceIdentity.Version.HardwareVersion);
            // The element text "true" of baudRate_1000 is expected to come back as a bool.
            Assert.True(profile.DeviceManager.CanOpenInformation.EdsDevice.EdsDeviceInfo.Baudrate1000);
            // The connector's id attribute "X1" surfaces as Identifier, reached through
            // connectorsList, connectors and connector in order.
            Assert.Equal("X1", profile.DeviceHardware.ConnectorsList.Connectors[0].ConnectorList[0].Identifier);
            var process = profile.ApplicationProcess;
            Assert.Equal("U_RPM", process.UnitsList.Units[0].PhysicalQuantities[0].Units[0].UniqueId);

            var dictionary = process.ParameterDictionary;
            // The same entry must come back by uniqueID and by index 0x6040 with subindex 0, as
            // the very same object, not an equal copy.
            var controlword = (IParameterEntry)dictionary.SearchParameter("P_CONTROLWORD");
            Assert.Same(controlword, dictionary.SearchParameter(0x6040, 0));
            // The default "0x000F" is read as a hex ushort, giving 15.
            Assert.True(controlword.GetValue(out ushort value, out _));
            Assert.Equal(0x000F, value);

            var modes = (IParameterEntry)dictionary.SearchParameter(0x6060, 0);
            // P_MODES names its type only by dataTypeIDRef, so after load that reference must
            // already point at the ENUM_MODES enumeration.
            Assert.IsAssignableFrom<IEnumeration>(modes.DataTypeReference.Object);
            Assert.True(modes.GetEnumRange(out List<int> enumRange));
            // With no allowedValues on P_MODES, the enum range is every entry value of ENUM_MODES
            // in document order: PPM 1, PVM 3, CSP 8.
            Assert.Equal(new[] { 1, 3, 8 }, enumRange);
            // The group's paramIDRef resolves to the P_CONTROLWORD entry, whose first label is
            // read back.
            var grouped = (IParameterEntry)process.ParameterGroupList.Groups[0].ParameterReferences[0].Object;
            Assert.Equal("Controlword", grouped.Labels[0].Content);
        }

        /// <summary>
        /// P_LIMIT has minSubIndex 1 and maxSubIndex 3 but no subIndex, so the loader is expected
        /// to make three entries, one per subindex.
        /// </summary>
        [Fact]
        public void ParameterWithoutSubIndex_IsExpandedOverItsSubIndexRange_WithHexDefaultAndRange()
        {
            var dictionary = Load(Sample, out _).DeviceProfile.ApplicationProcess.ParameterDictionary;

            var entries = dictionary.Parameters.OfType<IParameterEntry>().Where(x => x.Index == 0x2000).ToList();
            Assert.Equal(new byte[] { 1, 2, 3 }, entries.Select(x => x.SubIndex));
            var second = (IParameterEntry)dictionary.SearchParameter(0x2000, 2);
            // The suffix is the offset from minSubIndex, not the subindex: subindex 2 minus 1
            // gives "P_LIMIT_1" and "Limit [1]".
            Assert.Equal("P_LIMIT_1", second.UniqueId);
            Assert.Equal("Limit [1]", second.Labels[0].Content);
            Assert.True(second.GetValue(out int value, out _));
            // The default "#x1F4" is hex with a # prefix: 0x1F4 is 500, and each expanded entry
            // gets it.
            Assert.Equal(500, value);
            // The range 0 to 0x3E8 (1000) rejects 2000 and accepts 100.
            Assert.False(second.SetValue(2000));
            Assert.True(second.SetValue(100));
            // Subindex 3 still reads 500 after subindex 2 was set to 100, so the expanded entries
            // hold their values apart.
            Assert.True(((IParameterEntry)dictionary.SearchParameter(0x2000, 3)).GetValue(out value, out _));
            Assert.Equal(500, value);
        }

        [Fact]
        public void UnitAndAllowedValuesGivenByReference_GiveUnitAndRange()
        {
            // P_CURRENT has neither unit nor allowedValues of its own; both come through unitIDRef
            // U_MA and allowedValuesIDRef AV_SMALL, which sits inside P_OFFSET.
            var current = (IParameterEntry)Load(Sample, out _).DeviceProfile.ApplicationProcess.ParameterDictionary.SearchParameter("P_CURRENT");

            Assert.True(current.GetValue(out int value, out var unit));
            Assert.Equal(10, value);
            // The unit is returned as the label text of U_MA.
            Assert.Equal("mA", unit);
            Assert.True(current.GetRange(out int min, out int max, out _, out _));
            Assert.Equal(-100, min);
            Assert.Equal(100, max);
            // AV_SMALL limits values to -100..100, so 5000 fails and -50 passes.
            Assert.False(current.SetValue(5000));
            Assert.True(current.SetValue(-50));
        }

        /// <summary>
        /// Defaults and allowed values given as paramIDRef or enumEntryIDRef are resolved to
        /// numbers, as is the parameter referenced by a ctoParameter.
        /// </summary>
        [Fact]
        public void EnumEntriesDefaultAndCtoParameterGivenByReference_AreResolved()
        {
            var profile = Load(Sample, out _).DeviceProfile;
            var startupMode = (IParameterEntry)profile.ApplicationProcess.ParameterDictionary.SearchParameter("P_STARTUP_MODE");

            // The default points at P_MODES, whose own default 1 is taken.
            Assert.True(startupMode.GetValue(out int mode, out _));
            Assert.Equal(1, mode);
            Assert.True(startupMode.GetEnumRange(out List<int> enumRange));
            // The allowedValues list only PPM and CSP, so the range shrinks to 1 and 8 out of the
            // enumeration's 1, 3, 8, and PVM's 3 is then refused.
            Assert.Equal(new[] { 1, 8 }, enumRange);
            Assert.False(startupMode.SetValue(3));
            Assert.True(((IParameterEntry)profile.ApplicationProcess.ParameterDictionary.SearchParameter("P_HOMING_MODE")).GetValue(out mode, out _));
            // A default given as enumEntryIDRef ENUM_MODES_CSP takes that entry's value, 8.
            Assert.Equal(8, mode);
            var ctoParameter = profile.DeviceManager.CtoConfigurationList.CtoConfigurations[0].Parameters[0];
            Assert.Equal("P_MODES", ((IParameterEntry)ctoParameter.ParameterReference.Object).UniqueId);
        }

        /// <summary>
        /// For INTEGER16, hex text is read as a 16-bit two's-complement value: 0xFFFF gives -1, and
        /// P_TORQUE's range 0xFF9C..0x0064 means -100..100, so -50 passes and -200 fails, which a
        /// plain unsigned reading (65436..100) could not yield.
        /// </summary>
        [Fact]
        public void SignedHexValues_NumericComparisonAndRecordSubIndexZero()
        {
            var dictionary = Load(Sample, out _).DeviceProfile.ApplicationProcess.ParameterDictionary;

            Assert.True(((IParameterEntry)dictionary.SearchParameter("P_OFFSET")).GetValue(out long offset, out _));
            Assert.Equal(-1, offset);
            var torque = (IParameterEntry)dictionary.SearchParameter("P_TORQUE");
            Assert.True(torque.SetValue(-50));
            Assert.False(torque.SetValue(-200));
            var controlword = (IParameterEntry)dictionary.SearchParameter("P_CONTROLWORD");
            // The clone is set to 15 and compared with the original's default "0x000F", so
            // IsValueEqual compares numbers, not text; 16 then makes them differ.
            var other = controlword.Clone();
            Assert.True(other.SetValue(15));
            Assert.True(controlword.IsValueEqual(other));
            Assert.True(other.SetValue(16));
            Assert.False(controlword.IsValueEqual(other));
            // Index 0x3010 has entries at subindex 0 and 1; the lookup by subindex 0 must give
            // P_MOTOR_0 itself, not the other entry.
            Assert.Same(dictionary.SearchParameter(0x3010, 0), dictionary.SearchParameter("P_MOTOR_0"));
        }

        /// <summary>
        /// ENUM_LOST is defined nowhere in Sample, so the reference cannot resolve.
        /// </summary>
        [Fact]
        public void UnresolvedReference_LeavesObjectNullAndNoEnumRange()
        {
            var xddFile = Load(Sample, out _);
            var lost = (IParameterEntry)xddFile.DeviceProfile.ApplicationProcess.ParameterDictionary.SearchParameter("P_LOST");

            // Dereferencing again against the loaded file still fails and leaves Object null, and
            // with no enumeration GetEnumRange returns false.
            Assert.False(lost.DataTypeReference.Dereference(xddFile));
            Assert.Null(lost.DataTypeReference.Object);
            Assert.False(lost.GetEnumRange(out List<int> _));
        }

        [Fact]
        public void XmlBooleanAttributeAndEmptyDefaultValue_Load()
        {
            // debugOnly uses the XML boolean forms "1" and "0"; P_A has no defaultValue element at
            // all, while P_B has an empty one.
            var dictionary = Load("<deviceProfile><applicationProcess><parameterList>" +
                "<parameter uniqueID=\"P_A\" debugOnly=\"1\"><index>0x2001</index><subIndex>0</subIndex><dataType><type>UNSIGNED8</type></dataType></parameter>" +
                "<parameter uniqueID=\"P_B\" debugOnly=\"0\"><index>0x2002</index><subIndex>0</subIndex><dataType><type>UNSIGNED8</type></dataType><defaultValue/></parameter>" +
                "</parameterList></applicationProcess></deviceProfile>", out var loaded).DeviceProfile.ApplicationProcess.ParameterDictionary;

            Assert.True(loaded);
            Assert.True(((IParameterEntry)dictionary.SearchParameter("P_A")).DebugOnly);
            var b = (IParameterEntry)dictionary.SearchParameter("P_B");
            Assert.False(b.DebugOnly);
            // An empty defaultValue element still gives exactly one default, whose Value is null.
            Assert.Null(b.DefaultValues.Single().Value);
        }

        [Fact]
        public void MissingOrUnknownElements()
        {
            // A root other than deviceProfile leaves DeviceProfile null and Load returns false.
            Assert.Null(Load("<otherRoot/>", out var loaded).DeviceProfile);
            Assert.False(loaded);

            // The unknown element is skipped without failing the load, and sections absent from
            // the XML stay null.
            var profile = Load("<deviceProfile><unknown/><deviceIdentity><productName>P</productName></deviceIdentity></deviceProfile>", out loaded).DeviceProfile;
            Assert.True(loaded);
            Assert.Equal("P", profile.DeviceIdentity.ProductName);
            Assert.Null(profile.DeviceHardware);
            Assert.Null(profile.ApplicationProcess);

            // The data type REAL32 is expected to make Load throw NotImplementedException rather
            // than return false.
            Assert.Throws<NotImplementedException>(() => Load(
                "<deviceProfile><applicationProcess><parameterList><parameter uniqueID=\"P\"><subIndex>0</subIndex>" +
                "<dataType><type>REAL32</type></dataType></parameter></parameterList></applicationProcess></deviceProfile>", out _));
        }
    }
}
