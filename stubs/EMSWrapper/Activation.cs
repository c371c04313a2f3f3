// Stand-in for the vendor's activation server client (EMSWrapper). A licence server cannot be had here:
// this one answers and always refuses the activation.
using System.Collections.Generic;

namespace EMSWrapper
{
    public static class PingChecker
    {
        /// <summary>Share of answered pings to the activation server: the stand-in always answers.</summary>
        public static double GetPingRatioForEMS()
        {
            return 1.0;
        }
    }

    public sealed class ActivationResult
    {
        public bool isSuccessActivation;
        public string errorTextActivation;
    }

    public sealed class OneStepActivationImpl
    {
        /// <param name="properties">1 - key, 3 - job, 4 - e-mail</param>
        public ActivationResult OneStepActivation(ref Dictionary<int, string> properties, int attempts)
        {
            return new ActivationResult { isSuccessActivation = false, errorTextActivation = "Activation refused by the server" };
        }
    }
}
