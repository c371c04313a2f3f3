/*
 * Contract that rates short sample blocks plus a speech state as input quality, using tunable
 * thresholds.
 */
using STC.SpeechRecognition;

namespace AsrServer
{
    internal interface ISpeechQuality
    {
        void Init();
        InputQuality Calc(short[] _samples, SpeechState _state);
        float dBQuietThreshold {get;set;}
        float dBLoudThreshold {get;set;}
        float InertiaToUp {get;set;}
        float InertiaToDown {get;set;}
    }
}
