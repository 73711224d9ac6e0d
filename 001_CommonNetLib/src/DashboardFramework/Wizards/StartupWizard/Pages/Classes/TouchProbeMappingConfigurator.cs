/*
 * Fills an IOMappingDefinition with the fixed set of entries the touch probe page works with.
 * These are six touch probe functionality entries, one IO functionality entry that carries a
 * number, and six sensor entries, each paired with a string id. Each call replaces the previous
 * content, so the definition holds only these thirteen items afterwards.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    public static class TouchProbeMappingConfigurator
    {
        public static void Configure(IOMappingDefinition mappingDefinition)
        {
            // Clearing first keeps repeated calls from stacking duplicate entries, which matters
            // because GetTypeValue returns the first match it finds.
            mappingDefinition.Clear();
            mappingDefinition.AddItem(new TouchProbeFunctionalityMappingDefinitionItem(TouchProbeFunctionalityType.Mode, "STouchProbeFunctionType_Mode"));
            mappingDefinition.AddItem(new TouchProbeFunctionalityMappingDefinitionItem(TouchProbeFunctionalityType.State, "STouchProbeFunctionType_State"));
            mappingDefinition.AddItem(new TouchProbeFunctionalityMappingDefinitionItem(TouchProbeFunctionalityType.Source, "STouchProbeFunctionType_Source"));
            mappingDefinition.AddItem(new TouchProbeFunctionalityMappingDefinitionItem(TouchProbeFunctionalityType.Trigger, "STouchProbeFunctionType_Sampling"));
            mappingDefinition.AddItem(new TouchProbeFunctionalityMappingDefinitionItem(TouchProbeFunctionalityType.PositiveEdge, "STouchProbeFunctionType_SamplingAtPositiveEdge"));
            mappingDefinition.AddItem(new TouchProbeFunctionalityMappingDefinitionItem(TouchProbeFunctionalityType.NegativeEdge, "STouchProbeFunctionType_SamplingAtNegativeEdge"));
            // This is the only entry here that carries a functionality value.
            // GetTypeValue(IOFunctionalityType.TouchProbe) on this definition returns 26 for it.
            mappingDefinition.AddItem(new IOFunctionalityMappingDefinitionItem(IOFunctionalityType.TouchProbe ,"TouchProbe", 26));
            mappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.Sensor1Type, "SSensorConfigBits_Sensor1Type"));
            mappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.Sensor2Type, "SSensorConfigBits_Sensor2Type"));
            mappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.Sensor3Type, "SSensorConfigBits_Sensor3Type"));
            mappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.MainSensor, "SControlStructureBits_MainSensor"));
            mappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.AnalogIncrementalEncoderIndex, "SAnalogIncEncoderType_Index"));
            mappingDefinition.AddItem(new SensorMappingDefinitionItem(SensorMappingType.IncrementalEncoderIndex, "SIncEncoderType_Index"));
        }
    }
}
