/*
 * Declares the engine contract: start and stop, an OFF, ON or WAITING_FOR_READY mode, intake of
 * text and stream start or stop markers, and events for command status, state changes and stream
 * start or stop. It also carries every replace-command operation by extending
 * ReplaceCommandsController.
 */
using System;
using WsCommands;

namespace Processor
{
    public enum EngineState
    {
        OFF,
        ON,
        WAITING_FOR_READY
    }

    public enum CommandStatus
    {
        OK,
        FAIL
    }

    public delegate void commandStatusDelegate(string msg, CommandStatus status);
    public delegate void streamStartedStoppedChangedDelegate(bool isStart, int streamId, bool isSpelling);

    /// <summary>
    /// ProcessorFactory implements this with EngineImp, built around a Parser.
    /// </summary>
    public interface Engine : ReplaceCommandsController
    {
        void Start();
        void Stop();
        EngineState Mode { get; }

        void TurnOn(IntPtr currentWindowHandle);
        void TurnOff();
        void SetWaiting();

        bool UsePunctuator { get; set; }

        void ProcessText(MessageText msg);
        void PutMessageStream(int streamId, bool isStart);

        void SendStartForCurrentStream();
        void SendStopForCurrentStream();

        event commandStatusDelegate CommandStatusChanged;
        event EventHandler<bool> EngineStateChanged;
        event streamStartedStoppedChangedDelegate StreamStartedStoppedChanged;
    }
}
