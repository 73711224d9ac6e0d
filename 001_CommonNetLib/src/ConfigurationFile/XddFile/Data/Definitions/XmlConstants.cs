/*
 * Holds the XML attribute and element names used by the XddFile code in one place, so code that
 * reads nodes compares against a shared spelling instead of repeating literals. Each member is a
 * static get-only property that returns a string literal. Because they are properties rather than
 * const fields, they cannot be used as switch case labels or attribute arguments, so callers
 * compare them with ordinary string equality. XML names are case-sensitive, which makes entries
 * such as "Type" and "type" two different names.
 */
using System;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Definitions
{
    /// <summary>
    /// A static class, so it cannot be instantiated or derived from, and members are reached as
    /// XmlConstants.Name. Attribute names come first and element names second, and the same string
    /// can appear in both groups.
    /// </summary>
    public static class XmlConstants
    {
        #region Attributes Names

        /// <summary>
        /// XML attribute names are case-sensitive, so an attribute spelled "uniqueId" or "UniqueID"
        /// would not be found with this value.
        /// </summary>
        public static string AttributeUniqueId { get { return "uniqueID"; } }

        /// <summary>
        /// Shares its first eight characters with AttributeUniqueId, so a StartsWith or Contains
        /// test for "uniqueID" would also accept "uniqueIDRef". Only whole-string comparison keeps
        /// the identifier and the reference to it apart.
        /// </summary>
        public static string AttributeUniqueIdReference { get { return "uniqueIDRef"; } }

        public static string AttributeName { get { return "name"; } }

        /// <summary>
        /// A plain attribute named "lang" with no prefix. The reserved xml:lang belongs to the XML
        /// namespace and is a different name, so a lookup with this value does not find xml:lang.
        /// </summary>
        public static string AttributeLanguage { get { return "lang"; } }

        public static string AttributeEncoding { get { return "encoding"; } }

        public static string AttributeUnit { get { return "unit"; } }

        /// <summary>
        /// Same string as ElementType. XML keeps attribute names and element names apart, so an
        /// attribute and a child element can both be "type" without clashing. ElementTypeEsi
        /// differs only by its capital T.
        /// </summary>
        public static string AttributeType { get { return "type"; } }

        public static string AttributeMode { get { return "mode"; } }

        public static string AttributeRestrictions { get { return "restrictions"; } }

        public static string AttributeKindOfAccess { get { return "kindOfAccess"; } }

        /// <summary>
        /// Equal to ElementIndex, so the text is the same whether it is read as an attribute or as
        /// an element.
        /// </summary>
        public static string AttributeIndex { get { return "index"; } }

        public static string AttributeId { get { return "id"; } }

        public static string AttributeVersionType { get { return "versionType"; } }

        /// <summary>
        /// Same text as ElementValue, but held in a separate literal, so editing one does not
        /// change the other and the two spellings can drift apart.
        /// </summary>
        public static string AttributeValue { get { return "value"; } }

        public static string AttributeDebugOnly { get { return "debugOnly"; } }

        /// <summary>
        /// Returns exactly the same string as ElementVarDeclarationIdRef, although one is listed as
        /// an attribute and the other as an element. They are independent literals, so a change of
        /// spelling has to be made in both.
        /// </summary>
        public static string AttributeVarDeclarationReference { get { return "varDeclarationIDRef"; } }

        public static string AttributeOrder { get { return "order"; } }

        public static string AttributeBit { get { return "bit"; } }

        public static string AttributeBaseUniqueId { get { return "baseUniqueID"; } }

        /// <summary>
        /// Same text as ElementEnum and a prefix of AttributeEnumValue, so only whole-string
        /// comparison tells "enum" from "enumValue".
        /// </summary>
        public static string AttributeEnum { get { return "enum"; } }

        public static string AttributeEnumValue { get { return "enumValue"; } }

        /// <summary>
        /// From here to AttributeCrc32 the names are PascalCase, unlike the camelCase names above.
        /// Because matching is case-sensitive, "productCode" would not match this value, and each
        /// entry has to keep its capitalisation exactly as written.
        /// </summary>
        public static string AttributeProductCode { get { return "ProductCode"; } }

        public static string AttributeRevisionNo { get { return "RevisionNo"; } }
        public static string AttributeMinSize { get { return "MinSize"; } }
        public static string AttributeMaxSize { get { return "MaxSize"; } }
        public static string AttributeDefaultSize { get { return "DefaultSize"; } }
        public static string AttributeStartAddress { get { return "StartAddress"; } }
        public static string AttributeControlByte { get { return "ControlByte"; } }
        public static string AttributeEnable { get { return "Enable"; } }

        public static string AttributePhysics { get { return "Physics"; } }

        public static string AttributeInvisible { get { return "Invisible"; } }

        public static string AttributeCrc32 { get { return "Crc32"; } }

        #endregion

        #region Elements Names

        /// <summary>
        /// Element names start here. ElementParamLabel and ElementVariableLabel further down are
        /// separate element names, not qualified forms of this one.
        /// </summary>
        public static string ElementLabel { get { return "label"; } }

        public static string ElementDescription { get { return "description"; } }

        public static string ElementValue { get { return "value"; } }

        public static string ElementDataType { get { return "dataType"; } }

        /// <summary>
        /// The property name ends in Reference but the string ends in "IDRef". The returned string,
        /// not the property name, is what any comparison uses.
        /// </summary>
        public static string ElementDataTypeReference { get { return "dataTypeIDRef"; } }

        public static string ElementType { get { return "type"; } }

        /// <summary>
        /// Differs from ElementType and AttributeType only by the upper-case T. A case-insensitive
        /// comparison would merge the two, so lookups must stay ordinal and case-sensitive to tell
        /// them apart.
        /// </summary>
        public static string ElementTypeEsi { get { return "Type"; } }

        public static string ElementSize { get { return "size"; } }

        public static string ElementEnumEntry { get { return "enumEntry"; } }

        public static string ElementVarDeclaration { get { return "varDeclaration"; } }

        public static string ElementEnum { get { return "enum"; } }

        public static string ElementStruct { get { return "struct"; } }

        /// <summary>
        /// These four element names are PascalCase. Like the PascalCase attributes, each one must
        /// be matched with its exact capitalisation.
        /// </summary>
        public static string ElementAccess { get { return "Access"; } }
        public static string ElementPdoMapping { get { return "PdoMapping"; } }
        public static string ElementBackup { get { return "Backup"; } }
        public static string ElementSetting { get { return "Setting"; } }

        /// <summary>
        /// The fieldbus names are numbered 0 to 2 and the controller name only 1. No other number
        /// has an entry in this class.
        /// </summary>
        public static string ElementFieldbus0 { get { return "Fieldbus0"; } }

        public static string ElementFieldbus1 { get { return "Fieldbus1"; } }

        public static string ElementFieldbus2 { get { return "Fieldbus2"; } }

        public static string ElementController1 { get { return "Controller1"; } }

        /// <summary>
        /// Returns "CtoParameter" with a capital C, while ElementCtoParameter returns
        /// "ctoParameter". The two differ only in the first letter, so they name different XML
        /// elements and must not be swapped or compared without regard to case.
        /// </summary>
        public static string ElementCtoParameterFlag { get { return "CtoParameter"; } }

        public static string ElementRange { get { return "range"; } }

        public static string ElementValueEntry { get { return "valueEntry"; } }

        /// <summary>
        /// Adds "IDRef" to the "enumEntry" stem of ElementEnumEntry, so a prefix check for the
        /// shorter name would also match this one; comparisons must be exact.
        /// </summary>
        public static string ElementEnumEntryIdRef { get { return "enumEntryIDRef"; } }

        public static string ElementParamIdRef { get { return "paramIDRef"; } }

        public static string ElementVarDeclarationIdRef { get { return "varDeclarationIDRef"; } }

        public static string ElementMathFunction { get { return "mathFunction"; } }

        public static string ElementMultiplier { get { return "multiplier"; } }

        public static string ElementOffset { get { return "offset"; } }

        public static string ElementUserMessage { get { return "userMessage"; } }

        public static string ElementParamLabel { get { return "paramLabel"; } }

        public static string ElementVariableLabel { get { return "variableLabel"; } }

        /// <summary>
        /// Three names from one stem: the list, the plural and the singular. "connectors" and
        /// "connector" differ by a trailing s, and "connectorsList" begins with "connectors", so
        /// only exact comparison keeps the three levels apart.
        /// </summary>
        public static string ElementConnectorsList { get { return "connectorsList"; } }

        public static string ElementConnectors { get { return "connectors"; } }
        public static string ElementConnector { get { return "connector"; } }

        public static string ElementFunctionalitySelection { get { return "functionalitySelection"; } }

        /// <summary>
        /// The potentiometer pair follows the same plural and singular pattern as the connectors,
        /// and ElementPotentiometerIdRef adds IDRef to the singular.
        /// </summary>
        public static string ElementPotentiometers { get { return "potentiometers"; } }
        public static string ElementPotentiometer { get { return "potentiometer"; } }

        public static string ElementPotentiometerIdRef { get { return "potentiometerIDRef"; } }

        public static string ElementVendorName { get { return "vendorName"; } }

        public static string ElementDeviceFamily { get { return "deviceFamily"; } }

        public static string ElementProductFamily { get { return "productFamily"; } }

        public static string ElementProductName { get { return "productName"; } }

        public static string ElementProductText { get { return "productText"; } }

        public static string ElementProductUrl { get { return "productUrl"; } }

        public static string ElementProductPicture { get { return "productPicture"; } }

        public static string ElementOrderNumber { get { return "orderNumber"; } }

        public static string ElementVersion { get { return "version"; } }

        public static string ElementConditionalSupport { get { return "conditionalSupport"; } }

        public static string ElementConditionalSupportIdRef { get { return "conditionalSupportIDRef"; } }

        public static string ElementSupportCase { get { return "supportCase"; } }

        public static string ElementCondition { get { return "condition"; } }

        public static string ElementOperator { get { return "operator"; } }

        public static string ElementCommunicationErrorIdRef { get { return "communicationErrorIDRef"; } }

        public static string ElementValueConfigurationSetIdRef { get { return "valueConfigurationSetIDRef"; } }

        public static string ElementValueConfigurationIdRef { get { return "valueConfigurationIDRef"; } }

        /// <summary>
        /// "userLevel" is the stem of "userLevels", "userLevelIDRef" and ElementUserLevelList's
        /// "userLevelList". Each is a separate element name, and a prefix test cannot pick one of
        /// them out.
        /// </summary>
        public static string ElementUserLevel { get { return "userLevel"; } }

        public static string ElementUserLevels { get { return "userLevels"; } }
        
        public static string ElementUserLevelIdRef { get { return "userLevelIDRef"; } }

        public static string ElementCanOpenInformation { get { return "canOpenInformation"; } }

        public static string ElementEthercatSlaveInformation { get { return "ethercatSlaveInformation"; } }

        public static string ElementDeviceDiagnosis { get { return "deviceDiagnosis"; } }

        public static string ElementDeviceError { get { return "deviceError"; } }

        public static string ElementDeviceErrors { get { return "deviceErrors"; } }

        public static string ElementCommunicationError { get { return "communicationError"; } }

        public static string ElementCommunicationErrors { get { return "communicationErrors"; } }

        /// <summary>
        /// inputsOutputsList and inputsOutputs follow the list-then-plural naming of the connectors
        /// entries.
        /// </summary>
        public static string ElementInputsOutputsList { get { return "inputsOutputsList"; } }

        public static string ElementInputsOutputs { get { return "inputsOutputs"; } }

        /// <summary>
        /// Unlike connectorsList, the list name here is "dataRecorderList", built on the singular
        /// stem with no plural in between.
        /// </summary>
        public static string ElementDataRecorder { get { return "dataRecorder"; } }

        public static string ElementDataRecorderList { get { return "dataRecorderList"; } }

        public static string ElementDataRecorderSetIdRef { get { return "dataRecorderSetIDRef"; } }

        public static string ElementUserLevelList { get { return "userLevelList"; } }

        public static string ElementCtoConfigurationList { get { return "ctoConfigurationList"; } }

        public static string ElementConfigurationValue { get { return "configurationValue"; } }

        public static string ElementConfiguration { get { return "configuration"; } }

        public static string ElementDecimalPlaces { get { return "decimalPlaces"; } }

        public static string ElementRoundingIncrement { get { return "roundingIncrement"; } }

        /// <summary>
        /// Same text as AttributeUnit. "unit" is also the start of unitIDRef, unitPhysicalQuantity,
        /// units and unitsList.
        /// </summary>
        public static string ElementUnit { get { return "unit"; } }

        public static string ElementUnitIdRef { get { return "unitIDRef"; } }

        public static string ElementUnitPhysicalQuantity { get { return "unitPhysicalQuantity"; } }

        public static string ElementUnitPhysicalQuantityIdRef { get { return "unitPhysicalQuantityIDRef"; } }

        public static string ElementUnits { get { return "units"; } }

        public static string ElementUnitsList { get { return "unitsList"; } }

        public static string ElementIndex { get { return "index"; } }

        public static string ElementSubIndex { get { return "subIndex"; } }

        public static string ElementStartIndex { get { return "startIndex"; } }

        public static string ElementLastIndex { get { return "lastIndex"; } }

        public static string ElementStartSubIndex { get { return "startSubIndex"; } }

        public static string ElementLastSubIndex { get { return "lastSubIndex"; } }

        public static string ElementDefaultCondition { get { return "defaultCondition"; } }

        public static string ElementElseCondition { get { return "elseCondition"; } }

        /// <summary>
        /// "valueConfiguration" is a prefix of "valueConfigurationSet",
        /// "valueConfigurationSetIDRef" and "valueConfigurationIDRef", so a StartsWith test for
        /// this name would accept all four.
        /// </summary>
        public static string ElementValueConfiguration { get { return "valueConfiguration"; } }

        public static string ElementDefaultValueConfiguration { get { return "defaultValueConfiguration"; } }

        public static string ElementValueConfigurationSet { get { return "valueConfigurationSet"; } }

        /// <summary>
        /// "minDelta" and "delta" differ only by the "min" prefix. The min, max, default and actual
        /// value names that follow are all separate element names.
        /// </summary>
        public static string ElementMinDelta { get { return "minDelta"; } }

        public static string ElementDelta { get { return "delta"; } }

        public static string ElementFactor { get { return "factor"; } }

        public static string ElementDefaultValue { get { return "defaultValue"; } }

        public static string ElementMinValue { get { return "minValue"; } }

        public static string ElementMaxValue { get { return "maxValue"; } }

        public static string ElementActualValue { get { return "actualValue"; } }

        /// <summary>
        /// The property name says Reference but the string ends in "IDRef", and its stem "flags"
        /// differs from the "objFlags" of ElementObjectFlags. The returned string is what
        /// comparisons use.
        /// </summary>
        public static string ElementFlagsReference { get { return "flagsIDRef"; } }

        public static string ElementObjectFlags { get { return "objFlags"; } }

        public static string ElementDisplayFormat { get { return "displayFormat"; } }

        public static string ElementMinSubIndex { get { return "minSubIndex"; } }

        public static string ElementMaxSubIndex { get { return "maxSubIndex"; } }

        public static string ElementAllowedValues { get { return "allowedValues"; } }

        public static string ElementAllowedValuesIdRef { get { return "allowedValuesIDRef"; } }

        /// <summary>
        /// Singular "parameter"; ElementParameters returns "parameters" and ElementParameterList
        /// returns "parameterList", so these are three distinct names that differ only by their
        /// suffix.
        /// </summary>
        public static string ElementParameter { get { return "parameter"; } }

        public static string ElementStructuredParameter { get { return "structuredParameter"; } }

        public static string ElementSpinnerMode { get { return "spinnerMode"; } }

        public static string ElementParameterRange { get { return "parameterRange"; } }

        /// <summary>
        /// "edsDevice" is a prefix of "edsDeviceInfo", which ElementEdsDeviceInfo returns further
        /// down.
        /// </summary>
        public static string ElementEdsDevice { get { return "edsDevice"; } }

        public static string ElementEdsDummyUsage { get { return "edsDummyUsage"; } }

        /// <summary>
        /// Seven dummy names, dummy0001 through dummy0007, each padded to four digits. Code that
        /// builds them from a number must pad the same way: for example, 3 formatted with "D4"
        /// gives "0003", and so "dummy0003". An unpadded "dummy3" matches none of them.
        /// </summary>
        public static string ElementDummy0001 { get { return "dummy0001"; } }

        public static string ElementDummy0002 { get { return "dummy0002"; } }

        public static string ElementDummy0003 { get { return "dummy0003"; } }

        public static string ElementDummy0004 { get { return "dummy0004"; } }

        public static string ElementDummy0005 { get { return "dummy0005"; } }

        public static string ElementDummy0006 { get { return "dummy0006"; } }

        public static string ElementDummy0007 { get { return "dummy0007"; } }

        /// <summary>
        /// Eight baud rate names, from baudRate_10 to baudRate_1000. The property names drop the
        /// underscore and write Baudrate with a lower-case r, but the returned strings keep the
        /// underscore and a capital R. ElementBaudrate125, for example, yields "baudRate_125", so
        /// code that composes a name from a number must follow the string form.
        /// </summary>
        public static string ElementBaudrate10 { get { return "baudRate_10"; } }

        public static string ElementBaudrate20 { get { return "baudRate_20"; } }

        public static string ElementBaudrate50 { get { return "baudRate_50"; } }

        public static string ElementBaudrate125 { get { return "baudRate_125"; } }

        public static string ElementBaudrate250 { get { return "baudRate_250"; } }

        public static string ElementBaudrate500 { get { return "baudRate_500"; } }

        public static string ElementBaudrate800 { get { return "baudRate_800"; } }

        public static string ElementBaudrate1000 { get { return "baudRate_1000"; } }

        public static string ElementEdsDeviceInfo { get { return "edsDeviceInfo"; } }

        public static string ElementSimpleBootUpMaster { get { return "simpleBootUpMaster"; } }

        public static string ElementSimpleBootUpSlave { get { return "simpleBootUpSlave"; } }

        public static string ElementGranularity { get { return "granularity"; } }

        public static string ElementDynamicChannelsSupported { get { return "dynamicChannelsSupported"; } }

        public static string ElementGroupMessaging { get { return "groupMessaging"; } }

        public static string ElementLssSupported { get { return "lssSupported"; } }

        public static string ElementParamNumberOfErrors { get { return "paramNumberOfErrors"; } }

        public static string ElementParamFirstErrorBuffer { get { return "paramFirstErrorBuffer"; } }

        public static string ElementWizard { get { return "wizard"; } }

        /// <summary>
        /// deviceErrorHistory, deviceErrorSolution and deviceErrorBitfield extend
        /// ElementDeviceError's "deviceError", and ElementDeviceErrors adds only an s, so all of
        /// them need exact matching.
        /// </summary>
        public static string ElementDeviceErrorHistory { get { return "deviceErrorHistory"; } }

        public static string ElementDeviceErrorSolution { get { return "deviceErrorSolution"; } }

        public static string ElementDeviceErrorBitfield { get { return "deviceErrorBitfield"; } }

        public static string ElementErrorRegister { get { return "errorRegister"; } }

        public static string ElementWarningMask { get { return "warningMask"; } }

        public static string ElementErrorCode { get { return "errorCode"; } }

        /// <summary>
        /// functionalityState and functionalityStates differ by one trailing letter.
        /// </summary>
        public static string ElementFunctionalityState { get { return "functionalityState"; } }

        public static string ElementFunctionalityStates { get { return "functionalityStates"; } }

        public static string ElementPolarity { get { return "polarity"; } }

        public static string ElementMask { get { return "mask"; } }

        public static string ElementState { get { return "state"; } }

        /// <summary>
        /// "digitalInputOutput" begins with ElementDigitalInput's "digitalInput", so a StartsWith
        /// test for the input name would also match the combined one.
        /// </summary>
        public static string ElementDigitalInputOutput { get { return "digitalInputOutput"; } }

        public static string ElementDigitalInput { get { return "digitalInput"; } }

        public static string ElementDigitalOutput { get { return "digitalOutput"; } }

        public static string ElementAnalogInput { get { return "analogInput"; } }

        public static string ElementAnalogOutput { get { return "analogOutput"; } }

        public static string ElementDirection { get { return "direction"; } }

        /// <summary>
        /// inputDirection and outputDirection are element names separate from the bare "direction"
        /// above.
        /// </summary>
        public static string ElementInputDirection { get { return "inputDirection"; } }

        public static string ElementOutputDirection { get { return "outputDirection"; } }


        public static string ElementRole { get { return "role"; } }

        /// <summary>
        /// ElementCtoPassword returns "ctoPassword", which is a separate element name from this
        /// plain "password".
        /// </summary>
        public static string ElementPassword { get { return "password"; } }

        public static string ElementChannelIdRef { get { return "channelIDRef"; } }

        public static string ElementSelectedChannel { get { return "selectedChannel"; } }

        public static string ElementSelectedParameter { get { return "selectedParameter"; } }

        /// <summary>
        /// The property name spells out Parameter, but the string is shortened to
        /// "triggerConditionParam". The matching value name, ElementTriggerConditionParameterValue,
        /// returns "triggerConditionParamValue" with the same shortening.
        /// </summary>
        public static string ElementTriggerConditionParameter { get { return "triggerConditionParam"; } }

        public static string ElementTriggerConditionMode { get { return "triggerConditionMode"; } }

        public static string ElementTriggerConditionHigh { get { return "triggerConditionHigh"; } }

        public static string ElementTriggerConditionLow { get { return "triggerConditionLow"; } }

        public static string ElementTriggerConditionMask { get { return "triggerConditionMask"; } }

        public static string ElementRecorderTemplateList { get { return "recorderTemplateList"; } }

        public static string ElementParameters { get { return "parameters"; } }

        public static string ElementChannels { get { return "channels"; } }

        public static string ElementChannel { get { return "channel"; } }

        public static string ElementTriggerGroupSelection { get { return "triggerGroupSelection"; } }

        public static string ElementRecorderConfigurationList { get { return "recorderConfigurationList"; } }

        /// <summary>
        /// From here through ElementParameterBuffer, every string starts with a lower-case "param"
        /// that the property names either leave out or spell as Parameter. ElementSamplingPeriod,
        /// for example, returns "paramSamplingPeriod", and ElementParameterBuffer returns
        /// "paramBuffer". Search by the string when matching a name read from XML.
        /// </summary>
        public static string ElementSamplingPeriod { get { return "paramSamplingPeriod"; } }

        public static string ElementPrecedingSamples { get { return "paramPrecedingSamples"; } }

        /// <summary>
        /// "paramPrecedingSamples" is a prefix of this name, so the two must be told apart by exact
        /// comparison.
        /// </summary>
        public static string ElementPrecedingSamplesRatio { get { return "paramPrecedingSamplesRatio"; } }

        public static string ElementMaxNbOfSamples { get { return "paramMaxNbOfSamples"; } }

        public static string ElementNbOfRecordedSamples { get { return "paramNbOfRecordedSamples"; } }

        public static string ElementBufferTimestamp { get { return "paramBufferTimestamp"; } }

        public static string ElementRecorderSnapshot { get { return "paramRecorderSnapshot"; } }

        public static string ElementRecorderControlWord { get { return "paramRecorderControlWord"; } }

        public static string ElementRecorderStatusWord { get { return "paramRecorderStatusWord"; } }

        /// <summary>
        /// "paramBuffer" is a prefix of ElementBufferTimestamp's "paramBufferTimestamp".
        /// </summary>
        public static string ElementParameterBuffer { get { return "paramBuffer"; } }

        public static string ElementChannelSubBuffers { get { return "channelSubBuffers"; } }

        public static string ElementParameterSelectionIdRef { get { return "parameterSelectionIDRef"; } }

        public static string ElementChannelSelectionIdRef { get { return "channelSelectionIDRef"; } }

        public static string ElementChannelBuffer { get { return "channelBuffer"; } }

        public static string ElementTriggerAttributeIdRef { get { return "triggerAttributeIDRef"; } }

        /// <summary>
        /// Each of these five Value names extends one of the trigger condition names above with
        /// "Value"; for example, "triggerConditionHigh" becomes "triggerConditionHighValue". A
        /// prefix test for the shorter name would also match these.
        /// </summary>
        public static string ElementTriggerConditionParameterValue { get { return "triggerConditionParamValue"; } }

        public static string ElementTriggerConditionModeValue { get { return "triggerConditionModeValue"; } }

        public static string ElementTriggerConditionHighValue { get { return "triggerConditionHighValue"; } }

        public static string ElementTriggerConditionLowValue { get { return "triggerConditionLowValue"; } }

        public static string ElementTriggerConditionMaskValue { get { return "triggerConditionMaskValue"; } }

        /// <summary>
        /// triggerSelection, triggerMode, triggerModeSelection, trigger and triggerGroup all begin
        /// with "trigger". triggerModeSelection also begins with triggerMode, and triggerGroup with
        /// the stem of triggerGroupSelection, so matches must be exact.
        /// </summary>
        public static string ElementTriggerSelection { get { return "triggerSelection"; } }

        public static string ElementTriggerMode { get { return "triggerMode"; } }

        public static string ElementTriggerModeSelection { get { return "triggerModeSelection"; } }

        public static string ElementTriggerConditionReference { get { return "triggerConditionIDRef"; } }

        public static string ElementTrigger { get { return "trigger"; } }

        public static string ElementTriggerGroup { get { return "triggerGroup"; } }

        public static string ElementRecorderConfiguration { get { return "recorderConfiguration"; } }

        public static string ElementAcquisitionMode { get { return "acquisitionMode"; } }

        public static string ElementStartOffset { get { return "paramStartOffset"; } }

        public static string ElementBuffer { get { return "buffer"; } }

        public static string ElementChannelSelection { get { return "channelSelection"; } }

        public static string ElementParameterSelection { get { return "parameterSelection"; } }

        public static string ElementTriggerAttribute { get { return "triggerAttribute"; } }

        public static string ElementTriggerCondition { get { return "triggerCondition"; } }

        /// <summary>
        /// "ctoConfiguration" is also the stem of ElementCtoConfigurationList's
        /// "ctoConfigurationList".
        /// </summary>
        public static string ElementCtoConfiguration { get { return "ctoConfiguration"; } }

        public static string ElementCtoPassword { get { return "ctoPassword"; } }

        public static string ElementCtoParameter { get { return "ctoParameter"; } }

        /// <summary>
        /// ByteSize through Eeprom return PascalCase names, including the short "Sm" and "Fmmu".
        /// With case-sensitive matching, each one must be written exactly as it is returned here.
        /// </summary>
        public static string ElementByteSize { get { return "ByteSize"; } }

        public static string ElementConfigData { get { return "ConfigData"; } }

        public static string ElementBootStrap { get { return "BootStrap"; } }

        public static string ElementFmmu { get { return "Fmmu"; } }

        public static string ElementSm { get { return "Sm"; } }

        public static string ElementEeprom { get { return "Eeprom"; } }

        /// <summary>
        /// The property name is singular, but the string is plural, "paramMaximumMessages". A name
        /// derived from the property name would not match, so use the returned value.
        /// </summary>
        public static string ElementParamMaximumMessage { get { return "paramMaximumMessages"; } }

        public static string ElementParamNewestMessage { get { return "paramNewestMessage"; } }

        public static string ElementParamLastMessage { get { return "paramLastMessage"; } }

        /// <summary>
        /// "paramFirstMessageBuffer" mirrors ElementParamFirstErrorBuffer's
        /// "paramFirstErrorBuffer", with Message in place of Error.
        /// </summary>
        public static string ElementParamFirstMessageBuffer { get { return "paramFirstMessageBuffer"; } }

        /// <summary>
        /// "deviceDiagnosisHistory" extends ElementDeviceDiagnosis's "deviceDiagnosis", so a prefix
        /// test for the shorter name would accept it too.
        /// </summary>
        public static string ElementDeviceDiagnosisHistory { get { return "deviceDiagnosisHistory"; } }

        public static string ElementEsiDevice { get { return "esiDevice"; } }

        /// <summary>
        /// Root and section elements of the file, read by XddParser and ApplicationProcessParser.
        /// </summary>
        public static string ElementDeviceProfile { get { return "deviceProfile"; } }

        public static string ElementDeviceIdentity { get { return "deviceIdentity"; } }

        public static string ElementDeviceManager { get { return "deviceManager"; } }

        public static string ElementDeviceHardware { get { return "deviceHardware"; } }

        public static string ElementApplicationProcess { get { return "applicationProcess"; } }

        /// <summary>
        /// "dataTypeList" is built on ElementDataType's "dataType", which is also the stem of
        /// "dataTypeIDRef".
        /// </summary>
        public static string ElementDataTypeList { get { return "dataTypeList"; } }

        /// <summary>
        /// "parameterList" and "parameterGroupList" both begin with "parameter", as do several
        /// other names in this class, such as "parameterRange" and "parameterSelection", so a
        /// prefix test for "parameter" would accept all of them.
        /// </summary>
        public static string ElementParameterList { get { return "parameterList"; } }

        public static string ElementParameterGroupList { get { return "parameterGroupList"; } }

        /// <summary>
        /// "parameterGroup" is itself a prefix of "parameterGroupList"; the group and its list are
        /// distinct element names.
        /// </summary>
        public static string ElementParameterGroup { get { return "parameterGroup"; } }
        #endregion
    }
}
