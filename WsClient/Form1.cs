/*
 * Runs a test window that connects a controller and disconnects it on the start button, toggles
 * dictation on the second button and prints controller events into a message box. The controller
 * exists only while connected, and the dictation button is enabled only during that time.
 */
using System;
using System.Windows.Forms;
using Processor;

namespace WsClient
{
    /// <summary>
    /// Окно тестового клиента: запуск и остановка контроллера на порту сервера, состояние связи и сообщения.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Null means disconnected; startButton_Click uses it to pick connect or disconnect.
        /// </summary>
        private ClientController controller;

        public Form1()
        {
            InitializeComponent();
            portBox.Value = ClientSettings.GetConfig().Port;
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            if (controller == null)
            {
                controller = new ClientControllerFactory().Create((int)portBox.Value, punctuatorBox.Checked);
                // Handlers may run off the UI thread, so each one posts its control update through
                // OnWindow.
                controller.ConnectionState += (s, state) => OnWindow(() => stateLabel.Text = "Состояние: " + state);
                controller.ServerNotification += (s, text) => OnWindow(() => AddMessage("Сервер: " + text));
                controller.MikeError += (s, error) => OnWindow(() => AddMessage("Микрофон: " + error));
                controller.MikeLevelChanged += (s, level) => OnWindow(() => AddMessage("Уровень речи: " + level));
                controller.Start(new ClientConfig(), Hotkey.DoubleCtrl);
                AddMessage("Горячая клавиша: " + controller.Hotkey);
                startButton.Text = "Отключить";
                asrButton.Enabled = true;
            }
            else
            {
                controller.Stop();
                controller = null;
                startButton.Text = "Подключить";
                asrButton.Enabled = false;
                // Set directly because otherwise the label changes only through ConnectionState
                // events.
                stateLabel.Text = "Состояние: " + AsrServerConnectionState.Idle;
            }
        }

        private void asrButton_Click(object sender, EventArgs e)
        {
            // Safe to dereference because asrButton is enabled only after a controller is created.
            if (controller.Mode == EngineState.OFF)
            {
                controller.PrepareToStartAsr(Handle);
            }
            else
            {
                controller.StopAsr();
            }
            AddMessage("Диктовка: " + controller.Mode);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (controller != null)
            {
                // Stops an active connection when the window closes, so it does not outlive the
                // form.
                controller.Stop();
            }
        }

        private void OnWindow(Action action)
        {
            // BeginInvoke needs a window handle; updates that arrive before it exists or after it
            // is destroyed are dropped.
            if (IsHandleCreated)
            {
                // Queues the update without blocking the thread that raised the event.
                BeginInvoke(action);
            }
        }

        private void AddMessage(string text)
        {
            messagesBox.AppendText(text + Environment.NewLine);
        }
    }
}
