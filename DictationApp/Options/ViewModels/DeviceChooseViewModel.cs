namespace DictationApp.Options.ViewModels
{
    /// <summary>
    /// Модель окна выбора микрофона: сообщение и устройства модели звука.
    /// </summary>
    internal sealed class DeviceChooseViewModel
    {
        public DeviceChooseViewModel(SoundSettingsModel model, string message)
        {
            Model = model;
            Message = message;
        }

        public SoundSettingsModel Model { get; private set; }

        public string Message { get; private set; }
    }
}
