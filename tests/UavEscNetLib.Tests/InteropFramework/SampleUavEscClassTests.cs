/*
 * Checks how SampleUavEscClass uses a host callback: one that also implements
 * ISampleUavEscCallback is taken, and one that implements only IInteropCallback is refused.
 * SampleMethod passes its arguments to the host and hands back the host's results through its ref
 * parameters, and ResetCallbackInterface drops the callback.
 */
using CommonNetLib.InteropFramework.Interfaces;
using UavEscNetLib.InteropFramework.Sample;
using UavEscNetLib.InteropFramework.Sample.Interfaces;
using Xunit;

namespace UavEscNetLib.Tests.InteropFramework
{
    public class SampleUavEscClassTests
    {
        // The host's part: answers with the value doubled and the text upper-cased.
        private class HostCallback : IInteropCallback, ISampleUavEscCallback
        {
            public bool CallbackMethod(int value, string text, ref int returnValue, ref string returnText)
            {
                returnValue = value * 2;
                returnText = text.ToUpperInvariant();
                return true;
            }
        }

        private class OtherCallback : IInteropCallback
        {
        }

        [Fact]
        public void SampleMethodCallsTheHostThroughTheCallback()
        {
            var sample = new SampleUavEscClass();
            var host = new HostCallback();
            Assert.True(sample.InitCallbackInterface(host));

            int returnValue = 0;
            string returnText = null;
            Assert.True(sample.SampleMethod(21, "esc", ref returnValue, ref returnText));
            // The host doubles 21 to 42 and upper-cases "esc" to "ESC".
            Assert.Equal(42, returnValue);
            Assert.Equal("ESC", returnText);
            Assert.Same(host, sample.GetCallbackInterface());
        }

        [Fact]
        public void OtherCallbackIsRefusedAndResetStopsTheCalls()
        {
            var sample = new SampleUavEscClass();
            var host = new HostCallback();
            sample.InitCallbackInterface(host);

            // A refused callback leaves the earlier one in place.
            Assert.False(sample.InitCallbackInterface(new OtherCallback()));
            Assert.Same(host, sample.GetCallbackInterface());

            sample.ResetCallbackInterface();
            int returnValue = 7;
            string returnText = "kept";
            // With no callback, SampleMethod returns false and leaves returnValue and returnText
            // as they were, 7 and "kept".
            Assert.False(sample.SampleMethod(1, "x", ref returnValue, ref returnText));
            Assert.Equal(7, returnValue);
            Assert.Equal("kept", returnText);
            Assert.Null(sample.GetCallbackInterface());
        }
    }
}
