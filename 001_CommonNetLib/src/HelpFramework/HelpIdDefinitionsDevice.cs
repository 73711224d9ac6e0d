/*
 * Holds the byte help identifiers for two device wizards, startup and regulation tuning, each as
 * one target code plus sub-target codes. The constructor fills every value through Default. The
 * setters are protected, so only this class or a subclass can change the codes and outside code
 * only reads them. Sub-target numbers are reused between the two targets: 0x02 is both startup
 * sensors and regulation tuning current, so a sub-target is unambiguous only together with its
 * target.
 */
namespace CommonNetLib.HelpFramework
{
    public class HelpIdDefinitionsDevice : HelpIdDefinitions
    {
        /// <summary>
        /// Backing fields for the startup wizard: one target code and nineteen sub-target codes.
        /// </summary>
        private byte _helpTargetWizardStartup;
        private byte _helpSubTargetWizardStartupSafetyInstructions;
        private byte _helpSubTargetWizardStartupMotor;
        private byte _helpSubTargetWizardStartupSensors;
        private byte _helpSubTargetWizardStartupCommutation;
        private byte _helpSubTargetWizardStartupRegulation;
        private byte _helpSubTargetWizardStartupUnits;
        private byte _helpSubTargetWizardStartupLimits;
        private byte _helpSubTargetWizardStartupDeviceControl;
        private byte _helpSubTargetWizardStartupDigitalInputs;
        private byte _helpSubTargetWizardStartupDigitalOutputs;
        private byte _helpSubTargetWizardStartupTorque;
        private byte _helpSubTargetWizardStartupVelocity;
        private byte _helpSubTargetWizardStartupPosition;
        private byte _helpSubTargetWizardStartupHoming;
        private byte _helpSubTargetWizardStartupTouchProbe;
        private byte _helpSubTargetWizardStartupAnalogInputs;
        private byte _helpSubTargetWizardStartupAnalogOutputs;
        private byte _helpSubTargetWizardStartupGear;
        private byte _helpSubTargetWizardStartupWindows;

        /// <summary>
        /// Backing fields for the regulation tuning wizard: one target code and five sub-target
        /// codes.
        /// </summary>
        private byte _helpTargetWizardRegulationTuning;
        private byte _helpSubTargetWizardRegulationTuningAutoTuning;
        private byte _helpSubTargetWizardRegulationTuningCurrent;
        private byte _helpSubTargetWizardRegulationTuningVelocity;
        private byte _helpSubTargetWizardRegulationTuningPosition;
        private byte _helpSubTargetWizardRegulationTuningBackEmfObserver;

        /// <summary>
        /// Calling Default here means a new instance never exposes the zero values that byte fields
        /// start with.
        /// </summary>
        public HelpIdDefinitionsDevice()
        {
            Default();
        }

        /// <summary>
        /// Public, so any caller can restore the standard codes; doing so also overwrites any
        /// values a subclass set through the protected setters before the call.
        /// </summary>
        public void Default()
        {
            // The two target codes are 0x1 for startup and 0x2 for regulation tuning, so the
            // targets themselves never collide.
            HelpTargetWizardStartup = 0x1;
            // Safety instructions take 0xFF, the highest byte value, instead of a place in the
            // consecutive run that follows.
            HelpSubTargetWizardStartupSafetyInstructions = 0xFF;
            // Startup sub-targets from motor to windows count up by one from 0x01 to 0x12 in the
            // order assigned here, giving eighteen codes with no gaps or repeats; 0xFF stays
            // outside that run.
            HelpSubTargetWizardStartupMotor = 0x01;
            HelpSubTargetWizardStartupSensors = 0x02;
            HelpSubTargetWizardStartupCommutation = 0x03;
            HelpSubTargetWizardStartupRegulation = 0x04;
            HelpSubTargetWizardStartupUnits = 0x05;
            HelpSubTargetWizardStartupLimits = 0x06;
            HelpSubTargetWizardStartupDeviceControl = 0x07;
            HelpSubTargetWizardStartupDigitalInputs = 0x08;
            HelpSubTargetWizardStartupDigitalOutputs = 0x09;
            HelpSubTargetWizardStartupTorque = 0x0A;
            HelpSubTargetWizardStartupVelocity = 0x0B;
            HelpSubTargetWizardStartupPosition = 0x0C;
            HelpSubTargetWizardStartupHoming = 0x0D;
            HelpSubTargetWizardStartupTouchProbe = 0x0E;
            HelpSubTargetWizardStartupAnalogInputs = 0x0F;
            HelpSubTargetWizardStartupAnalogOutputs = 0x10;
            HelpSubTargetWizardStartupGear = 0x11;
            HelpSubTargetWizardStartupWindows = 0x12;

            HelpTargetWizardRegulationTuning = 0x2;
            // Regulation tuning sub-targets count from 0x1 to 0x5 and so overlap the startup codes
            // 0x01 to 0x05; lookups need the target as well.
            HelpSubTargetWizardRegulationTuningAutoTuning = 0x1;
            HelpSubTargetWizardRegulationTuningCurrent = 0x2;
            HelpSubTargetWizardRegulationTuningVelocity = 0x3;
            HelpSubTargetWizardRegulationTuningPosition = 0x4;
            HelpSubTargetWizardRegulationTuningBackEmfObserver = 0x5;
        }

        /// <summary>
        /// Each property pairs a public getter with a protected setter. Reading never changes
        /// state, and the value is whatever Default or a subclass last wrote.
        /// </summary>
        public byte HelpTargetWizardStartup
        {
            get { return _helpTargetWizardStartup; }
            protected set { _helpTargetWizardStartup = value; }
        }

        /// <summary>
        /// Holds 0xFF after Default, unlike every other startup sub-target.
        /// </summary>
        public byte HelpSubTargetWizardStartupSafetyInstructions
        {
            get { return _helpSubTargetWizardStartupSafetyInstructions; }
            protected set { _helpSubTargetWizardStartupSafetyInstructions = value; }
        }

        public byte HelpSubTargetWizardStartupMotor
        {
            get { return _helpSubTargetWizardStartupMotor; }
            protected set { _helpSubTargetWizardStartupMotor = value; }
        }

        /// <summary>
        /// Declared out of numeric order: Gear is 0x11, near the end of the run, though its
        /// property follows Motor. Declaration order has no effect on the values.
        /// </summary>
        public byte HelpSubTargetWizardStartupGear
        {
            get { return _helpSubTargetWizardStartupGear; }
            protected set { _helpSubTargetWizardStartupGear = value; }
        }

        public byte HelpSubTargetWizardStartupSensors
        {
            get { return _helpSubTargetWizardStartupSensors; }
            protected set { _helpSubTargetWizardStartupSensors = value; }
        }

        public byte HelpSubTargetWizardStartupCommutation
        {
            get { return _helpSubTargetWizardStartupCommutation; }
            protected set { _helpSubTargetWizardStartupCommutation = value; }
        }

        public byte HelpSubTargetWizardStartupRegulation
        {
            get { return _helpSubTargetWizardStartupRegulation; }
            protected set { _helpSubTargetWizardStartupRegulation = value; }
        }

        public byte HelpSubTargetWizardStartupUnits
        {
            get { return _helpSubTargetWizardStartupUnits; }
            protected set { _helpSubTargetWizardStartupUnits = value; }
        }

        public byte HelpSubTargetWizardStartupLimits
        {
            get { return _helpSubTargetWizardStartupLimits; }
            protected set { _helpSubTargetWizardStartupLimits = value; }
        }

        public byte HelpSubTargetWizardStartupDeviceControl
        {
            get { return _helpSubTargetWizardStartupDeviceControl; }
            protected set { _helpSubTargetWizardStartupDeviceControl = value; }
        }

        /// <summary>
        /// TouchProbe is 0x0E, between Homing and AnalogInputs in the numeric run, despite its
        /// position among the properties.
        /// </summary>
        public byte HelpSubTargetWizardStartupTouchProbe
        {
            get { return _helpSubTargetWizardStartupTouchProbe; }
            protected set { _helpSubTargetWizardStartupTouchProbe = value; }
        }

        public byte HelpSubTargetWizardStartupDigitalInputs
        {
            get { return _helpSubTargetWizardStartupDigitalInputs; }
            protected set { _helpSubTargetWizardStartupDigitalInputs = value; }
        }

        public byte HelpSubTargetWizardStartupDigitalOutputs
        {
            get { return _helpSubTargetWizardStartupDigitalOutputs; }
            protected set { _helpSubTargetWizardStartupDigitalOutputs = value; }
        }

        public byte HelpSubTargetWizardStartupAnalogInputs
        {
            get { return _helpSubTargetWizardStartupAnalogInputs; }
            protected set { _helpSubTargetWizardStartupAnalogInputs = value; }
        }

        public byte HelpSubTargetWizardStartupAnalogOutputs
        {
            get { return _helpSubTargetWizardStartupAnalogOutputs; }
            protected set { _helpSubTargetWizardStartupAnalogOutputs = value; }
        }

        public byte HelpSubTargetWizardStartupTorque
        {
            get { return _helpSubTargetWizardStartupTorque; }
            protected set { _helpSubTargetWizardStartupTorque = value; }
        }

        public byte HelpSubTargetWizardStartupVelocity
        {
            get { return _helpSubTargetWizardStartupVelocity; }
            protected set { _helpSubTargetWizardStartupVelocity = value; }
        }

        public byte HelpSubTargetWizardStartupPosition
        {
            get { return _helpSubTargetWizardStartupPosition; }
            protected set { _helpSubTargetWizardStartupPosition = value; }
        }

        public byte HelpSubTargetWizardStartupHoming
        {
            get { return _helpSubTargetWizardStartupHoming; }
            protected set { _helpSubTargetWizardStartupHoming = value; }
        }

        /// <summary>
        /// Windows holds 0x12, the last value of the consecutive startup run.
        /// </summary>
        public byte HelpSubTargetWizardStartupWindows
        {
            get { return _helpSubTargetWizardStartupWindows; }
            protected set { _helpSubTargetWizardStartupWindows = value; }
        }

        /// <summary>
        /// Target code for the regulation tuning wizard, 0x2 after Default; pair it with one of the
        /// five sub-targets below.
        /// </summary>
        public byte HelpTargetWizardRegulationTuning
        {
            get { return _helpTargetWizardRegulationTuning; }
            protected set { _helpTargetWizardRegulationTuning = value; }
        }

        /// <summary>
        /// AutoTuning is 0x1, the first regulation tuning sub-target, and shares its number with
        /// startup motor.
        /// </summary>
        public byte HelpSubTargetWizardRegulationTuningAutoTuning
        {
            get { return _helpSubTargetWizardRegulationTuningAutoTuning; }
            protected set { _helpSubTargetWizardRegulationTuningAutoTuning = value; }
        }

        public byte HelpSubTargetWizardRegulationTuningCurrent
        {
            get { return _helpSubTargetWizardRegulationTuningCurrent; }
            protected set { _helpSubTargetWizardRegulationTuningCurrent = value; }
        }

        public byte HelpSubTargetWizardRegulationTuningVelocity
        {
            get { return _helpSubTargetWizardRegulationTuningVelocity; }
            protected set { _helpSubTargetWizardRegulationTuningVelocity = value; }
        }

        public byte HelpSubTargetWizardRegulationTuningPosition
        {
            get { return _helpSubTargetWizardRegulationTuningPosition; }
            protected set { _helpSubTargetWizardRegulationTuningPosition = value; }
        }

        /// <summary>
        /// BackEmfObserver is 0x5, the highest regulation tuning sub-target.
        /// </summary>
        public byte HelpSubTargetWizardRegulationTuningBackEmfObserver
        {
            get { return _helpSubTargetWizardRegulationTuningBackEmfObserver; }
            protected set { _helpSubTargetWizardRegulationTuningBackEmfObserver = value; }
        }
    }
}
