/*
 * Declares what a dictation client controller offers its window: a connection lifecycle through
 * Start and Stop, dictation control through PrepareToStartAsr and StopAsr, and events for
 * microphone errors and levels, gain, server messages and connection state.
 */
using System;
using MikeRecorder;
using Processor;
using WsCommands;
using Obtano.Service;

namespace WsClient
{
  public enum Hotkey
  {
    DoubleCtrl,
    DoubleAlt,
    None
  }

  public enum AsrServerConnectionState
  {
    Idle,
    Connecting,
    Connected,
    Ready
  }

  public interface ClientController : ReplaceCommandsController
  {
    event EventHandler<MikeErrorType> MikeError;

    Hotkey Hotkey { get; set; }

    bool UsePunctuator { get; set; }

    event EventHandler<string> ServerNotification;

    event EventHandler<ProtectionData> ProtectionDataNotification;

    event EventHandler<AsrServerConnectionState> ConnectionState;
    
    void Start(ClientConfig config, Hotkey hotkey);

    void Stop();

    ClientConfig Config { get; set; }

    EngineState Mode { get; }

    bool IsStopByWindowChange { get; set; }

    /// <summary>
    /// Form1 passes its own window handle here, and only while Mode is EngineState.OFF; in any
    /// other mode it calls StopAsr.
    /// </summary>
    void PrepareToStartAsr(IntPtr hwnd);

    void StopAsr();

    event EventHandler<ServicePropertyChangedEventArgs<double>> GainChanged;

    event EventHandler<MessageMikeLevel.MikeLevel> MikeLevelChanged;

    void ChangeEngineState();
  }
}
